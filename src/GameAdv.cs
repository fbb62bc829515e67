/*
 * Holds a loading screen until an interstitial ad has loaded or timeWaiting seconds have passed,
 * then loads nextLevel on the next touch. Because IsShowAdvFull is static and cleared on that
 * touch, later visits to this screen skip all of this while it stays false.
 */
using GoodAdsWP8;
using UnityEngine;

public class GameAdv : MonoBehaviour
{
    public static bool IsShowAdvFull = true;
    public GUIText txtInfo;
    /// <summary>
    /// Static, so once cleared it stays cleared across scene loads.
    /// </summary>
    private static bool _isLoading = true;
    public float timeWaiting = 4;
    public string nextLevel = string.Empty;

    // Use this for initialization
    void Start()
    {
        if (IsShowAdvFull)
        {
            AdsAdmob.RequestInterstitial(false);
        }
    }

    private void SetText(string message)
    {
        if (null != txtInfo)
        {
            txtInfo.fontSize = (int)(0.03f * Screen.height);
            txtInfo.text = message;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsShowAdvFull) return;

        if (_isLoading)
        {
            // Time.time counts from application start, not from when this scene loaded.
            if (Time.time >= timeWaiting)
            {
                Debug.Log("Timeout...");
                SetText("TOUCH TO CONTINUE");
                _isLoading = false;
            }

            if (AdsAdmob.Interstitial.IsLoaded())
            {
                Debug.Log("Adv Loaded...");
                SetText("TOUCH TO CONTINUE");
                _isLoading = false;
            }
        }
        else
        {
            // Mouse button 0 also reports the primary touch on mobile devices.
            if (Input.GetMouseButton(0))
            {
                IsShowAdvFull = false;
                SetText("Waiting...");
                if (!string.IsNullOrEmpty(nextLevel))
                {
                    Application.LoadLevel(nextLevel);
                }
                else
                {
                    SetText("Fail!");
                }
                // Requests the next interstitial once the current one has been used.
                AdsAdmob.RequestInterstitial(false);
            }

        }

    }
}
