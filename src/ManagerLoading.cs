/*
 * Drives a timed loading screen. Start applies the saved sound setting, labels the world and level
 * from the stored name, clears the help flags and schedules an ad request. Update then fills the
 * progress bar over totalTimeLoading seconds and loads either the stored level or the next scene.
 */
using UnityEngine;
using System.Collections;

public class ManagerLoading : MonoBehaviour
{
	public bool isLoadLevel;
	public UILabel txt_mode_level;
	public float totalTimeLoading = 3f;
	public UISlider progressBar;
	
	private float curTime;
	
	void Start () {
		
		StartSettingSound ();
		
		if (isLoadLevel) {
			string[] modeLevel = PlayerPrefs.GetString ("NameLevel").Split ('_');
			// A name such as "2_3" splits into world 2, level 3; a name with no underscore leaves
			// the label as it is.
			if (modeLevel.Length > 1) {
				int mode = int.Parse(modeLevel [0]);
				int level = int.Parse(modeLevel [1]);
				txt_mode_level.text = "World: " + mode + "   Level: " + level;
			}
		}
		
		PlayerPrefs.SetInt("HelpNormal", 0);
		PlayerPrefs.SetInt("HelpDoubleJump", 0);
		PlayerPrefs.SetInt("HelpFireBullet", 0);
		StartCoroutine(ReloadAds());
	}
	
	private void StartSettingSound() {
		int Sound = PlayerPrefs.GetInt("SoundSetting");
		// Any value but 1, including a missing key read as 0, disables every AudioSource.
		if(Sound == 1)
		{
			ActionToggleSound(true);
		}
		else
		{
			ActionToggleSound(false);
		}
	}
	
	private void ActionToggleSound(bool f)
	{
		AudioSource[] arrayAudio = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		foreach(AudioSource sound in arrayAudio)
		{
			sound.enabled = f;
		}
	}
	
	void Update () {
		if (curTime > totalTimeLoading) {
			progressBar.value = 1f;
			if (isLoadLevel)
			{
				Application.LoadLevel (PlayerPrefs.GetString ("NameLevel"));
			}
			else
			{
				Application.LoadLevel (Application.loadedLevel + 1);
			}
		}
		else
		{
			curTime += Time.deltaTime;
			progressBar.value = curTime / totalTimeLoading;
		}
	}
    
    IEnumerator ReloadAds()
    {
        Debug.Log("Call Load Ads in Loading");
        yield return new WaitForSeconds(2f);
       	AdsAdmob.RequestInterstitial(false);
    }
}
