// Stand-in for the ad service (AdMob), written for this project: no network, each call only logs.
using UnityEngine;

public static class AdsAdmob
{
	public class InterstitialAd
	{
		public bool loaded;

		public bool IsLoaded()
		{
			return loaded;
		}
	}

	public static readonly InterstitialAd Interstitial = new InterstitialAd();

	// Loads an interstitial at once; the flag is not used here.
	public static void RequestInterstitial(bool flag)
	{
		Interstitial.loaded = true;
		Debug.Log("Ads: interstitial requested");
	}

	// Shows a loaded interstitial and uses it up.
	public static void ShowInterstitial()
	{
		if (!Interstitial.loaded)
		{
			Debug.Log("Ads: no interstitial loaded");
			return;
		}
		Interstitial.loaded = false;
		Debug.Log("Ads: interstitial shown");
	}

	public static void ShowBannerAd()
	{
		Debug.Log("Ads: banner shown");
	}

	public static void HideBannerAd()
	{
		Debug.Log("Ads: banner hidden");
	}
}
