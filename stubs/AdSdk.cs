// Stand-in for the ad SDK behind AdUtils and AdsManager (ad service, plain stand-in): it prints what it
// would show; a rewarded video plays to its end and the exit dialog answers quit, each by a message
// to the named object, as the SDK's native messages do.
using UnityEngine;

public static class AdSdk
{
	/// <summary>Whether a rewarded video can be had; the SDK sends its error message when not.</summary>
	public static bool videoAvailable = true;

	public static void StartSession() => Debug.Log("AdSdk: session started");
	public static void FinishSession() => Debug.Log("AdSdk: session finished");
	public static void ShowInterstitial() => Debug.Log("AdSdk: [interstitial ad]");

	public static void ShowRewardedVideo(string receiver, string rewardMethod, string errorMethod)
	{
		Debug.Log(videoAvailable ? "AdSdk: [rewarded video played to its end]" : "AdSdk: no video to play");
		GameObject.Find(receiver).SendMessage(videoAvailable ? rewardMethod : errorMethod, "AdSdk");
	}

	public static void ShowExitDialog(string receiver, string method)
	{
		Debug.Log("AdSdk: [exit dialog] answered: quit");
		GameObject.Find(receiver).SendMessage(method, "quit");
	}
}
