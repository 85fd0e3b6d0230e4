/*
 * Checks the save file round trip: a first start on an empty data folder writes default skins,
 * world scores and ad setting, and a second scene on the same folder reads back what the first one
 * changed. A second test feeds broken or older JSON and checks what loading keeps or fills in.
 */
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void FirstStartWritesDefaultsAndALaterStartLoadsThem()
	{
		string data = Kit.NewData();
		GameScene s = Kit.Game(data);
		string first = Kit.Save(data);
		Assert.Contains("\"skins\":[0]", first);
		Assert.Contains("\"worldHS\":[0,0,0]", first);
		Assert.Contains("\"adsEnabled\":true", first);

		Kit.Play(s);
		s.main.totalDashes = 7;
		s.main.equippedSkin = 3;
		s.main.unlockedWorlds.Add(1);
		s.main.unlockSkin(3);
		// The equipped skin also decides which animator clone the knight gets on load.
		GameScene again = Kit.Game(data);
		Assert.True(again.spawn.hasPlayed);
		Assert.Equal(new[] { 0, 1 }, again.main.unlockedWorlds);
		Assert.Equal(7, again.main.totalDashes);
		Assert.Equal(3, again.main.equippedSkin);
		Assert.Equal("KnightSkin3(Clone)", again.knight.spriteAnimator.name);
		Assert.Equal(new[] { 0, 3 }, again.main.unlockedSkins);
	}

	[Fact]
	public void LoadRepairsBrokenAndOldFiles()
	{
		string data = Kit.NewData();
		Kit.Game(data, "not json{");
		Assert.Contains("\"worldHS\":[0,0,0]", Kit.Save(data));

		// Older layout: the asserts expect the single score to become world 0's best and world 1
		// to read 0, not 900, while the extra flag adds skin 1 and skin 0 is appended.
		GameScene s = Kit.Game(null, "{\"score\":120,\"worldHS\":[5,900],\"skins\":[3],\"imgurSkinUnlocked\":true,\"soundOption\":false,\"musicOption\":false}");
		Assert.Equal(120, s.main.getHighscoreResult(0));
		Assert.Equal(0, s.main.getHighscoreResult(1));
		Assert.Equal(new[] { 3, 1, 0 }, s.main.unlockedSkins);
		Assert.True(s.knight.audioDash.mute);
		Assert.True(s.knight.spriteAnimator.GetComponent<AudioSource>().mute);
		Assert.True(s.spawn.musicMenu.mute);

		// A full three-entry list is kept as is, while an empty skins list gets skin 0 back.
		GameScene kept = Kit.Game(null, "{\"worldHS\":[7,8,9],\"skins\":[]}");
		Assert.Equal(9, kept.main.getHighscoreResult(2));
		Assert.Equal(new[] { 0 }, kept.main.unlockedSkins);
	}
}
