// The scenes in build order, as the code that creates their objects and sets the fields that
// Unity's inspector would. No art: blank textures, sprites and clips stand in for it.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Registration order sets the build indices: 0.Adv is index 0, the scene Program loads first,
	/// and the three levels are 4 to 6. All three levels share one builder, so they differ only in
	/// their names.
	/// </summary>
	public static void Register()
	{
		Engine.AddLevel("0.Adv", Adv);
		// AddLevel takes a parameterless builder, so each lambda fixes the flag: 0.Loading builds
		// with false and 2.Loading with true.
		Engine.AddLevel("0.Loading", () => Loading(false));
		Engine.AddLevel("1.Menu", Menu);
		Engine.AddLevel("2.Loading", () => Loading(true));
		Engine.AddLevel("1_1", Level);
		Engine.AddLevel("1_2", Level);
		Engine.AddLevel("2_1", Level);
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		// The parent is set before the position, so x and y are local to the parent; z is always
		// 0.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	// A box collider, solid or a trigger.
	static GameObject Box(GameObject go, float width, float height, bool trigger, string tag = null)
	{
		// The box's x and y sizes come from width and height, and its depth is fixed at 1. A null
		// tag leaves the object's tag as it was.
		Collider c = go.AddComponent<Collider>();
		c.size = new Vector3(width, height, 1);
		c.isTrigger = trigger;
		if (tag != null) go.tag = tag;
		return go;
	}

	static GameObject Prefab(GameObject go)
	{
		// SetPrefab takes the object and every child it has at this moment out of the scene, so
		// children must be attached before this call; this call does not take out children
		// parented later.
		Engine.SetPrefab(go);
		return go;
	}

	static UILabel Label(string name, GameObject parent)
	{
		return Make(name, parent).AddComponent<UILabel>();
	}

	static GameObject Sprite(string name, GameObject parent)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<UISprite>().spriteName = name;
		return go;
	}

	/// <summary>
	/// Every clip lasts 0.2 s and every texture array holds a single 1x1 texture, so each animation
	/// has one frame.
	/// </summary>
	static AudioClip Clip() { return new AudioClip { length = 0.2f }; }

	static Texture2D[] Textures() { return new[] { new Texture2D(1, 1) }; }

	static void Adv()
	{
		GameObject go = Make("Adv");
		GameAdv adv = go.AddComponent<GameAdv>();
		adv.txtInfo = go.AddComponent<GUIText>();
		adv.nextLevel = "0.Loading";
	}

	static void Loading(bool isLoadLevel)
	{
		GameObject go = Make("Loading");
		ManagerLoading loading = go.AddComponent<ManagerLoading>();
		loading.isLoadLevel = isLoadLevel;
		loading.txt_mode_level = Label("ModeLevelLabel", go);
		loading.progressBar = Make("ProgressBar", go).AddComponent<UISlider>();
		// Only 0.Loading, built with isLoadLevel false, gets a Music object; 2.Loading has none.
		if (!isLoadLevel) Make("Music").AddComponent<AudioSource>().clip = Clip();
	}

	static void Menu()
	{
		Make("Music").AddComponent<AudioSource>().clip = Clip();
		GameObject go = Make("Menu");
		ManagerMainMenu menu = go.AddComponent<ManagerMainMenu>();
		menu.PackageName = "com.example.platformer";
		menu.startWindow = Make("StartWindow", go);
		menu.btnSoundSprite = Make("SoundButton", menu.startWindow).AddComponent<UISprite>();
		menu.rateWindow = Make("RateWindow", go);

		GameObject worlds = Make("WorldWindow", go);
		GameObject[] locks = new GameObject[2];
		for (int i = 0; i < locks.Length; i++)
			locks[i] = Sprite("Lock", Make("" + (i + 1), worlds, i * 300 - 150, 0));
		menu.modeDetails = new ModeDetails { modeWindow = worlds, numLevelMode = new[] { 2, 1 }, listModeLock = locks };

		GameObject levels = Make("LevelWindow", go);
		GameObject grid = Make("LevelGrid", levels, -300, 100);
		UIGrid uiGrid = grid.AddComponent<UIGrid>();
		// In the UIGrid here, Reposition puts active child i at ((i % 5) * 150, -(i / 5) * 150),
		// so the sixth active child starts a second row at (0, -150).
		uiGrid.maxPerLine = 5;
		uiGrid.cellWidth = uiGrid.cellHeight = 150;
		// The level item gets no parent. Its Label and Lock children are attached before Prefab,
		// so the whole item leaves the scene as one template.
		GameObject item = Make("LevelItem");
		LevelSelected selected = item.AddComponent<LevelSelected>();
		selected.lblLevel = Label("Label", item);
		selected.lockSprite = Sprite("Lock", item);
		menu.levelDetails = new LevelDetails { levelWindow = levels, level_Grid = grid, level_Prefab = Prefab(item) };
	}

	// The prefabs that the items, boxes and enemies of the map parts share.
	class Assets
	{
		public GameObject emptyBox, flyCoin, powerUp, extraLife, fireFlower, key, explosion;
	}

	static void Level()
	{
		GameObject cam = Make("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		// CameraFollow does nothing until it receives ResetPlayer with a hero, so until then the
		// camera stays at (0, 0, -10).
		cam.AddComponent<CameraFollow>();

		GameObject go = Make("GameManager");
		GameManager gm = go.AddComponent<GameManager>();
		GameObject hud = Make("HUDWindow");
		gm.hudGame = new HUDGame
		{
			hudWindow = hud, lblLives = Label("Lives", hud), lblKey = Label("Keys", hud), lblCoins = Label("Coins", hud),
			lblBullet = Label("Bullets", hud), btnAttack = Sprite("FireButton", hud)
		};
		gm.inputWD = Make("InputWindow");

		GameObject help = Make("HelpWindow");
		// The help window tweens its alpha toward 1, its position from 300 above its spot and its
		// rotation from 30 degrees about z. Each end that is not set keeps its default of zero.
		help.AddComponent<TweenAlpha>().to = 1;
		TweenPosition slide = help.AddComponent<TweenPosition>();
		slide.from = new Vector3(0, 300, 0);
		help.AddComponent<TweenRotation>().from = new Vector3(0, 0, 30);
		gm.helpWD = new HelpWindow { helpWindow = help, lblContent = Label("HelpLabel", help), helpDoubleJump = Sprite("DoubleJumpPicture", help) };
		gm.pauseWD = Make("PauseWindow");
		gm.finishModeWD = Make("FinishWindow");
		GameObject popup = Make("ScorePopup");
		popup.AddComponent<UILabel>();
		gm.lblEffectScore = Prefab(popup);

		GameObject completed = Make("CompletedWindow");
		gm.comLevelWD = new ComledtedLevelWindow
		{
			passKey = 1, comLevelWD = completed, lblNumLevel = Label("LevelLabel", completed),
			star1 = Sprite("Star1", completed), star2 = Sprite("Star2", completed), star3 = Sprite("Star3", completed)
		};
		gm.gameoverWD = new GameOverWindow { gamoverWD = Make("GameOverWindow") };
		gm.marioProperties = new MarioProperties { lives = 3, playerSpawn = Make("Spawn", null, 2, 1.5f).transform, playerPrefab = Hero() };

		// Each pickup prefab carries its tag, and copies keep it, since the engine's copy takes
		// over the tag and the layer.
		Assets a = new Assets
		{
			emptyBox = Prefab(Box(Make("EmptyBox"), 1, 1, false)),
			flyCoin = Prefab(Make("FlyCoin")),
			powerUp = Prefab(Box(Make("PowerUp"), 0.6f, 0.6f, true, "Item_PowerUp")),
			extraLife = Prefab(Box(Make("ExtraLife"), 0.6f, 0.6f, true, "Item_ExtraLife")),
			fireFlower = Prefab(Box(Make("FireFlower"), 0.6f, 0.6f, true, "Item_FireBullet")),
			key = Prefab(Box(Make("Key"), 0.6f, 0.6f, true, "Item_Keys")),
			explosion = Prefab(Make("Explosion"))
		};
		// listParts holds the three part templates, and listObjects holds three empty slots, one
		// per part. Each background list has two entries, for World 1 and World 2.
		gm.autoMaps = new AutoMaps
		{
			listParts = new[] { Part0(a), Part1(a), Part2() },
			listObjects = new GameObject[3],
			bg_mode_sprite = Make("Background").AddComponent<SpriteRenderer>(),
			list_BGMode = new[] { new Sprite { name = "World 1" }, new Sprite { name = "World 2" } },
			bg_mode_2up_sprite = Make("Background2up").AddComponent<SpriteRenderer>(),
			list_BGMode_2up = new[] { new Sprite { name = "World 1 up" }, new Sprite { name = "World 2 up" } }
		};
	}

	static GameObject Hero()
	{
		GameObject hero = Make("Mario");
		hero.tag = "Player";
		// The hero is tagged Player, with a CharacterController 0.4 wide and 1 tall as its body;
		// the same controller is handed to playPro below.
		CharacterController body = hero.AddComponent<CharacterController>();
		body.size = new Vector3(0.4f, 1, 1);
		hero.AddComponent<Renderer>();
		hero.AddComponent<AnimSprite>();
		MarioController mario = hero.AddComponent<MarioController>();
		mario.playerAvatar = new PlayerAvatar
		{
			animTex_idle = Textures(), animTex_run = Textures(), animTex_jump = Textures(), animTex_Attack = Textures(), animTex_Die = Textures()
		};

		GameObject ball = Box(Make("FireBall"), 0.3f, 0.3f, false);
		// The fireball and its larger 0.5 trigger child are both put on layer 9 before Prefab, so
		// each copy keeps that layer.
		ball.layer = 9;
		ball.AddComponent<Rigidbody>().mass = 0.5f;
		ball.AddComponent<FireBallScript>();
		Box(Make("FireBallTrigger", ball), 0.5f, 0.5f, true, "FireBall").layer = 9;
		mario.playPro = new PlayerProperties
		{
			controller = body, bullet = Prefab(ball), rightSocket = Make("RightSocket", hero, 0.4f, 0.2f).transform,
			smokeEffect = Prefab(Make("Smoke")), deathEffect = Prefab(Make("DeathEffect"))
		};
		mario.mobileInput = new PlayerMobileInput();
		mario.playerSound = new PlayerSound
		{
			actionSound = hero.AddComponent<AudioSource>(), collisionSound = hero.AddComponent<AudioSource>(), enemySound = hero.AddComponent<AudioSource>(),
			clipJumpSimple = Clip(), clipJumpHight = Clip(), clipAttack = Clip(), clipHitCell = Clip(), clipCoin = Clip(), clipLive = Clip(),
			clipKey = Clip(), clipActiveFire = Clip(), clipDeath = Clip(), clipEnemyDie = Clip()
		};
		// 1 << 8 is the mask for layer 8 alone, the layer Coins puts every coin on.
		mario.layerMaskMagnet = 1 << 8;
		mario.effectMagnet = Make("MagnetEffect", hero);
		mario.effectDeathLess = Make("DeathLessEffect", hero);
		mario.EffectJumpPlatform = Make("JumpPlatformEffect", hero);
		return Prefab(hero);
	}

	// A map part is 50 units long, its ground's top at y = 0; x below is from the part's start.
	static GameObject Part(int index, bool last)
	{
		GameObject part = Make("Part" + index);
		// PrevPartTrigger (x = 2) exists only for parts after the first, and NextPartTrigger (x =
		// 45) only when the part is not the last. Each is 1 wide and 10 tall, centred at y = 5, so
		// it spans y 0 to 10.
		if (index > 0) Box(Make("PrevPartTrigger", part, 2, 5), 1, 10, true, "PrevPartTrigger").AddComponent<NameGenPart>();
		if (!last) Box(Make("NextPartTrigger", part, 45, 5), 1, 10, true, "NextPartTrigger").AddComponent<NameGenPart>();
		return part;
	}

	static GameObject Item(string name, string tag, GameObject part, float x)
	{
		// Centred at y = 0.5, an item's 0.6 box spans 0.2 to 0.8, just above the ground's top at
		// 0.
		return Box(Make(name, part, x, 0.5f), 0.6f, 0.6f, true, tag);
	}

	// A block 1.5 units up with its hit trigger below it, where the hero's head comes from under.
	static GameObject Block(string name, GameObject part, float x, string tag)
	{
		// Centred at y = 2, the block spans 1.5 to 2.5. Its hit trigger sits at 1.4 and spans 1.25
		// to 1.55, overlapping the block's underside.
		GameObject block = Box(Make(name, part, x, 2), 1, 1, false);
		Box(Make(name + "Hit", block, 0, -0.6f), 0.8f, 0.3f, true, tag);
		return block;
	}

	static void Coins(GameObject part, float x, int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Coins sit one unit apart: Coins(part, 5, 3) places them at x = 5, 6 and 7.
			GameObject coin = Item("Coin", "Item_Coin", part, x + i);
			coin.layer = 8;
			coin.AddComponent<CoinScript>();
		}
	}

	static void ItemBox(GameObject part, float x, Item_Box.TypeBox type, Assets a)
	{
		// The Item_Box goes on the hit trigger, which is child 0 because Block adds it as the
		// block's only child. The block is named from the type, e.g. CoinBox.
		Item_Box box = Block(type + "Box", part, x, "Item_Box").transform.GetChild(0).gameObject.AddComponent<Item_Box>();
		box.typeBox = type;
		box.boxNoQuestion = a.emptyBox;
		box.coin_fly_up = a.flyCoin;
		box.mushroom_PowerUp = a.powerUp;
		box.mushroom_PowerExtra = a.extraLife;
		box.Flower_Fire = a.fireFlower;
		box.keys = a.key;
	}

	static void Board(GameObject part, float x, BilboarHelp.HelpType type, string text)
	{
		BilboarHelp board = Box(Make(type + "Board", part, x, 1), 1, 2, true, "Bilboard Help").AddComponent<BilboarHelp>();
		board.helpType = type;
		board.strHelp = text;
	}

	// Coins, boxes, a brick, the help boards, a fire flower and an extra life.
	static GameObject Part0(Assets a)
	{
		GameObject part = Part(0, false);
		// 50 wide and centred at x = 25 and y = -0.5, the ground spans x 0 to 50 and y -1 to 0.
		Box(Make("Ground", part, 25, -0.5f), 50, 1, false);
		Coins(part, 5, 3);
		ItemBox(part, 10, Item_Box.TypeBox.Coin, a);
		ItemBox(part, 13, Item_Box.TypeBox.PowerUp, a);
		GameObject brick = Block("Brick", part, 16, "Tile_Brick");
		brick.tag = "Tile_Brick";
		// The brick and its hit trigger both carry Tile_Brick. With countLife 2, two
		// ChangeCountLife(-1) calls break it.
		brick.AddComponent<TitleBrickBreak>().countLife = 2;
		Board(part, 19, BilboarHelp.HelpType.Normal, "Jump on an enemy to beat it");
		Board(part, 22, BilboarHelp.HelpType.DoubleJump, "Press jump again in the air to jump higher");
		Item("FireFlower", "Item_FireBullet", part, 25);
		Item("ExtraLife", "Item_ExtraLife", part, 27);
		ItemBox(part, 36, Item_Box.TypeBox.PowerExtra, a);
		ItemBox(part, 38, Item_Box.TypeBox.Flower_Fire, a);
		ItemBox(part, 40, Item_Box.TypeBox.Keys, a);
		return Prefab(part);
	}

	// A turtle before a wall, a key, the power triggers, coins and a flying enemy.
	static GameObject Part1(Assets a)
	{
		GameObject part = Part(1, false);
		Box(Make("Ground", part, 25, -0.5f), 50, 1, false);

		GameObject turtle = Make("Turtle", part, 12, 0.25f);
		// Centred at y = 0.25, the 0.5-tall controller rests on the ground's top. The wall at x =
		// 17 rises 1.5 from the ground.
		turtle.AddComponent<CharacterController>().size = new Vector3(0.5f, 0.5f, 1);
		turtle.AddComponent<Renderer>();
		turtle.AddComponent<AudioSource>().clip = Clip();
		EnemyTurtle enemy = turtle.AddComponent<EnemyTurtle>();
		enemy.type = EnemyTurtle.EnemyType.Move;
		enemy.animDetails = new AnimationDetails { RunTex = Textures(), IdleTex = Textures(), JumpTex = Textures(), DeathTex = Textures(), HitedTex = Textures() };
		enemy.effectBoomExplosion = a.explosion;
		enemy.IdleHitTrigger = Box(Make("IdleHit", turtle, 0, 0.35f), 0.2f, 0.2f, true, "Hited_Enemy_Trigger");
		enemy.PipongHitTrigger = Box(Make("PingPongHit", turtle), 0.9f, 0.5f, true, "PingPong_Enemy_Trigger");
		Box(Make("Wall", part, 17, 0.75f), 1, 1.5f, false);

		Item("Key", "Item_Keys", part, 20);
		Item("Invulnerability", "DeathLessTrigger", part, 23);
		Box(Make("JumpPlatform", part, 26, 0.2f), 1, 0.4f, true, "JumpPlatform");
		Item("Magnet", "MagnetTrigger", part, 29);
		Coins(part, 32, 2);

		GameObject fly = Box(Make("FlyEnemy", part, 40, 0.4f), 0.6f, 0.4f, false, "EnemyDeath");
		// This adds a second, wider trigger box on the same object. The EnemyDeath tag set above
		// belongs to the object, so it applies to both boxes.
		Box(fly, 0.8f, 0.4f, true);
		fly.AddComponent<Renderer>();
		fly.AddComponent<EnemyFly>();
		Box(Make("KillEnemy", fly, 0, 0.3f), 0.6f, 0.2f, true, "KillEnemy");
		return Prefab(part);
	}

	// A moving platform, a swing, a bridge over a pit, a cog, coins and the goal.
	static GameObject Part2()
	{
		GameObject part = Part(2, true);
		// The two ground pieces span x 0 to 30 and x 34 to 50. The 4-unit gap is where the pit and
		// the bridge go, both 4 wide and centred at 32.
		Box(Make("Ground", part, 15, -0.5f), 30, 1, false);
		Box(Make("Ground", part, 42, -0.5f), 16, 1, false);

		GameObject platform = Box(Make("Platform", part, 8, 1), 2, 0.3f, false);
		Rigidbody glide = platform.AddComponent<Rigidbody>();
		glide.useGravity = false;
		glide.velocity = new Vector3(1, 0, 0);
		Box(Make("Ride", platform, 0, 0.4f), 2, 0.5f, true, "MovePlatform");

		GameObject swing = Box(Make("Swing", part, 22, 2.8f), 1, 1.2f, true, "SpiderPingPong");
		swing.AddComponent<Rigidbody>().isKinematic = true;
		swing.AddComponent<SpiderPingPong>();

		Box(Make("Pit", part, 32, -3), 4, 2, true, "Death_Trigger");
		GameObject bridge = Box(Make("Bridge", part, 32, 0.35f), 4, 0.5f, true, "BridgeDown");
		bridge.AddComponent<DropDown>();
		// The plank, at local -0.6, spans y -0.5 to 0, level with the ground's top. As the
		// bridge's child, it is destroyed with it.
		Box(Make("Plank", bridge, 0, -0.6f), 4, 0.5f, false);
		// The cog is a 1 by 6 trigger spanning y 0 to 6. Like the bridge, DropDown removes it
		// timeDestroy seconds after it drops, 3 by default.
		Box(Make("Cog", part, 38, 3), 1, 6, true, "CogDown").AddComponent<DropDown>();

		Coins(part, 41, 3);
		Box(Make("Goal", part, 47, 1), 1, 2, true, "CompletedLevel");
		return Prefab(part);
	}
}
