/*
 * Exercises each route to a skin unlock: stat milestones passed to addStats, a world high score,
 * rewarded videos, store payments and achievements already complete in playgames.json. Each test
 * builds its own scene through Kit. Milestone unlocks also show a notice, are written to the save
 * file and are reported as achievements in the data folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class UnlockTests
{
	[Fact]
	public void MilestonesUnlockTheirSkinsPastEachThreshold()
	{
		string data = Kit.NewData();
		GameScene s = Kit.Game(data);
		// Every count sits just below its threshold, so nothing unlocks yet, and progress for skin
		// 3 reads 99 and for skin 0 reads 1.
		s.main.addStats(99, 1, 4999, 14999, 0, 1, 99999);
		Assert.Equal(new[] { 0 }, s.main.unlockedSkins);
		Assert.Equal(99, s.main.getSkinProgress(3));
		Assert.Equal(1, s.main.getSkinProgress(0));

		// One more on the first counter reaches 100, which unlocks skin 3, shows the notice and
		// saves it at once.
		s.main.addStats(1, 0, 0, 0, 0, 0, 0);
		Assert.Equal(new[] { 0, 3 }, s.main.unlockedSkins);
		Assert.Equal("你解锁了一个新皮肤：暗影领主!", s.ui.unlockInfo.text.text);
		Assert.True(Kit.Active("UnlockInfo"));
		Assert.Contains("\"skins\":[0,3]", Kit.Save(data));
		s.spawn.hasPlayed = true;
		Kit.Click("Start", "World0");
		// Two frames let the skin select lay out before its title is read.
		Host.Frames(2);
		Assert.Equal("原装款式", s.ui.skinSelect.charActionUSE.titleText.text);

		s.main.addStats(0, 0, 1, 1, 0, 0, 1);
		// The order shows skins appended as their checks pass: 4, 5, then 2.
		Assert.Equal(new[] { 0, 3, 4, 5, 2 }, s.main.unlockedSkins);
		s.main.setHighscoreResult(1, 1501, "jido7901212eupy8dwjnioXOJIODAWUHBIdawjopwdaok2");
		// The high score alone does not unlock skin 8; this zero addStats call is what checks it.
		s.main.addStats(0, 0, 0, 0, 0, 0, 0);
		Assert.Contains(8, s.main.unlockedSkins);
		// Unlocking a skin already owned must not save again.
		Assert.DoesNotContain("SAVED GAME STATE", Kit.Log(() => s.main.unlockSkin(8)));

		string reported = File.ReadAllText(Path.Combine(data, "playgames.json"));
		Assert.Contains("ACHIEVEMENT_ID_SKIN_8", reported);
		Assert.Contains("ACHIEVEMENT_ID_WORLD_1_SCORE", reported);
		Assert.DoesNotContain("ACHIEVEMENT_ID_WORLD_0_SCORE", reported);
	}

	[Fact]
	public void RewardedVideoUnlocksItsSkinAndAFailureShowsTheNotice()
	{
		GameScene s = Kit.Game();
		s.spawn.hasPlayed = true;
		Kit.Click("Start", "World0");
		s.ui.skinSelect.scrollChars.scrollTo(6);
		// Sixty frames let the scroll settle on the skin before the watch-ad button is pressed.
		Host.Frames(60);
		Kit.Click("WatchAd");
		Assert.Contains(6, s.main.unlockedSkins);
		Assert.True(Kit.Active("UnlockInfo"));

		// The reward name does not match the current rewarded type, so skin 9 stays locked.
		AdUtils.Type = AdUtils.RewardedType.unlock_7;
		GameObject.Find("BuyPanel").SendMessage("UnlockSkin_9", "AdSdk");
		Assert.DoesNotContain(9, s.main.unlockedSkins);

		s.ui.skinSelect.scrollChars.scrollTo(9);
		Host.Frames(60);
		AdSdk.videoAvailable = false;
		try { Kit.Click("WatchAd"); }
		finally { AdSdk.videoAvailable = true; }
		Assert.DoesNotContain(9, s.main.unlockedSkins);
		Assert.Equal("当前暂无视频播放.", s.ui.uiInfo.text.text);
		Assert.True(Kit.Active("Info"));
	}

	[Fact]
	public void PurchasesAnswerUnpaidUnlessTheTestPays()
	{
		GameScene s = Kit.Game();
		// With no payment from the test the purchase fails and the skin stays locked.
		string log = Kit.Log(() => s.purchaser.buySkin("com.examplestudio.dashyknight.fireknight"));
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.examplestudio.dashyknight.fireknight'", log);
		Assert.DoesNotContain(6, s.main.unlockedSkins);

		StandInStore.Current.Pay("com.examplestudio.dashyknight.fireknight");
		StandInStore.Current.Pay("com.examplestudio.dashyknight.deathskin");
		StandInStore.Current.Pay("com.examplestudio.dashyknight.iceknight");
		// Skins are appended in payment order, 6, 7 then 9.
		Assert.Equal(new[] { 0, 6, 7, 9 }, s.main.unlockedSkins);
		StandInStore.Current.Pay(Purchaser.kProductDisableAds);
		Assert.False(s.main.adsEnabled);
		Assert.Equal("Purchase successful, disabling ads. Thank you for your support!", s.ui.uiInfo.text.text);

		s.purchaser.buySkin("com.examplestudio.dashyknight.nosuchskin");
		Assert.Equal("Not purchasing product.", s.ui.uiInfo.text.text);
		Assert.Equal("¥6.00", s.purchaser.getLocalizedPrize("com.examplestudio.dashyknight.iceknight"));
		Assert.Contains("Not supported on this platform", Kit.Log(() => Kit.Click("Restore")));

		// After initializing with null arguments, the remove-ads button reports the uninitialized
		// store instead of buying.
		s.purchaser.OnInitialized(null, null);
		Kit.Click("RemoveAds");
		Assert.Equal("Play Store is not initialized.", s.ui.uiInfo.text.text);
	}

	[Fact]
	public void CompletedAchievementsGiveBackTheirSkins()
	{
		string data = Kit.NewData();
		File.WriteAllText(Path.Combine(data, "playgames.json"),
			"{\"achievements\":{\"ACHIEVEMENT_ID_SKIN_2\":100,\"ACHIEVEMENT_ID_SKIN_9\":100,\"ACHIEVEMENT_ID_SKIN_5\":50},\"scores\":{}}");
		GameScene s = Kit.Game(data);
		Assert.Equal(new[] { 0, 2, 9 }, s.main.unlockedSkins);
		Assert.Contains("\"skins\":[0,2,9]", Kit.Save(data));
		Kit.Click("Skins");
		Assert.Equal("维京人", GameObject.Find("RowTitle2").GetComponent<Text>().text);
		s.ui.skinSelect.gameObject.SetActive(true);
		// An unlocked skin's showcase is fully opaque.
		Assert.Equal(1f, s.ui.skinSelect.scrollChars.characters.First(c => c.index == 2).showcase.color.a);
	}
}
