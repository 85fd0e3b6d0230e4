/*
 * Shows an interstitial ad through the ad SDK when ShowAd is called.
 */
using UnityEngine;

public class AdsManager : Singleton<AdsManager>
{
	public void ShowAd()
	{
		AdSdk.ShowInterstitial();
	}
}
