/*
 * Checks the scenes outside the levels: the ad splash, the two loading screens, and the main menu
 * with its start, world, level and rate windows. Tests send the menu's button messages through
 * Play.Send and check windows by name, PlayerPrefs, labels, and the engine log, which records ad
 * calls and opened URLs as text. Window changes wait about 30 or 60 frames for their transitions
 * before they are checked.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Looked up on each use, so it refers to the menu of whichever scene is loaded at that point.
	/// </summary>
	static ManagerMainMenu Menu { get { return GameObject.Find("Menu").GetComponent<ManagerMainMenu>(); } }

	[Fact]
	public void SplashWaitsForTheAdThenATouchLoadsTheNextSceneOrSaysFail()
	{
		// Set before loading, this flag makes the splash show its touch prompt on the first frame.
		GameAdv.IsShowAdvFull = true;
		Play.Load("0.Adv");
		Play.Frames(1);
		GUIText text = GameObject.Find("Adv").GetComponent<GUIText>();
		Assert.Equal("TOUCH TO CONTINUE", text.text);
		// Mouse button 0 held for two frames counts as the touch, and it loads 0.Loading.
		Engine.SetMouseButton(0, true);
		Play.Frames(2);
		Assert.Equal("0.Loading", Application.loadedLevelName);

		// Without a next scene the touch fails; the splash acts once a run.
		Engine.SetMouseButton(0, false);
		GameAdv.IsShowAdvFull = true;
		Play.Load("0.Adv", false);
		// With nextLevel empty, the same touch shows "Fail!" instead of loading a scene.
		GameObject.Find("Adv").GetComponent<GameAdv>().nextLevel = "";
		Engine.SetMouseButton(0, true);
		Play.Frames(2);
		Assert.Equal("Fail!", GameObject.Find("Adv").GetComponent<GUIText>().text);
		// This time the flag is not set again before loading, and after two frames the text is
		// still empty.
		Play.Load("0.Adv", false);
		Play.Frames(2);
		Assert.Equal("", GameObject.Find("Adv").GetComponent<GUIText>().text);
	}

	[Fact]
	public void LoadingScreenAppliesSoundFillsTheBarClearsHelpAndLoadsTheNextScene()
	{
		Engine.Reset();
		// After a reset the help flag is set to 1 so the test can show the loading screen clearing
		// it to 0; from this clean start the Music source is disabled.
		PlayerPrefs.SetInt("HelpDoubleJump", 1);
		Play.Load("0.Loading", false);
		Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("HelpDoubleJump"));
		// At frame 89 the bar is half full. The interstitial request comes between frames 89 and
		// 121 (89 + 32), and the menu has loaded by frame 184 (121 + 63).
		Play.Frames(89);
		Assert.Equal(0.5f, GameObject.Find("ProgressBar").GetComponent<UISlider>().value, 2);
		Assert.False(Play.Logged("Ads: interstitial requested"));
		Play.Frames(32);
		Assert.True(Play.Logged("Ads: interstitial requested"));
		Play.Frames(63);
		Assert.Equal("1.Menu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelLoadingScreenShowsTheSavedLevelAndLoadsIt()
	{
		Engine.Reset();
		// The saved level name sets both the label and the scene that is loaded after 185 frames.
		PlayerPrefs.SetString("NameLevel", "1_2");
		Play.Load("2.Loading", false);
		Assert.Equal("World: 1   Level: 2", Play.Label("ModeLevelLabel"));
		Play.Frames(185);
		Assert.Equal("1_2", Application.loadedLevelName);
	}

	[Fact]
	public void MenuSavesThePackageUnlocksFirstLevelsAndShowsTheStartWindowAlone()
	{
		Play.Load("1.Menu");
		Assert.Equal("com.example.platformer", PlayerPrefs.GetString("PackageName"));
		// Opening the menu saves the package name and sets UlocMode and Mode2_Unlock to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("UlocMode"));
		Assert.Equal(1, PlayerPrefs.GetInt("Mode2_Unlock"));
		Assert.True(Play.Shown("StartWindow"));
		Assert.False(Play.Shown("WorldWindow") || Play.Shown("LevelWindow") || Play.Shown("RateWindow"));
		// Lock 0 is hidden and lock 1 is shown: world 1 is open and world 2 is locked.
		Assert.False(Menu.modeDetails.listModeLock[0].activeSelf);
		Assert.True(Menu.modeDetails.listModeLock[1].activeSelf);
		Play.Frames(200);
		// The banner appears between frames 200 and 212 after the load.
		Assert.False(Play.Logged("Ads: banner shown"));
		Play.Frames(12);
		Assert.True(Play.Logged("Ads: banner shown"));
	}

	[Fact]
	public void SoundToggleFlipsTheSettingTheButtonAndTheAudioAndHoldsInTheNextScene()
	{
		Play.Load("1.Menu");
		// From a clean start one toggle turns sound on, and the setting holds in 0.Loading, loaded
		// without a reset; a second toggle turns it off.
		Play.Send("Menu", "Start_ClickToggleSound");
		Assert.Equal("Sound on", GameObject.Find("SoundButton").GetComponent<UISprite>().spriteName);
		Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().enabled);
		Play.Load("0.Loading", false);
		Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().enabled);
		Play.Load("1.Menu", false);
		Play.Send("Menu", "Start_ClickToggleSound");
		Assert.Equal("Sound off", GameObject.Find("SoundButton").GetComponent<UISprite>().spriteName);
		Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().enabled);
	}

	[Fact]
	public void AnOpenWorldShowsItsLevelsOpenUpToTheSavedUnlockAndCloseGoesBack()
	{
		Play.Load("1.Menu");
		Play.Send("Menu", "Start_ClickShowMode");
		Assert.True(Play.Shown("WorldWindow"));
		Assert.False(Play.Shown("StartWindow"));
		// Play.Send passes the world button object named "1" as the argument.
		Play.Send("Menu", "Mode_ClickOn", "1");
		// The level window appears between frame 59 and frame 62.
		Play.Frames(59);
		Assert.False(Play.Shown("LevelWindow"));
		Play.Frames(3);
		Assert.True(Play.Shown("LevelWindow"));
		Assert.Equal("1", GameObject.Find("1_1").GetComponentsInChildren<UILabel>()[0].text);
		// Child 1 of a level button is shown for a locked level: 1_1 is open, 1_2 is locked, and
		// there is no 1_3 button.
		Assert.False(GameObject.Find("1_1").transform.GetChild(1).gameObject.activeSelf);
		Assert.True(GameObject.Find("1_2").transform.GetChild(1).gameObject.activeSelf);
		Assert.Null(GameObject.Find("1_3"));

		Play.Send("Menu", "Level_ClickonClose");
		// Each close goes back one window after about 30 frames.
		Play.Frames(31);
		Assert.True(Play.Shown("WorldWindow"));
		Assert.False(Play.Shown("LevelWindow"));
		Play.Send("Menu", "Mode_ClickonClose");
		Play.Frames(31);
		Assert.True(Play.Shown("StartWindow"));
		Assert.False(Play.Shown("WorldWindow"));
	}

	[Fact]
	public void ALockedWorldDoesNothingAndAnUnlockedOneListsItsOwnLevels()
	{
		Play.Load("1.Menu");
		Play.Send("Menu", "Start_ClickShowMode");
		Play.Send("Menu", "Mode_ClickOn", "2");
		// World 2 is locked at the start, so clicking it opens no level window.
		Play.Frames(61);
		Assert.False(Play.Shown("LevelWindow"));

		// The raised unlocks take effect without reloading the menu: 1_2 opens, and world 2 lists
		// only its own 2_1 and saves TotalLevels as 1.
		PlayerPrefs.SetInt("UlocMode", 2);
		PlayerPrefs.SetInt("Mode1_Unlock", 2);
		Play.Send("Menu", "Mode_ClickOn", "1");
		Play.Frames(62);
		Assert.False(GameObject.Find("1_2").transform.GetChild(1).gameObject.activeSelf);
		Play.Send("Menu", "Level_ClickonClose");
		Play.Frames(31);
		Play.Send("Menu", "Mode_ClickOn", "2");
		Play.Frames(62);
		Assert.Equal(1, PlayerPrefs.GetInt("TotalLevels"));
		Assert.NotNull(GameObject.Find("2_1"));
		Assert.Null(GameObject.Find("1_1"));
	}

	[Fact]
	public void RateShowsItsWindowAndYesOpensTheStorePageForThePackage()
	{
		Play.Load("1.Menu");
		Play.Send("Menu", "Rate_ClickOnRate");
		Play.Frames(31);
		Assert.True(Play.Shown("RateWindow"));
		Play.Send("Menu", "Rate_ClickOnRateYes");
		// Yes opens the store page for the saved package name and returns to the start window;
		// Close also returns there.
		Assert.True(Play.Logged("OpenURL https://play.google.com/store/apps/details?id=com.example.platformer"));
		Play.Frames(31);
		Assert.True(Play.Shown("StartWindow"));
		Assert.False(Play.Shown("RateWindow"));

		Play.Send("Menu", "Rate_ClickOnRate");
		Play.Frames(31);
		Play.Send("Menu", "Rate_ClickOnRateClose");
		Play.Frames(31);
		Assert.True(Play.Shown("StartWindow"));
	}

	[Fact]
	public void AnOpenLevelSavesItsNameShowsTheFirstInterstitialAndLoadsItsLoadingScreen()
	{
		Play.Load("1.Menu");
		// The interstitial is requested first so that the level click below has one to show.
		AdsAdmob.RequestInterstitial(false);
		Play.Send("Menu", "Start_ClickShowMode");
		Play.Send("Menu", "Mode_ClickOn", "1");
		Play.Frames(62);
		Play.Send("1_2", "OnClick");
		// 1_2 is locked, so clicking it saves no name. Clicking 1_1 saves the name, shows the
		// interstitial, and sets ShowFullStartGame to 1, and 2.Loading follows 62 frames later.
		Assert.Equal("", PlayerPrefs.GetString("NameLevel"));
		Play.Send("1_1", "OnClick");
		Assert.Equal("1_1", PlayerPrefs.GetString("NameLevel"));
		Assert.True(Play.Logged("Ads: interstitial shown"));
		Assert.Equal(1, PlayerPrefs.GetInt("ShowFullStartGame"));
		Play.Frames(62);
		Assert.Equal("2.Loading", Application.loadedLevelName);
	}
}
