/*
 * Checks the pickups and moving parts of level 1_1: the magnet and invulnerability timers, the
 * jump platform and the camera, the moving platform, the rope swing, and the dropping bridge and
 * cog above a pit. Part2 walks the hero to x 45 and then 95, so parts 1 and 2 are built before the
 * later tests start. HelpBoardTests checks that boards pause the game, show their text once, and
 * that the double-jump board stays quiet after a restart.
 */
using UnityEngine;
using Xunit;

public class PowerTests
{
	// Level 1 with parts 1 and 2 built.
	static GameObject Part2()
	{
		Play.StartLevel("1_1");
		Play.Put(Play.Hero, 45, 0.5f);
		Play.Put(Play.Hero, 95, 0.5f);
		return Play.Hero;
	}

	[Fact]
	public void MagnetPullsNearCoinsInForTenSecondsAndInvulnerabilityLastsTen()
	{
		Play.StartLevel("1_1");
		GameObject hero = Play.Hero;
		Play.Put(hero, 45, 0.5f);
		// The magnet at x 79 pulls nearby coins in within 60 frames, bringing the count to 8.
		Play.Put(hero, 79, 0.5f, 60);
		Assert.Equal("8", Play.Label("Coins"));
		Assert.True(GameObject.Find("MagnetEffect") != null);
		// The effect is gone 550 frames later, 610 after the pickup.
		Play.Frames(550);
		Assert.Null(GameObject.Find("MagnetEffect"));

		Play.Put(hero, 73, 0.5f, 2);
		Assert.NotNull(GameObject.Find("DeathLessEffect"));
		// A power-up's blink that ends within the ten seconds leaves it on.
		Play.Put(hero, 13, 0.5f);
		Play.Press("Jump");
		Play.Frames(40);
		// Taking the power-up at x 13 leaves the invulnerability on; 400 frames later it has
		// ended.
		Play.Put(hero, 13, 3.2f, 150);
		Assert.NotNull(GameObject.Find("DeathLessEffect"));
		Play.Frames(400);
		Assert.Null(GameObject.Find("DeathLessEffect"));
	}

	[Fact]
	public void JumpPlatformStartsADoubleHeightJump()
	{
		Play.StartLevel("1_1");
		Play.Put(Play.Hero, 45, 0.5f);
		// Zero settle frames let the jump start right from the platform at x 76, and it peaks
		// between 6.5 and 7.
		Play.Put(Play.Hero, 76, 0.5f, 0);
		Assert.InRange(Play.Highest(Play.Hero, 60), 6.5f, 7);
		// In the air the camera follows x and holds the last grounded height.
		Vector3 cam = GameObject.Find("Main Camera").transform.position;
		Assert.Equal(Play.Hero.transform.position.x, cam.x);
		Assert.Equal(0.5f, cam.y, 2);
		// Once the hero is back on the ground at x 72, idleJump reads 8.
		Play.Put(Play.Hero, 72, 0.5f, 40);
		Assert.Equal(8f, Play.Hero.GetComponent<MarioController>().playPro.idleJump);
	}

	[Fact]
	public void TheHeroRidesTheMovingPlatform()
	{
		GameObject hero = Part2();
		Transform platform = GameObject.Find("Platform").transform;
		Play.Put(hero, platform.position.x, 1.7f);
		float x = hero.transform.position.x;
		Play.Frames(60);
		// Dropped onto the platform at y 1.7, the hero moves about one unit with it over 60 frames
		// and is parented under Ride.
		Assert.Equal(x + 1, hero.transform.position.x, 1);
		Assert.Equal("Ride", hero.transform.parent.name);
	}

	[Fact]
	public void TheSwingHoldsTheHeroOnARopeButtonsPushAndJumpLetsGo()
	{
		GameObject hero = Part2();
		Play.Put(hero, 122, 2.4f, 60);
		Assert.Equal(2.4f, hero.transform.position.y, 1);
		// At x 122, y 2.4 the hero catches the rope and is held there by a SpringJoint.
		Assert.NotNull(hero.GetComponent<SpringJoint>());
		Play.Send("GameManager", "PressRight");
		Play.Frames(20);
		Play.Send("GameManager", "UnPressing");
		Assert.True(hero.transform.position.x > 122.05f);
		// PressRight swings the hero right of 122 while it stays within 0.41 of the point (122,
		// 2.8).
		Assert.True((hero.transform.position - new Vector3(122, 2.8f, 0)).magnitude < 0.41f);
		Play.Press("Jump");
		Play.Frames(60);
		Assert.Null(hero.GetComponent<SpringJoint>());
		// Jumping removes the joint, and the hero lands at 0.5.
		Assert.Equal(0.5f, hero.transform.position.y, 2);
	}

	[Fact]
	public void TheBridgeAndTheCogDropAndAreRemovedAndThePitKillsEvenTheInvulnerable()
	{
		GameObject hero = Part2();
		Play.Put(hero, 138, 0.5f, 30);
		// Standing at x 138 drops the cog below 2.5; at 129.9 the bridge sinks below 0 without
		// killing the hero.
		Assert.True(GameObject.Find("Cog").transform.position.y < 2.5f);
		Play.Put(hero, 129.9f, 0.5f, 30);
		Assert.True(GameObject.Find("Bridge").transform.position.y < 0);
		Assert.False(GameManager.instance.isDeath);
		Play.Frames(160);
		// Both objects are removed within 160 more frames.
		Assert.Null(GameObject.Find("Bridge"));
		Assert.Null(GameObject.Find("Cog"));
		Play.Put(hero, 73, 0.5f, 2);
		// Although the pickup at x 73 made it invulnerable, the hero still dies in the pit at x
		// 132, y -3.
		Play.Put(hero, 132, -3, 2);
		Assert.True(GameManager.instance.isDeath);
	}
}

/// <summary>
/// Checks that help boards pause the game and show once, and that the double-jump board stays quiet
/// after a restart.
/// </summary>
public class HelpBoardTests
{
	[Fact]
	public void ABoardShowsItsTextOnceAndPausesAndTheDoubleJumpHelpHidesItsPictureOnRestarts()
	{
		Play.StartLevel("1_1");
		Play.Put(Play.Hero, 19, 0.5f, 2);
		Assert.Equal("Jump on an enemy to beat it", Play.Label("HelpLabel"));
		Assert.Equal(0f, Time.timeScale);
		// The board at x 19 shows its text, stops time, and is removed, so it cannot show again.
		Assert.Null(GameObject.Find("NormalBoard"));
		Play.Send("GameManager", "HUD_ClickClose");

		Play.Put(Play.Hero, 22, 0.5f, 2);
		Assert.Equal("Press jump again in the air to jump higher", Play.Label("HelpLabel"));
		Assert.True(Play.Shown("DoubleJumpPicture"));
		// The board at x 22 shows the double-jump picture and saves HelpDoubleJump as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("HelpDoubleJump"));
		Play.Send("GameManager", "HUD_ClickClose");
		Play.Put(Play.Hero, 30, -60, 125);
		Play.Send("GameManager", "HUD_ClickClose");
		Play.Put(Play.Hero, 22, 0.5f, 2);
		Assert.False(Play.Shown("HelpWindow"));
		// After a death and restart, returning to x 22 opens no help and the picture stays hidden.
		Assert.False(GameManager.instance.helpWD.helpDoubleJump.activeSelf);
	}
}
