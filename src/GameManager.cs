/*
 * Runs one level as a singleton. It spawns the player, tracks lives, keys, coins and bullets,
 * mirrors them on the HUD, and opens the help, pause, level-complete and game-over windows by
 * toggling GameObjects and Time.timeScale. World and level numbers come from a scene name of the
 * form mode_level. The map is built from prefab parts placed along autoMaps.offset, and
 * CreatePartOfMaps adds a part and removes those two steps away. On death the player loses its
 * controllers, is launched upward by a Rigidbody and, after two seconds, either game over appears
 * or a help message whose closing restarts the level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class MarioProperties
{
    /// <summary>
    /// Lives at level start; SpawnPlayer creates the player only while this is above 0.
    /// </summary>
    public int lives = 4;
    public int key;
    public int coin;
    public int bullet;
    public Transform playerSpawn; //Player Spawn point
    public GameObject playerPrefab;     //The Player prefab
}

[Serializable]
public class HUDGame
{
    public GameObject hudWindow;
    public UILabel lblLives;
    public UILabel lblKey;
    public UILabel lblCoins;
    public UILabel lblBullet;
    public GameObject btnAttack;
}

[Serializable]
public class HelpWindow
{
    public GameObject helpWindow;
    public UILabel lblContent;
    public GameObject helpDoubleJump;
}

[Serializable]
public class ComledtedLevelWindow
{
    /// <summary>
    /// Coin thresholds for one, two and three stars on the completion window.
    /// </summary>
    public int numStar1 = 100;
    public int numStar2 = 200;
    public int numStar3 = 300;

    /// <summary>
    /// Keys needed before CheckCompletedLevel passes.
    /// </summary>
    public int passKey = 1;

    public GameObject comLevelWD;
    public UILabel lblNumLevel;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
}

[Serializable]
public class GameOverWindow
{
    public GameObject gamoverWD;
}

[Serializable]
public class AutoMaps
{
    /// <summary>
    /// listObjects is indexed with listParts.Length in ResetMaps, so it must be at least as long as
    /// listParts.
    /// </summary>
    public GameObject[] listParts;
    public int curIndex = 0;
    /// <summary>
    /// Part i is placed at offset × i; for example, part 3 sits at (150, 0, 0).
    /// </summary>
    public Vector3 offset = new Vector3(50, 0, 0);

    public GameObject[] listObjects;

    public SpriteRenderer bg_mode_sprite;
    /// <summary>
    /// list_BGMode_2up is read with the same index as list_BGMode, so it needs at least as many
    /// entries.
    /// </summary>
    public Sprite[] list_BGMode;

    public SpriteRenderer bg_mode_2up_sprite;
    public Sprite[] list_BGMode_2up;
}

public class GameManager : MonoBehaviour
{
    #region Variable
    //Singleton
    public static GameManager instance;
    public HUDGame hudGame;
    public GameObject inputWD;
    public HelpWindow helpWD;
    public GameObject pauseWD;
    public GameObject finishModeWD;
    public GameObject lblEffectScore;

    public ComledtedLevelWindow comLevelWD;
    public GameOverWindow gameoverWD;

    public MarioProperties marioProperties;

    public bool isPause;

    /// <summary>
    /// TRUE when DEATH
    /// </summary>
    public bool isDeath;

    public AutoMaps autoMaps;

    //Level
    [HideInInspector]
    public GameObject mario;

    int numLevel;
    [HideInInspector]
    public int numMode;

    /// <summary>
    /// True from a restart or death until one second after RestartGame. Enemies skip their Update
    /// while it is set.
    /// </summary>
    [HideInInspector]
    public bool isRestarting;
    #endregion

    /// <summary>
    /// Blocks another interstitial during the eight-second reload cycle in ReloadAds.
    /// </summary>
    bool isLoadingAds; //Trang thai load ads


    private void Start()
    {
        //Create Singleton here
        instance = this;

        //Restart game
        RestartGame();

        //if have key to pass level, show it up!
        if (instance.comLevelWD.passKey > 0)
        {
            // numMode and numLevel are read here only after RestartGame has parsed them from the
            // scene name.
            string strHelp = "World: " + numMode + " - Level: " + numLevel + "\n" +
                "You find " + instance.comLevelWD.passKey + " key to pass level";

            ShowHelp(strHelp);
        }
    }


    #region Custom method
    void RestartGame()
    {
        HidenBanner();

        // Set before the old player is destroyed, so enemy updates pause during the swap.
        isRestarting = true;

        //Kill Happy Mario
        if (mario)
        {
            Destroy(mario);
        }

        //Respawn Mario
        SpawnPlayer();

        // HideAllWindow below also disables inputWD, which is enabled again a few steps later.
        HUD_ShowAll();

        //Tat cac thanh phan UI CHUNG
        HideAllWindow();

        //An nut help
        if (PlayerPrefs.GetInt("HelpDoubleJump") == 1)
        {
            if (helpWD.helpDoubleJump)
                helpWD.helpDoubleJump.SetActive(false);
        }

        // A scene named 2_5 gives mode 2 and level 5. A name without an underscore leaves both
        // numbers unchanged, and non-numeric parts make int.Parse throw.
        string[] arName = Application.loadedLevelName.Split('_');
        if (arName.Length > 1)
        {
            numLevel = int.Parse(arName[1]);
            numMode = int.Parse(arName[0]);
        }
        else
        {
            Debug.LogWarning("Name level wrong logic!");
        }

        //Hien thi lai hien thi
        hudGame.hudWindow.SetActive(true);
        inputWD.SetActive(true);

        isDeath = false;
        isPause = false;

        ResetMaps();
        SetBGSprite();

        // WaitForSeconds runs on scaled time, so while ShowHelp holds timeScale at 0 the flag
        // stays set until play resumes.
        StartCoroutine(DelayRestartFlag());
    }

    IEnumerator DelayRestartFlag()
    {
        yield return new WaitForSeconds(1);
        isRestarting = false;
    }

    void StartSettingSound()
    {
        // Only the value 1 turns sound on. A missing key reads 0 and disables every active
        // AudioSource.
        int soundSetting = PlayerPrefs.GetInt("SoundSetting");
        if (soundSetting == 1)
        {
            ActionToggleSound(true);
        }
        else
        {
            ActionToggleSound(false);
        }

    }

    void ActionToggleSound(bool f)
    {
        AudioSource[] listAudio = FindObjectsOfType<AudioSource>();
        foreach (AudioSource a in listAudio)
        {
            a.enabled = f;
        }
    }

    /// <summary>
    /// Destroys every built part and clears its slot, then builds part 0 through
    /// CreatePartOfMaps(0, 0).
    /// </summary>
    void ResetMaps()
    {
        //Destroy OLD Map and reset index to (0) first part
        for (int i = 0; i < autoMaps.listParts.Length; i++)
        {
            if (autoMaps.listObjects[i])
            {
                Destroy(autoMaps.listObjects[i]);
            }

            autoMaps.listObjects[i] = null;
        }

        //Khoi tao (0) part maps
        CreatePartOfMaps(0, 0);
    }

    void SetBGSprite()
    {
        // World 1 uses sprite index 0. Any world outside the array falls back to index 0.
        int nbg = numMode - 1;
        if (nbg >= autoMaps.list_BGMode.Length || nbg < 0)
        {
            nbg = 0;
        }


        autoMaps.bg_mode_sprite.sprite = autoMaps.list_BGMode[nbg];
        autoMaps.bg_mode_2up_sprite.sprite = autoMaps.list_BGMode_2up[nbg];
    }

    //Create NEXT Maps - USEING: is name Trigger is type INT
    public void CreatePartOfMaps(int nameTrigger, int idx = 1)
    {
        // Trace: a trigger of part 2 calling with idx 1 builds part 3 and destroys parts 1 and 5
        // if present. An index out of range only resets curIndex to 0.
        int nextIdx = nameTrigger + idx;
        if (isOutOffRange(nextIdx))
        {
            autoMaps.curIndex = 0;
            return;
        }

        // don`t create again
        if (autoMaps.listObjects[nextIdx] != null)
        {
            print("Error: Trung doi tuong:cur=" + autoMaps.curIndex + ",next=" + nextIdx);
            return;
        }

        autoMaps.curIndex = nextIdx;

        GameObject part = Instantiate(autoMaps.listParts[autoMaps.curIndex]) as GameObject;
        part.transform.position = autoMaps.offset * autoMaps.curIndex;
        autoMaps.listObjects[autoMaps.curIndex] = part;

        // Sends the part index as a string to every component in the new part. BroadcastMessage
        // logs an error if nothing in the part handles SetNameGenPart.
        part.transform.BroadcastMessage("SetNameGenPart", "" + autoMaps.curIndex);

        //Destroy obj AFTER NEXT or BEFORE
        int beforeIdx = autoMaps.curIndex - 2;
        int afterIdx = autoMaps.curIndex + 2;

        if (!isOutOffRange(beforeIdx))
        {
            if (autoMaps.listObjects[beforeIdx])
            {
                Destroy(autoMaps.listObjects[beforeIdx]);
            }
        }

        if (!isOutOffRange(afterIdx))
        {
            if (autoMaps.listObjects[afterIdx])
            {
                Destroy(autoMaps.listObjects[afterIdx]);
            }
        }

        // After building forward, PrevPartTrigger colliders are re-enabled; with idx 0, as from
        // ResetMaps, NextPartTrigger colliders are re-enabled instead.
        if (idx > 0)
        {
            SetActiveTrigger("PrevPartTrigger");
        }
        else
        {
            SetActiveTrigger("NextPartTrigger");
        }
    }

    /// <summary>
    /// Valid indexes run from 0 to listParts.Length − 1.
    /// </summary>
    bool isOutOffRange(int idx)
    {
        if (idx >= autoMaps.listParts.Length)
        {
            return true;
        }
        else if (idx < 0)
        {
            return true;
        }

        return false;
    }

    void SetActiveTrigger(string nameTag)
    {
        GameObject[] listTriggers = GameObject.FindGameObjectsWithTag(nameTag);
        foreach (GameObject t in listTriggers)
        {
            // Every object carrying the tag must have a collider, or this line throws.
            t.collider.enabled = true;
        }
    }
    #endregion

    #region Mobile Input
    /// <summary>
    /// Press Left
    /// </summary>
    public void PressLeft()
    {
        // Movement, jump and attack input is ignored while dead. UnPressing has no such check, so
        // a release always reaches the controller.
        if (isDeath) return;
        MarioController.instance.InputMobile_Left();
    }

    /// <summary>
    /// Press Right
    /// </summary>
    public void PressRight()
    {
        if (isDeath) return;
        MarioController.instance.InputMobile_Right();


    }

    /// <summary>
    /// Press Jump
    /// </summary>
    public void PressingJump()
    {
        if (isDeath) return;
        MarioController.instance.InputMobile_PressingJump();
    }

    public void PressAttack()
    {
        if (isDeath) return;
        MarioController.instance.InputMobile_Attack();
    }

    /// <summary>
    /// Release BUTTON
    /// </summary>
    public void UnPressing()
    {
        MarioController.instance.InputMobile_UnPressing();
    }

    #endregion

    #region HUD
    void HideAllWindow()
    {
        helpWD.helpWindow.SetActive(false);
        pauseWD.SetActive(false);
        comLevelWD.comLevelWD.SetActive(false);
        gameoverWD.gamoverWD.SetActive(false);
        finishModeWD.SetActive(false);
        inputWD.SetActive(false);
    }

    public void ShowHelp(string st)
    {
        // Restarts the three tweens from their start so the window animates in again on each call.
        helpWD.helpWindow.SetActive(true);

        TweenAlpha tweenAlpha = helpWD.helpWindow.GetComponent<TweenAlpha>();
        TweenPosition tweenPosition = helpWD.helpWindow.GetComponent<TweenPosition>();
        TweenRotation tweenRotation = helpWD.helpWindow.GetComponent<TweenRotation>();

        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();

        tweenRotation.ResetToBeginning();
        tweenRotation.PlayForward();

        helpWD.lblContent.text = st;

        // Pauses gameplay by zeroing timeScale. HUD_ClickClose restores it.
        isPause = true;
        Time.timeScale = 0f;

        inputWD.SetActive(false);

        ShowAds();
    }

    /// <summary>
    /// Call when Mario eated and attaked enemies and other Triggers...
    /// </summary>
    /// <param name="coin"></param>
    public void ChangeCoin(int coin)
    {
        // Clamped at 0, while the effect label shows the raw amount. For example, 10 coins with
        // ChangeCoin(-30) leaves 0 and shows " + -30".
        marioProperties.coin += coin;

        if (marioProperties.coin < 0)
        {
            marioProperties.coin = 0;
        }

        ShowEffectScore(coin);
        HUD_ShowAll();
    }

    void ShowEffectScore(int num)
    {
        // Adds a copy of the score label under the HUD and removes it after 2 seconds.
        GameObject lblEft = NGUITools.AddChild(hudGame.hudWindow, lblEffectScore);
        UILabel lbl = lblEft.GetComponent<UILabel>();
        lbl.text = " + " + num;

        Destroy(lblEft, 2f);
    }

    public void ChangeLive(int live)
    {
        marioProperties.lives += live;

        if (marioProperties.lives < 0)
        {
            marioProperties.lives = 0;
        }
        HUD_ShowAll();
    }

    public void ChangeKey(int key)
    {
        marioProperties.key += key;
        if (marioProperties.key < 0) marioProperties.key = 0;

        HUD_ShowAll();
    }

    public void ChangeBullet(int bullet)
    {
        marioProperties.bullet += bullet;
        if (marioProperties.bullet < 0) marioProperties.bullet = 0;

        HUD_ShowAll();
    }

    IEnumerator ShowHelpShoot()
    {
        yield return new WaitForSeconds(1);
        ShowHelp("Press fire button to shoot bullet!");
    }
    #endregion

    #region HUD Control
    public void HUD_ShowAll()
    {
        // Every HUD refresh also hides the banner.
        HidenBanner();

        hudGame.lblCoins.text = "" + marioProperties.coin;
        hudGame.lblKey.text = "" + marioProperties.key;
        hudGame.lblLives.text = "" + marioProperties.lives;
        hudGame.lblBullet.text = "" + marioProperties.bullet;


        // The attack button appears only while bullets remain.
        if (marioProperties.bullet <= 0)
        {
            hudGame.btnAttack.SetActive(false);
        }
        else
        {
            hudGame.btnAttack.SetActive(true);
        }
    }

    /// <summary>
    /// When HELP windown CLOSE Event
    /// </summary>
    public void HUD_ClickClose()
    {
        HideAllWindow();

        isPause = false;
        Time.timeScale = 1;

        if (isDeath)
        {
            // A closed death message restarts in place with the reduced life count.
            RestartGame();
        }

        inputWD.SetActive(true);

        HidenBanner();
    }
    #endregion

    #region PAUSE WINDOW

    /// <summary>
    /// Click button PAUSE event
    /// </summary>
    public void ShowPauseWindow()
    {
        // Shows the banner, then hides all windows, which disables input until Continue is chosen.
        ShowAds();

        //show pause window
        HideAllWindow();

        isPause = true;
        Time.timeScale = 0f;

        pauseWD.SetActive(true);
    }


    /// <summary>
    /// When MENU LEVEL select
    /// </summary>
    public void PauseWD_ClickMenu()
    {
        isPause = false;
        Time.timeScale = 1;
        Application.LoadLevel("1.Menu");
    }

    /// <summary>
    /// When REPLAY select
    /// </summary>
    public void PauseWD_ClickReplay()
    {
        // Time.timeScale persists across scene loads, so it is reset here. The load happens at the
        // end of the frame, so these lines still run.
        Application.LoadLevel(Application.loadedLevel);

        isPause = false;
        Time.timeScale = 1;

        print("Call Replay!");
    }

    /// <summary>
    /// When CONTINUE select
    /// </summary>
    public void PauseWD_ClickContinue()
    {
        isPause = false;
        Time.timeScale = 1;
        HideAllWindow();
        inputWD.SetActive(true);
    }
    #endregion

    #region COMPLETED LEVEL
    /// <summary>
    /// TRUE=PASS, FALSE=FALSE
    /// </summary>
    /// <returns></returns>
    public bool CheckCompletedLevel()
    {
        // Passes once keys reach passKey; a passKey of 0 always passes.
        if (marioProperties.key < comLevelWD.passKey)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Show Completed level windown
    /// </summary>
    public void ShowComLevel()
    {
        // Trace: with TotalLevels 5, finishing level 5 raises UlocMode to numMode + 1 and shows
        // the finish window. Finishing level 3 raises Mode{numMode}_Unlock to 4, unless the stored
        // value is already higher. Missing preferences read 0.
        ShowAds();
        ShowAdsFullScreen();

        isPause = false;
        Time.timeScale = 1;

        comLevelWD.lblNumLevel.text = "Level " + numLevel;
        SetStars();

        int lvStored = PlayerPrefs.GetInt("Mode" + numMode + "_Unlock"); //get level max
        int lvTotal = PlayerPrefs.GetInt("TotalLevels"); //get level number from map has abled

        if (numLevel == lvTotal) //COMPLETED MODE
        {
            //Mode stored
            int unlocMode = PlayerPrefs.GetInt("UlocMode");
            if (unlocMode <= numMode)
                PlayerPrefs.SetInt("UlocMode", numMode + 1);

            finishModeWD.SetActive(true);
        }
        else //COMPLETED LEVEL ONLY
        {
            if (lvStored <= numLevel)
                PlayerPrefs.SetInt("Mode" + numMode + "_Unlock", numLevel + 1);

            comLevelWD.comLevelWD.SetActive(true);
        }
    }

    void SetStars()
    {
        // With thresholds 100, 200 and 300, 250 coins gives 2 stars and 50 coins gives none.
        int num = 0;

        if (marioProperties.coin >= comLevelWD.numStar3)
        {
            num = 3;
        }
        else if (marioProperties.coin >= comLevelWD.numStar2)
        {
            num = 2;
        }
        else if (marioProperties.coin >= comLevelWD.numStar1)
        {
            num = 1;
        }

        //Tat het sao
        comLevelWD.star1.SetActive(false);
        comLevelWD.star2.SetActive(false);
        comLevelWD.star3.SetActive(false);

        switch (num)
        {
            case 1:
                comLevelWD.star1.SetActive(true);
                break;

            case 2:

                comLevelWD.star1.SetActive(true);
                comLevelWD.star2.SetActive(true);
                break;

            case 3:

                comLevelWD.star1.SetActive(true);
                comLevelWD.star2.SetActive(true);
                comLevelWD.star3.SetActive(true);

                break;
        }
    }

    /// <summary>
    /// When Rate game event
    /// </summary>
    public void ComLevel_ClickRate()
    {
        // Opens the store listing named by the PackageName preference.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + PlayerPrefs.GetString("PackageName"));
    }

    /// <summary>
    /// When NEXT game event
    /// </summary>
    public void ComLevel_ClickNext()
    {
        // From scene 2_5 this loads 2_6.
        Application.LoadLevel(numMode + "_" + (numLevel + 1));
    }
    #endregion

    #region GAME OVER
    public void ShowGameOverWindow()
    {
        gameoverWD.gamoverWD.SetActive(true);
        ShowAdsFullScreen();
    }

    public void GOver_ClickRestart()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
    #endregion

    #region Death - Oh! My Boy!
    /// <summary>
    /// Call when Mario death. (touch ,..    )
    /// </summary>
    public void CallActionDeath()
    {
        // Repeated calls while already dead are ignored.
        if (isDeath)
        {
            return;
        }

        StartCoroutine(WaitActionDeath());
    }

    IEnumerator WaitActionDeath()
    {
        hudGame.hudWindow.SetActive(false);

        isPause = true;
        isDeath = true;
        isRestarting = true;

        marioProperties.lives--;
        // Removing both controllers hands the player to physics: the added Rigidbody and an upward
        // force of 300.
        Destroy(mario.GetComponent<MarioController>());
        Destroy(mario.GetComponent<CharacterController>());

        mario.AddComponent<Rigidbody>();
        mario.rigidbody.AddForce(new Vector3(0, 300, 0));

        yield return new WaitForSeconds(2f);

        // Trace: with 1 life the decrement leaves 0 and game over shows. Otherwise Random.Range(1,
        // 10) returns 1 to 9, so the values 7, 8 and 9 show an interstitial in 3 of 9 cases.
        if (marioProperties.lives <= 0)
        {
            ShowGameOverWindow();
        }
        else
        {
            ShowHelp("You lose one XP!");

            Time.timeScale = 0f;

            //30% - Show ads, because this player is fail at this level?
            int ran = UnityEngine.Random.Range(1, 10);
            if (ran > 6)
                ShowAdsFullScreen();
        }


    }

    void SpawnPlayer()
    {
        //Check Lives
        if (marioProperties.lives > 0)
        {
            mario = Instantiate(marioProperties.playerPrefab,
                marioProperties.playerSpawn.position,
                Quaternion.identity) as GameObject;

            mario.name = "Mario";
            // SendMessage requires a ResetPlayer receiver on the main camera, or Unity logs an
            // error.
            Camera.main.gameObject.SendMessage("ResetPlayer");
        }
        StartSettingSound();
    }
    #endregion

    #region ADS
    void ShowAds()
    {
        // Any exception from the ad call is swallowed so gameplay continues.
        try
        {
            AdsAdmob.ShowBannerAd();
        }
        catch
        {
        }
    }

    void HidenBanner()
    {
        try
        {
            AdsAdmob.HideBannerAd();
        }
        catch
        {
        }
    }

    void ShowAdsFullScreen()
    {
        // Skips the interstitial while ReloadAds is still cycling.
        if (isLoadingAds) return;

        try
        {
            AdsAdmob.ShowInterstitial();
            StartCoroutine(ReloadAds());
        }
        catch
        {
        }
    }

    /// <summary>
    /// Waits 4 seconds, requests a new interstitial, then waits 4 more before allowing another. It
    /// counts scaled time, so it stalls while timeScale is 0.
    /// </summary>
    IEnumerator ReloadAds()
    {
        isLoadingAds = true; //Loai bo viec load adv nhieu lan
        yield return new WaitForSeconds(4);
        AdsAdmob.RequestInterstitial(false);
        yield return new WaitForSeconds(4);
        isLoadingAds = false; //LOAD XONG ADV
    }
    #endregion
}
