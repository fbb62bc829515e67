/*
 * Plays level 1_1 through the Play helpers to check the enemies: the turtle idling, chasing and
 * killing the hero, its stomped shell being kicked into a slide, a shell or fireballs killing
 * enemies for coins, and the flying enemy's patrol, its touch kill and its stomp. Part1 starts a
 * fresh level and walks the hero to x 45 first, so part 1 exists before the hero is placed at the
 * given x.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
	static GameManager Game { get { return GameManager.instance; } }

	// Level 1 with part 1 built and the hero standing there.
	static GameObject Part1(float x)
	{
		Play.StartLevel("1_1");
		// Stopping at x 45 builds part 1 (placed at x 50, as the level flow test expects), so the
		// turtle and the fly exist before the hero moves on.
		Play.Put(Play.Hero, 45, 0.5f);
		Play.Put(Play.Hero, x, 0.5f);
		return Play.Hero;
	}

	[Fact]
	public void TheTurtleWaitsUnseenThenChasesAndKillsTheHeroItFaces()
	{
		Part1(45);
		GameObject turtle = GameObject.Find("Turtle");
		// Seen from 5 units away it idles, on a clip with more textures than the run clip of the chase.
		AnimationDetails clips = turtle.GetComponent<EnemyTurtle>().animDetails;
		// With this longer idle clip in place, the later check against RunTex[0] can only pass
		// once the turtle is on its run clip.
		clips.IdleTex = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
		Play.Frames(60);
		// With the hero 17 units away, at x 45 against the turtle's 62, the turtle has not moved
		// at all.
		Assert.Equal(62f, turtle.transform.position.x);
		Play.Put(Play.Hero, 57, 0.5f);
		// Going to 57 and then 60 brings the hero close, and within 60 frames the turtle walks
		// left toward it.
		Play.Put(Play.Hero, 60, 0.5f, 60);
		Assert.True(turtle.transform.position.x < 61.9f);
		Assert.Same(clips.RunTex[0], turtle.renderer.material.mainTexture);
		Play.Frames(300);
		Assert.True(Game.isDeath);
		// A gap of 0.4 to 0.5 shows the turtle stops just right of the hero it killed.
		Assert.InRange(turtle.transform.position.x - Play.Hero.transform.position.x, 0.4f, 0.5f);
	}

	[Fact]
	public void AStompedTurtleIsAShellThatAKickSendsSlidingBackFromTheWallIntoTheHero()
	{
		GameObject hero = Part1(57);
		EnemyTurtle turtle = GameObject.Find("Turtle").GetComponent<EnemyTurtle>();
		// Dropping from y 1.5 onto the turtle at x 62 counts as a stomp.
		Play.Put(hero, 62, 1.5f);
		Assert.Equal(EnemyTurtle.StateEnemy.Hited, turtle.status);
		Play.Put(hero, 60.5f, 0.5f, 60);
		// The shell holds x 62, to one decimal, through 60 frames with the hero beside it, so a
		// stomped shell does not move by itself.
		Assert.Equal(62f, turtle.transform.position.x, 1);

		Engine.SetAxis("Horizontal", 1);
		Play.Frames(20);
		Engine.SetAxis("Horizontal", 0);
		Assert.Equal(EnemyTurtle.HitedState.PingPong, turtle.hitedState);
		float far = 0;
		// The loop stops at the hero's death or after 300 frames, keeping the farthest x the
		// sliding shell reached.
		for (int i = 0; i < 300 && !Game.isDeath; i++)
		{
			Play.Frames(1);
			far = System.Math.Max(far, turtle.transform.position.x);
		}
		Assert.InRange(far, 66, 66.3f);
		Assert.True(Game.isDeath);

		// Off screen the shell is removed.
		Play.Frames(130);
		Play.Send("GameManager", "HUD_ClickClose");
		Play.Frames(2);
		Assert.Null(GameObject.Find("Turtle"));
	}

	[Fact]
	public void AKickedShellKillsAFlyingEnemyAndThreeFireballsKillTheTurtleForCoins()
	{
		GameObject hero = Part1(57);
		GameObject turtle = GameObject.Find("Turtle");
		EnemyFly fly = GameObject.Find("FlyEnemy").GetComponent<EnemyFly>();
		fly.speed = 0;
		// Frozen at x 64, the fly sits in the kicked shell's path, short of the x 66 turning
		// point.
		fly.transform.position = new Vector3(64, 0.4f, 0);
		Play.Put(hero, 62, 1.5f);
		Play.Put(hero, 60.5f, 0.5f);
		Engine.SetAxis("Horizontal", 1);
		Play.Frames(20);
		Engine.SetAxis("Horizontal", 0);
		Play.Frames(60);
		Assert.Null(GameObject.Find("FlyEnemy"));
		Assert.Equal("20", Play.Label("Coins"));

		Play.StartLevel("1_1");
		// x 25 holds the fire flower that gives bullets, x 45 builds part 1, and x 56 faces the
		// turtle at 62.
		Play.Put(Play.Hero, 25, 0.5f);
		Play.Put(Play.Hero, 45, 0.5f);
		Play.Put(Play.Hero, 56, 0.5f);
		for (int i = 0; i < 3; i++)
		{
			// Each of the three shots, 90 frames apart, must find the turtle still there, so it
			// dies on exactly the third.
			Assert.NotNull(GameObject.Find("Turtle"));
			Play.Press("Fire1");
			Play.Frames(90);
		}
		Assert.Null(GameObject.Find("Turtle"));
		Assert.Equal("20", Play.Label("Coins"));
	}

	[Fact]
	public void TheFlyingEnemyMovesBackAndForthKillsOnTouchButNotTheInvulnerableAndDiesStomped()
	{
		GameObject hero = Part1(73);
		// x 73 is the invulnerability pickup, and its effect is shown at once.
		Assert.True(Play.Shown("DeathLessEffect"));
		GameObject fly = GameObject.Find("FlyEnemy");
		// The bounds start at 1000 and 0, so the first sample replaces both.
		float left = 1000, right = 0;
		for (int i = 0; i < 240; i++)
		{
			Play.Frames(1);
			left = System.Math.Min(left, fly.transform.position.x);
			right = System.Math.Max(right, fly.transform.position.x);
		}
		Assert.InRange(right - left, 6, 6.2f);

		// Touching the fly at ground height while invulnerable does not kill the hero.
		Play.Put(hero, fly.transform.position.x, 0.5f, 2);
		Assert.False(Game.isDeath);
		// Coming down on it from y 1.25 stomps it and adds 20 coins.
		Play.Put(hero, fly.transform.position.x, 1.25f, 2);
		Assert.Null(GameObject.Find("FlyEnemy"));
		Assert.Equal("20", Play.Label("Coins"));

		// Part1 loads the level anew, so invulnerability is gone; at x 85 the hero is away from
		// the pickup at 73, and the same touch now kills.
		Part1(85);
		Play.Put(hero = Play.Hero, GameObject.Find("FlyEnemy").transform.position.x, 0.5f, 2);
		Assert.True(Game.isDeath);
	}
}
