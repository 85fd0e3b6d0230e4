/*
 * Unlock panel for skins that are earned by watching a rewarded ad. setUnlock sets the texts and
 * rewires the button to tag AdUtils.Type with the skin before loading an ad. Each UnlockSkin_N
 * callback unlocks its skin only while that tag is still set, so a reward earned for one skin
 * can't unlock another.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIcharBuy : MonoBehaviour
{
	public bool unlocked;
	public Text infoText;
	public Text titleText;
	public Button buyBtn;
	public Text costText;
	public Purchaser iap;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setUnlock(Skin skin, string cost)
	{
		buyBtn.gameObject.SetActive(false);
		// The buy button shows only when ad removal has not been bought.
		if (!AdUtils.getIsRemoveAd())
		{
			buyBtn.gameObject.SetActive(true);
		}
		// Only ids 6, 7 and 9 get their own texts and handlers. For any other id, the previous
		// texts and listeners stay in place.
		if (skin.id == 6)
		{
			titleText.text = "火焰骑士";
			infoText.text = skin.description;
			// Clearing listeners first keeps repeated setUnlock calls from stacking handlers on
			// the button.
			buyBtn.onClick.RemoveAllListeners();
			buyBtn.onClick.AddListener(delegate
			{
				if (!AdUtils.getIsRemoveAd())
				{
					AdUtils.Type = AdUtils.RewardedType.unlock_6;
					AdUtils.loadRewardVideoAd();
				}
			});
		}
		if (skin.id == 9)
		{
			buyBtn.onClick.RemoveAllListeners();
			buyBtn.onClick.AddListener(delegate
			{
				if (!AdUtils.getIsRemoveAd())
				{
					AdUtils.Type = AdUtils.RewardedType.unlock_9;
					AdUtils.loadRewardVideoAd();
				}
			});
			infoText.text = "冷淡的";
			titleText.text = "冰霜骑士";
		}
		
		if (skin.id == 7)
		{
			buyBtn.onClick.RemoveAllListeners();
			buyBtn.onClick.AddListener(delegate
			{
				if (!AdUtils.getIsRemoveAd())
				{
					AdUtils.Type = AdUtils.RewardedType.unlock_7;
					AdUtils.loadRewardVideoAd();
				}
			});
			infoText.text = "没人担心。";
			titleText.text = "死亡领主";
		}
		costText.text =  "观看广告";
	}

	private void AdsError(string error)
	{
		
		// Failure to get an ad is reported through the shared info popup.
		Singleton<MainManager>.Instance.ui.displayInfo("当前暂无视频播放.");
	}
	

	private void UnlockSkin_6(string succ)
	{
		if (AdUtils.Type == AdUtils.RewardedType.unlock_6)
		{
				Singleton<MainManager>.Instance.unlockSkin(6);
		}
	}
	
	private void UnlockSkin_9(string succ)
	{
		if (AdUtils.Type == AdUtils.RewardedType.unlock_9)
		{
				Singleton<MainManager>.Instance.unlockSkin(9);
			
		}
	}
	
	private void UnlockSkin_7(string succ)
	{
		if ( AdUtils.Type == AdUtils.RewardedType.unlock_7 )
		{
				Singleton<MainManager>.Instance.unlockSkin(7);
		}
	}

	public void Endgame(string succ)
	{
		Debug.Log(succ);
	}
}
