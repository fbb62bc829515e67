/*
 * Plays whole levels through the Play helpers to check the hero, items and level flow. LevelTests
 * covers the start layout and HUD, running, jumping and dying, textures without the sprite sheet,
 * the on-screen buttons, bricks, firing, pickups and boxes. LevelFlowTests covers deaths and game
 * over, pause, the goal and unlocking, and the building and removal of map parts as the hero
 * moves. Most tests begin with StartLevel, which closes the start help and waits 30 frames so the
 * hero has landed. Asserts read HUD labels, objects found by name, PlayerPrefs and
 * GameManager.instance.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
	static GameManager Game { get { return GameManager.instance; } }

	[Fact]
	public void LevelStartsAtTheSpawnWithHudBackgroundFirstPartAndTheKeyHelpPaused()
	{
		// Load rather than StartLevel, so the start help stays open and the first frame can be
		// checked.
		Play.Load("2_1");
		Assert.Equal(new Vector3(2, 1.5f, 0), Play.Hero.transform.position);
		Assert.Equal(2f, GameObject.Find("Main Camera").transform.position.x);
		// The fire button stays hidden while there are 0 bullets.
		Assert.Equal(new[] { "3", "0", "0", "0" }, new[] { Play.Label("Lives"), Play.Label("Keys"), Play.Label("Coins"), Play.Label("Bullets") });
		Assert.False(Play.Shown("FireButton"));
		Assert.Equal("World 2", GameObject.Find("Background").GetComponent<SpriteRenderer>().sprite.name);
		Assert.NotNull(GameObject.Find("Part0(Clone)"));
		Assert.Equal("World: 2 - Level: 1\nYou find 1 key to pass level", Play.Label("HelpLabel"));
		// While the help is open the hero stays at its spawn height of 1.5; after it closes, the
		// hero falls to the ground at 0.5.
		Play.Frames(30);
		Assert.Equal(1.5f, Play.Hero.transform.position.y);

		Play.Send("GameManager", "HUD_ClickClose");
		Play.Frames(30);
		Assert.False(Play.Shown("HelpWindow"));
		Assert.Equal(0.5f, Play.Hero.transform.position.y, 3);
	}

	[Fact]
	public void HeroRunsFacingItsWayJumpsHigherRunningJumpsAgainInTheAirAndDiesBelowTheMap()
	{
		Play.StartLevel("1_1");
		GameObject hero = Play.Hero;
		Play.Put(hero, 30, 0.5f);
		Engine.SetAxis("Horizontal", -1);
		Play.Frames(10);
		// Ten frames of left input move the hero one unit, from 30 to 29.
		Assert.Equal(29f, hero.transform.position.x, 1);
		// 1 - 6/16 = 0.625 is the texture offset while running left; one frame after release it
		// becomes 1 - 2/16 = 0.875.
		Assert.Equal(1 - 6 / 16f, hero.renderer.material.mainTextureOffset.y, 3);
		Engine.SetAxis("Horizontal", 0);
		Play.Frames(1);
		Assert.Equal(1 - 2 / 16f, hero.renderer.material.mainTextureOffset.y, 3);

		Play.Press("Jump");
		// A standing jump peaks between 1.9 and 2.1. With right input held the peak is more than
		// 0.7 higher, and a second press 15 frames into a jump lifts it more than 1 above the
		// standing peak.
		float standing = Play.Highest(hero, 60);
		Engine.SetAxis("Horizontal", 1);
		Play.Press("Jump");
		float running = Play.Highest(hero, 60);
		Engine.SetAxis("Horizontal", 0);
		// These 30 frames let the hero land before the double-jump try.
		Play.Frames(30);
		Play.Press("Jump");
		Play.Frames(15);
		Play.Press("Jump");
		float twice = Play.Highest(hero, 90);
		Assert.InRange(standing, 1.9f, 2.1f);
		Assert.True(running > standing + 0.7f);
		Assert.True(twice > standing + 1);

		// Dropping the hero to y -60 kills it and takes one of the three lives.
		Play.Put(hero, 30, -60, 2);
		Assert.True(Game.isDeath);
		Assert.Equal(2, Game.marioProperties.lives);
	}

	[Fact]
	public void WithoutTheSpriteSheetTheHeroFlipsToFaceLeftAndShowsItsRunJumpAndAttackTextures()
	{
		Play.StartLevel("1_1");
		GameObject hero = Play.Hero;
		MarioController mario = hero.GetComponent<MarioController>();
		// With the sprite sheet off, the renderer shows playerAvatar's separate textures, which
		// the asserts compare by reference.
		mario.isAnimSpriteSheet = false;
		// The fire flower's bullets, for the shot below.
		Play.Put(hero, 25, 0.5f);
		Play.Put(hero, 30, 0.5f);
		Engine.SetAxis("Horizontal", -1);
		Play.Frames(10);
		// A scale of -1 in x is the flip that faces the hero left.
		Assert.Equal(-1f, hero.transform.localScale.x);
		Assert.Same(mario.playerAvatar.animTex_run[0], hero.renderer.material.mainTexture);
		Engine.SetAxis("Horizontal", 0);
		Play.Press("Jump");
		Play.Frames(10);
		Assert.Same(mario.playerAvatar.animTex_jump[0], hero.renderer.material.mainTexture);
		Play.Frames(60);
		// Standing, the idle texture comes every other frame; fire in a frame it does not.
		if (!mario.playerAvatar.canAnimate) Play.Frames(1);
		Play.Press("Fire1");
		// Checked right after Press, so the attack texture shows in the same frame as the fire.
		Assert.Same(mario.playerAvatar.animTex_Attack[0], hero.renderer.material.mainTexture);
	}

	[Fact]
	public void OnScreenButtonsRampTheSpeedAndReleaseStops()
	{
		Play.StartLevel("1_1");
		Play.Put(Play.Hero, 30, 0.5f);
		Play.Send("GameManager", "PressRight");
		Play.Frames(5);
		// The speed ramps up, so five frames of PressRight cover only 0.15 units.
		Assert.Equal(30.15f, Play.Hero.transform.position.x, 2);
		// Reversing drops the speed to 0 first.
		Play.Send("GameManager", "PressLeft");
		Play.Frames(5);
		// After five frames of PressLeft the hero is back at 30 to two decimals.
		Assert.Equal(30f, Play.Hero.transform.position.x, 2);
		Play.Send("GameManager", "UnPressing");
		Play.Frames(5);
		Assert.Equal(30f, Play.Hero.transform.position.x, 2);
		// A peak above 1.5 within 30 frames, a unit above the ground at 0.5, shows that the jump
		// button works.
		Play.Send("GameManager", "PressingJump");
		Assert.True(Play.Highest(Play.Hero, 30) > 1.5f);
	}

	[Fact]
	public void AHeadBumpEndsTheRiseAndTakesABrickLife()
	{
		Play.StartLevel("1_1");
		Play.Put(Play.Hero, 16, 0.5f);
		Play.Press("Jump");
		// At x 16 the jump is stopped at a peak of exactly 1 by the brick above, instead of the
		// usual two units or so.
		Assert.Equal(1f, Play.Highest(Play.Hero, 60), 2);
		// The bump leaves the brick with one life, so the second jump breaks it.
		Assert.Equal(1, GameObject.Find("Brick").GetComponent<TitleBrickBreak>().countLife);
		Play.Press("Jump");
		Play.Frames(60);
		Assert.Null(GameObject.Find("Brick"));
	}

	[Fact]
	public void FireCostsABulletWaitsASecondAndNeedsBulletsAndTheBallTakesABrickLife()
	{
		Play.StartLevel("1_1");
		GameObject hero = Play.Hero;
		Play.Press("Fire1");
		Play.Frames(1);
		// With no bullets yet, Fire1 spawns no fireball.
		Assert.Null(GameObject.Find("FireBall(Clone)"));

		Play.Put(hero, 25, 0.5f);
		// Picking up the fire flower at x 25 gives 20 bullets and shows the fire button.
		Assert.Equal("20", Play.Label("Bullets"));
		Assert.True(Play.Shown("FireButton"));
		// The 60 frames at x 14 let the hero settle before the shot toward the brick.
		Play.Put(hero, 14, 0.5f, 60);
		Play.Press("Fire1");
		Assert.Equal("19", Play.Label("Bullets"));
		Assert.NotNull(GameObject.Find("FireBall(Clone)"));
		Play.Frames(30);
		Assert.Null(GameObject.Find("FireBall(Clone)"));
		// The fireball is gone within 30 frames and has taken the brick down to one life.
		Assert.Equal(1, GameObject.Find("Brick").GetComponent<TitleBrickBreak>().countLife);
		Play.Press("Fire1");
		// A second press within the wait is refused, and the count stays 19.
		Assert.Equal("19", Play.Label("Bullets"));

		// A mobile build fires from the on-screen button.
		Play.Frames(30);
		// With isPC false the hero fires from the PressAttack message; the 30 frames above bring
		// the time since the first shot to 60.
		hero.GetComponent<MarioController>().isPC = false;
		Play.Send("GameManager", "PressAttack");
		Play.Frames(1);
		Assert.Equal("18", Play.Label("Bullets"));
	}

	[Fact]
	public void ItemsAddCoinsLivesBulletsAndKeysAndThePowerUpTakesOneHit()
	{
		Play.StartLevel("1_1");
		GameObject hero = Play.Hero;
		Play.Put(hero, 5, 0.5f, 2);
		// The coin at x 5 adds 4 and shows a " + 4" popup.
		Assert.Equal("4", Play.Label("Coins"));
		Assert.Equal(" + 4", Play.Label("ScorePopup(Clone)"));
		Play.Put(hero, 27, 0.5f);
		// The extra life at x 27 raises the lives from 3 to 4.
		Assert.Equal("4", Play.Label("Lives"));
		Play.Put(hero, 45, 0.5f);
		// x 45 builds part 1, so the key at 70 can be taken.
		Play.Put(hero, 70, 0.5f);
		Assert.Equal("1", Play.Label("Keys"));

		Play.Put(hero, 13, 0.5f);
		Play.Press("Jump");
		Play.Frames(40);
		// The jump under the box at x 13 puts a power-up above it; placing the hero at y 3.2 takes
		// it and scales the hero to 1.34 high.
		Play.Put(hero, 13, 3.2f, 150);
		Assert.Null(GameObject.Find("PowerUp(Clone)"));
		Assert.Equal(1.34f, hero.transform.localScale.y, 2);
		// isGrounded shows the larger hero still rests on the ground.
		Assert.True(hero.GetComponent<CharacterController>().isGrounded);

		Play.Put(hero, 45, 0.5f);
		GameObject fly = GameObject.Find("FlyEnemy");
		// Touching the fly while powered up costs the power-up, with the scale back at 1, and not
		// a life.
		Play.Put(hero, fly.transform.position.x, 0.5f, 5);
		Assert.False(Game.isDeath);
		Assert.Equal(1f, hero.transform.localScale.y);
	}

	[Fact]
	public void ACoinBoxGivesItsCountThenTurnsEmptyAndTheOtherBoxesPutTheirItemAbove()
	{
		Play.StartLevel("1_1");
		GameObject hero = Play.Hero;
		// The box's own count sets how many jumps the loop makes.
		int count = GameObject.Find("CoinBoxHit").GetComponent<Item_Box>().count;
		Play.Put(hero, 10, 0.5f);
		for (int i = 0; i < count; i++)
		{
			Play.Press("Jump");
			Play.Frames(10);
			// Checked 10 frames after the first hit: a flying coin appears and the box is scaled
			// past 1 in x.
			if (i == 0)
			{
				Assert.NotNull(GameObject.Find("FlyCoin(Clone)"));
				Assert.True(GameObject.Find("CoinBox").transform.localScale.x > 1);
			}
			Play.Frames(50);
		}
		// Each coin is worth 4, so a count of 3 would give "12".
		Assert.Equal("" + 4 * count, Play.Label("Coins"));
		Assert.NotNull(GameObject.Find("CoinBox"));
		// One hit past the count replaces the box with an EmptyBox at the same x of 10.
		Play.Press("Jump");
		Play.Frames(60);
		Assert.Null(GameObject.Find("CoinBox"));
		Assert.Equal(10f, GameObject.Find("EmptyBox(Clone)").transform.position.x);

		Play.Put(hero, 13, 0.5f);
		Play.Press("Jump");
		Play.Frames(20);
		Assert.Null(GameObject.Find("PowerUpBox"));
		// The power-up from the box at x 13 appears at y 2.8.
		Assert.Equal(2.8f, GameObject.Find("PowerUp(Clone)").transform.position.y, 2);

		// The boxes at x 36, 38 and 40 each put their item at the box's own x.
		string[] items = { "ExtraLife(Clone)", "FireFlower(Clone)", "Key(Clone)" };
		for (int i = 0; i < items.Length; i++)
		{
			Play.Put(hero, 36 + 2 * i, 0.5f);
			Play.Press("Jump");
			Play.Frames(20);
			Assert.Equal(36f + 2 * i, GameObject.Find(items[i]).transform.position.x);
		}
	}
}

/// <summary>
/// Plays level flow: death and game over, pause, the goal with stars and unlocking, and map parts
/// built and removed as the hero moves.
/// </summary>
public class LevelFlowTests
{
	static GameManager Game { get { return GameManager.instance; } }

	/// <summary>
	/// Drops the hero below the map, then waits the 125 frames before the death help appears.
	/// </summary>
	static void Fall()
	{
		Play.Put(Play.Hero, 30, -60, 2);
		Play.Frames(125);
	}

	[Fact]
	public void ADeathCostsALifeThenClosingTheHelpRestartsInPlaceAndNoLivesLeftIsGameOver()
	{
		Play.StartLevel("1_1");
		// The coin at x 5 is taken first to show that coins are kept through a death.
		Play.Put(Play.Hero, 5, 0.5f);
		Play.Put(Play.Hero, 30, -60, 2);
		Assert.False(Play.Shown("HUDWindow"));
		// Right after the fall the HUD is hidden and the hero has a Rigidbody.
		Assert.NotNull(Play.Hero.GetComponent<Rigidbody>());
		Play.Frames(125);
		Assert.Equal("You lose one XP!", Play.Label("HelpLabel"));
		// After 125 frames the help reports the lost life and time is stopped at 0.
		Assert.Equal(0f, Time.timeScale);
		Play.Send("GameManager", "HUD_ClickClose");
		Play.Frames(30);
		Assert.Equal(2f, Play.Hero.transform.position.x);
		// Closing restarts at spawn x 2 with 2 lives and the 4 coins, and the coin pickup is in
		// the scene again.
		Assert.Equal(new[] { "2", "4" }, new[] { Play.Label("Lives"), Play.Label("Coins") });
		Assert.NotNull(GameObject.Find("Coin"));

		Fall();
		Play.Send("GameManager", "HUD_ClickClose");
		Play.Frames(30);
		// The next two deaths use up the lives; the last one shows GameOverWindow and no help.
		Fall();
		Assert.True(Play.Shown("GameOverWindow"));
		Assert.False(Play.Shown("HelpWindow"));
		Play.Send("GameManager", "GOver_ClickRestart");
		Play.Frames(1);
		// Restart from game over resets the lives to 3 and the coins to 0.
		Assert.Equal("3", Play.Label("Lives"));
		Assert.Equal("0", Play.Label("Coins"));
	}

	[Fact]
	public void PauseStopsTheGameUntilContinueAndReplayOrMenuLeave()
	{
		Play.StartLevel("1_1");
		Play.Send("GameManager", "ShowPauseWindow");
		Assert.True(Play.Shown("PauseWindow"));
		Engine.SetAxis("Horizontal", 1);
		Play.Frames(30);
		// While paused, held right input leaves the hero at x 2.
		Assert.Equal(2f, Play.Hero.transform.position.x);
		Play.Send("GameManager", "PauseWD_ClickContinue");
		Play.Frames(30);
		Assert.False(Play.Shown("PauseWindow"));
		// After Continue the same input carries the hero past x 4.
		Assert.True(Play.Hero.transform.position.x > 4);
		Engine.SetAxis("Horizontal", 0);

		Play.Send("GameManager", "ShowPauseWindow");
		Play.Send("GameManager", "PauseWD_ClickReplay");
		Play.Frames(1);
		// Replay reloads 1_1 with the hero at spawn.
		Assert.Equal(2f, Play.Hero.transform.position.x);
		Assert.Equal("1_1", Application.loadedLevelName);
		// The help shown after the replay is closed before pausing again; Menu loads the menu
		// scene and sets the time scale back to 1.
		Play.Send("GameManager", "HUD_ClickClose");
		Play.Send("GameManager", "ShowPauseWindow");
		Play.Send("GameManager", "PauseWD_ClickMenu");
		Play.Frames(1);
		Assert.Equal("1.Menu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheGoalNeedsTheKeyThenShowsStarsByCoinsOpensTheNextLevelAndNextLoadsIt()
	{
		Play.StartLevel("1_1");
		Play.Put(Play.Hero, 45, 0.5f);
		Play.Put(Play.Hero, 95, 0.5f);
		// Reaching the goal at x 147 without the key gives this help message and no completed
		// window.
		Play.Put(Play.Hero, 147, 1);
		Assert.Equal("You must to find 1 key to pass level", Play.Label("HelpLabel"));
		Assert.False(Play.Shown("CompletedWindow"));
		Play.Send("GameManager", "HUD_ClickClose");
		Play.Put(Play.Hero, 95, 0.5f);
		// The route through 95, 52, 70 and 95 picks up the key at x 70 and returns to the goal's
		// part.
		Play.Put(Play.Hero, 52, 0.5f);
		Play.Put(Play.Hero, 70, 0.5f);
		Play.Put(Play.Hero, 95, 0.5f);
		// The added 200 coins earn two of the three stars.
		Game.ChangeCoin(200);
		Play.Put(Play.Hero, 147, 1);
		Assert.Equal("Level 1", Play.Label("LevelLabel"));
		Assert.True(Play.Shown("Star1") && Play.Shown("Star2"));
		Assert.False(Play.Shown("Star3"));
		// Completing level 1 saves 2 as world 1's unlocked level.
		Assert.Equal(2, PlayerPrefs.GetInt("Mode1_Unlock"));
		Play.Send("GameManager", "ComLevel_ClickRate");
		// Rate logs an OpenURL to the store page.
		Assert.True(Play.Logged("OpenURL https://play.google.com/store/apps/details?id="));
		Play.Send("GameManager", "ComLevel_ClickNext");
		Play.Frames(1);
		Assert.Equal("1_2", Application.loadedLevelName);
	}

	[Fact]
	public void TheLastLevelOfAWorldOpensTheNextWorldAndShowsTheFinishWindow()
	{
		Engine.Reset();
		// A total of 2 levels makes 1_2 the last level of the world.
		PlayerPrefs.SetInt("TotalLevels", 2);
		// Loaded without a reset, so the saved total is kept.
		Play.Load("1_2", false);
		Play.Send("GameManager", "HUD_ClickClose");
		Game.ChangeKey(1);
		// The key is given and completion is called directly, without walking to the goal.
		Game.ShowComLevel();
		Assert.Equal(2, PlayerPrefs.GetInt("UlocMode"));
		Assert.True(Play.Shown("FinishWindow"));
		Assert.False(Play.Shown("CompletedWindow"));
	}

	[Fact]
	public void EndTriggersBuildTheNextPartAndRemoveTheOneTwoBehindAndGoingBackBuildsTheOneBefore()
	{
		Play.StartLevel("1_1");
		Play.Put(Play.Hero, 45, 0.5f);
		// Part 1 appears at x 50, and with it an object named 1.
		Assert.Equal(50f, GameObject.Find("Part1(Clone)").transform.position.x);
		Assert.NotNull(GameObject.Find("1"));
		Play.Put(Play.Hero, 95, 0.5f);
		Assert.NotNull(GameObject.Find("Part2(Clone)"));
		// At x 95 part 2 is built and part 0, two behind, is removed; going back to 52 builds part
		// 0 again and removes part 2.
		Assert.Null(GameObject.Find("Part0(Clone)"));
		Play.Put(Play.Hero, 52, 0.5f);
		Assert.NotNull(GameObject.Find("Part0(Clone)"));
		Assert.Null(GameObject.Find("Part2(Clone)"));

		// Past the last part nothing is built and the index goes back to 0.
		Game.CreatePartOfMaps(2, 1);
		Assert.Equal(0, Game.autoMaps.curIndex);
		Assert.Null(GameObject.Find("Part2(Clone)"));
	}
}
