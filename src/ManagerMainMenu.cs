using UnityEngine;
using System.Collections;

public class ManagerMainMenu : MonoBehaviour {
	
	public GameObject startWindow;
	public UISprite btnSoundSprite;
	public GameObject rateWindow;
	
	public ModeDetails modeDetails;
	
	public LevelDetails levelDetails;
	
	public string PackageName = string.Empty;
	
	// Use this for initialization
	void Start () {
		// Saved so other scenes can read the store package name.
		PlayerPrefs.SetString ("PackageName", PackageName);
		
		// Create Save if not exist
		if (!PlayerPrefs.HasKey("UlocMode")) {
			// Unlock Mode 1
			PlayerPrefs.SetInt("UlocMode", 1);
		}
		
		// Check unlock level and mode
		for (int i = 1; i <= modeDetails.listModeLock.Length; i++)
		{
			// Keys run from Mode1_Unlock to ModeN_Unlock, where N is the number of lock objects;
			// each starts at level 1.
			if (!PlayerPrefs.HasKey("Mode" + i + "_Unlock"))
			{
				// Unlock Level 1
				PlayerPrefs.SetInt("Mode" + i + "_Unlock", 1);
			}
		}
		
		// Turn On off sound.
		SettingSoundButton();
		
		// Hide All other window.
		HideAll();
		
		// Enable Start Window
		startWindow.SetActive(true);
		
		// Unlock Mode
		UnlockMode();
		
		StartCoroutine(ShowBanner());
	}
    
    IEnumerator ShowBanner()
    {
        yield return new WaitForSeconds(3.5f);
        AdsAdmob.ShowBannerAd();
    }
	
	void HideAll()
	{
		modeDetails.modeWindow.SetActive(false);
		levelDetails.levelWindow.SetActive(false);
		startWindow.SetActive(false);
		rateWindow.SetActive(false);
	}
	
	public void Start_ClickToggleSound()
	{
		int Sound = PlayerPrefs.GetInt("SoundSetting");
		
		// On-->off
		if(Sound == 1)
		{
			Sound = 0;
		}
		else
		{
			Sound = 1;
		}
		// A missing key reads as 0, so the first toggle turns sound on.
		PlayerPrefs.SetInt("SoundSetting", Sound);
		
		SettingSoundButton();
	}
	
	void SettingSoundButton()
	{
		int Sound = PlayerPrefs.GetInt("SoundSetting");
		
		if(Sound == 1)
		{
			btnSoundSprite.spriteName = "Sound on";
			ActionToggleSound(true);
		}
		else
		{
			btnSoundSprite.spriteName = "Sound off";
			ActionToggleSound(false);
		}
	}
	
	void ActionToggleSound(bool f)
	{
		AudioSource[] arrayAudio = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		foreach(AudioSource sound in arrayAudio)
		{
			sound.enabled = f;
		}
	}
	
	public void Start_ClickShowMode()
	{
		HideAll();
		modeDetails.modeWindow.SetActive(true);
	}
	
	IEnumerator ModeAction(int idxMode)
	{
		yield return new WaitForSeconds(1f);
		
		// Hide Mode && Show Level.
		modeDetails.modeWindow.SetActive(false);
		levelDetails.levelWindow.SetActive(true);
		
		// Init value
		int unlockLevel = 1;
		int numLevel = 0;
		
		// Get selected mode
		numLevel = modeDetails.numLevelMode[idxMode - 1];
		unlockLevel = PlayerPrefs.GetInt("Mode" + idxMode + "_Unlock");
		
		// Save this mode's total level.
		PlayerPrefs.SetInt("TotalLevels", numLevel);
		
		// Destroy old level.
		LevelSelected[] listLevel = levelDetails.level_Grid.GetComponentsInChildren<LevelSelected>();
		foreach (LevelSelected oldLevel in listLevel)
		{
			// DestroyImmediate, because Destroy is deferred and Reposition would still lay out the
			// old children.
			DestroyImmediate(oldLevel.gameObject);
		}
		
		// Create new gird by current selected mode.
		for (int i = 0; i < numLevel; i++)
		{
			int idxLevel = i+1;
			
			// Add new child to grid.
			GameObject level = NGUITools.AddChild(levelDetails.level_Grid, levelDetails.level_Prefab);
			// The "world_level" name is what the loading screen splits and loads as a scene name.
			level.name = "" + idxMode + "_" + idxLevel;
			LevelSelected ls = level.GetComponent<LevelSelected>();
			ls.level = idxLevel;
			ls.nameLevel = level.name;
			
			// Check was unlock.
			if (idxLevel > unlockLevel)
			{
				// Levels up to the saved unlock level get isLock true: with 3, levels 1 to 3 do.
				ls.isLock = false;
			}
			else
			{
				ls.isLock = true;
			}
		}
		
		// Reposition grid.
		levelDetails.level_Grid.GetComponent<UIGrid>().Reposition();
	}
	
	public void Level_ClickonClose()
	{
		StartCoroutine(LevelActionClosing());
	}
	
	IEnumerator LevelActionClosing()
	{
		// Wait for action clicking.
		yield return new WaitForSeconds(0.5f);
		
		// Show Mode && Hide Level && Hide current mode.
		HideAll();
		modeDetails.modeWindow.SetActive(true);
	}
	
	public void Mode_ClickonClose()
	{
		StartCoroutine(ModeActionClosing());
	}
	
	IEnumerator ModeActionClosing()
	{
		// Wait for action clicking.
		yield return new WaitForSeconds(0.5f);
		
		// Hide Mode && Show Start.
		HideAll();
		startWindow.SetActive(true);
	}
	
	public void Mode_ClickOn(GameObject mode)
	{
		int UlocMode = PlayerPrefs.GetInt("UlocMode");
		// The clicked world object's name must be its number; otherwise int.Parse throws.
		int idxMode = int.Parse(mode.name);
		
		if (idxMode <= UlocMode)
		{
			StartCoroutine(ModeAction(idxMode));
		}
	}
	
	void UnlockMode()
	{
		int UlocMode = PlayerPrefs.GetInt("UlocMode");
		for (int i = 0; i < modeDetails.listModeLock.Length; i++)
		{
			// With UlocMode 2, the locks at index 0 and 1 are hidden and the rest are shown.
			if (i < UlocMode)
			{
				modeDetails.listModeLock[i].SetActive(false);
			}
			else
			{
				modeDetails.listModeLock[i].SetActive(true);
			}
		}
	}
	
	public void Rate_ClickOnRate()
	{
		StartCoroutine(Rate_WaitClickRate());
	}
	
	IEnumerator Rate_WaitClickRate()
	{
		yield return new WaitForSeconds(0.5f);
		
		// Show Rate Window && Hide others.
		HideAll();
		rateWindow.SetActive(true);
	}
	
	public void Rate_ClickOnRateYes()
	{
		// Open rate link
		Application.OpenURL ("https://play.google.com/store/apps/details?id=" + PackageName);
		
		StartCoroutine(Rate_WaitClickRateClose());
	}
	
	public void Rate_ClickOnRateClose()
	{
		StartCoroutine(Rate_WaitClickRateClose());
	}
	
	IEnumerator Rate_WaitClickRateClose()
	{
		yield return new WaitForSeconds(0.5f);
		
		// Hide Window && show start Window.
		HideAll();
		startWindow.SetActive(true);
	}
}
