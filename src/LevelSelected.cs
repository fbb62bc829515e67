/*
 * Shows a level button's number and lock sprite; a click stores the level name, shows an
 * interstitial ad on the first launch only, then loads the next scene after one second.
 */
using UnityEngine;
using System.Collections;

public class LevelSelected : MonoBehaviour
{
	public int level;
	public string nameLevel;
	public GameObject lockSprite;
	public UILabel lblLevel;
	public bool isLock;
	
	private bool isClick;
   
	void Start () {
        lblLevel.text = "" + level;
        lockSprite.SetActive(!isLock);
	}

    void OnClick()
    {
		// Clicks go through only when isLock is true, which is also the case where Start hides the
		// lock sprite.
		if (!isLock) {
			return;
		}
		
        if (isClick)
        {
            return;
        }
        isClick = true;
        StartCoroutine(LoadingLevel());
    }
    
    IEnumerator LoadingLevel()
    {

        PlayerPrefs.SetString("NameLevel", nameLevel);
        int ShowFullStartGame = PlayerPrefs.GetInt("ShowFullStartGame");
        if (ShowFullStartGame == 0) {
            PlayerPrefs.SetInt("ShowFullStartGame", 1);
            AdsAdmob.ShowInterstitial();
        }
        yield return new WaitForSeconds(1f);
        Application.LoadLevel(Application.loadedLevel + 1);
    }
}
