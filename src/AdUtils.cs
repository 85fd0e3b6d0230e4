using UnityEngine;

/// <summary>
/// Bridge to the ad SDK: sessions, the rewarded video that unlocks skins 6, 7 and 9, and the exit dialog.
/// </summary>
public static class AdUtils
{
	public enum RewardedType { unlock_6, unlock_7, unlock_9 }

	public static RewardedType Type;

	public static bool getIsRemoveAd()
	{
		return !Singleton<MainManager>.Instance.adsEnabled;
	}

	public static void startSession()
	{
		AdSdk.StartSession();
	}

	public static void finishSession()
	{
		AdSdk.FinishSession();
	}

	// The reward reaches UIcharBuy.UnlockSkin_6/_7/_9 by Type, a failure UIcharBuy.AdsError.
	public static void loadRewardVideoAd()
	{
		string receiver = Object.FindObjectOfType<UIcharBuy>().gameObject.name;
		AdSdk.ShowRewardedVideo(receiver, "UnlockSkin" + Type.ToString().Replace("unlock", ""), "AdsError");
	}

	// The dialog's answer reaches MainManager.Endgame.
	public static void quitGame()
	{
		AdSdk.ShowExitDialog(Singleton<MainManager>.Instance.gameObject.name, "Endgame");
	}
}
