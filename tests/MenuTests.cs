/*
 * Exercises the menus end to end: each test builds a fresh scene on a new data folder, clicks
 * buttons by object name, advances frames and inspects active objects, widget text, logged output
 * and saved files, covering sound, world choice, character and skin screens, the secret unlock,
 * slow motion and small screen helpers.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartScreenSoundToggleAndBackKey()
	{
		GameScene s = Kit.Game();
		Assert.True(Kit.Active("StartScreen"));
		Assert.True(s.spawn.musicMenu.isPlaying);
		Assert.False(s.spawn.musicInGame.isPlaying);

		Kit.Click("SoundOn");
		Assert.Equal(0, AudioListener.volume);
		Assert.True(Kit.Active("SoundOff"));
		Assert.False(Kit.Active("SoundOn"));
		Kit.Click("SoundOff");
		Assert.Equal(1, AudioListener.volume);
		Assert.True(Kit.Active("RemoveAds"));

		Kit.Click("Start");
		Assert.True(Kit.Active("WorldSelect"));
		Assert.False(Kit.Active("StartScreen"));

		Input.PressKey(KeyCode.Escape);
		Host.Frames(1);
		Assert.True(EngineLoop.QuitRequested);

		// A new scene over a save holding adsEnabled false; Host.Click returning false means no
		// RemoveAds button can be clicked.
		Kit.Game(null, "{\"worldHS\":[0,0,0],\"adsEnabled\":false}");
		Assert.False(Host.Click("RemoveAds"));
	}

	[Fact]
	public void PickingAWorldSwapsItBehindTheLoadingScreen()
	{
		GameScene s = Kit.Game();
		string log = Kit.Log(() => Kit.Click("Start", "World1"));
		Assert.Contains("AdSdk: session started", log);
		Assert.True(Kit.Active("Loading"));
		Assert.True(Kit.Active("Tutorial"));
		Assert.Equal(Knight.playerState.Tutorial, s.knight.state);

		// The loading screen lasts one frame; after it the chosen world's clones are in place and
		// its sky hangs under the camera's audio object.
		Host.Frames(1);
		Assert.False(Kit.Active("Loading"));
		Assert.Equal("WorldSpawner1(Clone)", s.spawn.selectedWorld.name);
		Assert.Equal("Sky1(Clone)", s.spawn.selectedWorld.cameraBG.name);
		Assert.Same(s.main.audio.transform, s.spawn.selectedWorld.cameraBG.transform.parent);

		Kit.Click("TutorialDone");
		Assert.Equal(Knight.playerState.Alive, s.knight.state);
		Assert.False(Kit.Active("Tutorial"));

		// Back at the start, a second world pick skips the tutorial and opens character select
		// instead.
		s.ui.returnToStart();
		Kit.Click("Start", "World2");
		Assert.True(Kit.Active("CharSelect"));
		Assert.False(Kit.Active("Tutorial"));
	}

	/// <summary>
	/// Sets hasPlayed so picking world 0 opens character select, as a second pick does, then gives
	/// it two frames to appear.
	/// </summary>
	static GameScene OpenCharacterSelect()
	{
		GameScene s = Kit.Game();
		s.spawn.hasPlayed = true;
		Kit.Click("Start", "World0");
		Host.Frames(2);
		return s;
	}

	[Fact]
	public void CharacterSelectShowsThePanelOfTheSkinAndStartsOnlyOwnedOnes()
	{
		GameScene s = OpenCharacterSelect();
		CharSelectScr select = s.ui.skinSelect;
		select.scrollChars.scrollTo(3);
		// Sixty frames let the carousel settle on item 3, which is not owned: the unlock panel
		// shows 0/100, item 2 is dimmed to alpha 0.22, and StartGame leaves the knight dead.
		Host.Frames(60);
		Assert.Equal(3, select.selectedChar.index);
		Assert.True(Kit.Active("UnlockPanel"));
		Assert.Equal("0/100", select.charActionUNLOCK.progressValue.text);
		Assert.Equal(0.22f, select.scrollChars.characters[2].showcase.color.a);
		select.StartGame();
		Assert.Equal(Knight.playerState.Dead, s.knight.state);

		select.scrollChars.scrollTo(6);
		Host.Frames(60);
		Assert.True(Kit.Active("BuyPanel"));
		Assert.False(Kit.Active("UnlockPanel"));

		select.scrollChars.scrollTo(0);
		Host.Frames(60);
		Assert.True(Kit.Active("UsePanel"));
		Assert.Equal(0.85f, select.scrollChars.characters[0].charGO.localScale.x, 2);
		Kit.Click("Use");
		Assert.Equal(Knight.playerState.Alive, s.knight.state);
		Assert.False(Kit.Active("CharSelect"));
	}

	[Fact]
	public void CarouselSnapsToTheNearestItemAndHidesTheTenth()
	{
		GameScene s = OpenCharacterSelect();
		UICharacterSelectScroll carousel = s.ui.skinSelect.scrollChars;
		Host.Frames(30);
		Assert.False(Kit.Active("Item1"));
		carousel.scrollContent.anchoredPosition = new Vector2(-350, 0);
		// -350 lies 50 from the stop at -400 and 150 from -200, so it snaps to -400; -250 is
		// nearer -200 and snaps there.
		Host.Frames(90);
		Assert.Equal(-400, carousel.snappedItem);
		Assert.Equal(-400, carousel.scrollContent.anchoredPosition.x, 0);
		Assert.Equal(3, s.ui.skinSelect.selectedChar.index);

		carousel.scrollContent.anchoredPosition = new Vector2(-250, 0);
		Host.Frames(90);
		Assert.Equal(-200, carousel.snappedItem);
	}

	[Fact]
	public void SkinWindowShowsProgressAndEquips()
	{
		// The save owns skins 0 and 2 and records 30 archers killed, so locked row 3 reads 30.0%.
		GameScene s = Kit.Game(null, "{\"skins\":[0,2],\"totalArchersKilled\":30,\"worldHS\":[0,0,0]}");
		Kit.Click("Skins");
		Host.Frames(1);
		Assert.Equal("LOCKED", GameObject.Find("RowTitle3").GetComponent<Text>().text);
		Assert.Equal("30.0%", GameObject.Find("RowProgress3").GetComponent<Text>().text);
		Assert.Equal("维京人", GameObject.Find("RowTitle2").GetComponent<Text>().text);
		Assert.True(Kit.Active("Tick0"));
		Assert.False(Host.Click("Equip3"));

		Kit.Click("Equip2");
		Assert.Equal(2, s.main.equippedSkin);
		Assert.Equal("KnightSkin2(Clone)", s.knight.spriteAnimator.name);
		Assert.True(Kit.Active("Tick2"));
		Assert.False(Kit.Active("Tick0"));
	}

	[Fact]
	public void SecretButtonUnlocksOnTheEighthPressInARow()
	{
		string data = Kit.NewData();
		GameScene s = Kit.Game(data);
		// Runs of seven presses split by opening the leaderboard and by returning to start never
		// unlock, so each of those switches restarts the count; the eighth press in a row then
		// unlocks skin 1, saves it and records the achievement.
		for (int i = 0; i < 7; i++) Kit.Click("Secret");
		Kit.Click("Leaderboard");
		for (int i = 0; i < 7; i++) Kit.Click("Secret");
		s.ui.returnToStart();
		for (int i = 0; i < 7; i++) Kit.Click("Secret");
		Assert.DoesNotContain(1, s.main.unlockedSkins);

		Kit.Click("Secret");
		Assert.Contains(1, s.main.unlockedSkins);
		Assert.Equal("你解锁了一个新皮肤：上传的照片!", s.ui.unlockInfo.text.text);
		Assert.True(Kit.Active("UnlockInfo"));
		Assert.Contains("\"skins\":[0,1]", Kit.Save(data));
		Assert.Contains("ACHIEVEMENT_ID_SECRET_SKIN", File.ReadAllText(Path.Combine(data, "playgames.json")));
	}

	[Fact]
	public void LeaderboardAndAchievementScreens()
	{
		GameScene s = Kit.Game();
		// The three leaderboard ids are logged across the button click and the two direct calls,
		// along with the achievements screen.
		string log = Kit.Log(() =>
		{
			Kit.Click("Leaderboard", "Achievements");
			s.ui.displayLeaderboard(1);
			s.ui.displayLeaderboard(2);
		});
		Assert.Contains("[Leaderboard screen] LEADERBOARD_ID_PLACEHOLDER_1", log);
		Assert.Contains("[Leaderboard screen] LEADERBOARD_ID_PLACEHOLDER_2", log);
		Assert.Contains("[Leaderboard screen] LEADERBOARD_ID_PLACEHOLDER_3", log);
		Assert.Contains("[Achievements screen]", log);
	}

	[Fact]
	public void SlowMotionLastsOneRealSecond()
	{
		Kit.Game();
		GameObject.Find("MainManager").SendMessage("Pause", 1);
		// Pause with 1 slows time to 0.1, so each frame's deltaTime is 1/600, a tenth of 1/60;
		// after 65 frames in all, more than one second at that rate, normal speed is back.
		Host.Frames(50);
		Assert.Equal(0.1f, Time.timeScale);
		Assert.Equal(1 / 600f, Time.deltaTime, 5);
		Host.Frames(15);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ScreenHelpers()
	{
		GameScene s = Kit.Game();
		s.ui.displayInfo("hi");
		Assert.False(Host.Click("InfoClose"));
		Host.Frames(61);
		Kit.Click("InfoClose");
		Assert.False(Kit.Active("Info"));
		s.ui.displayInfo("longer text");
		Host.Frames(1);
		// The popup is sized to its text: Text gives 7 units per character, so the 11 characters
		// of "longer text" make 77 by 60.
		Assert.Equal(new Vector2(s.ui.uiInfo.text.preferredWidth, 60), ((RectTransform)s.ui.uiInfo.transform).sizeDelta);

		s.ui.setWorldSelect();
		s.ui.returnToStart();
		Text tap = GameObject.Find("TapText").GetComponent<Text>();
		// Samples the tap prompt's alpha over 120 frames: clear at frame 10, above 0.9 at its peak
		// and below 0.1 again after frame 40.
		var alphas = Enumerable.Range(0, 120).Select(_ => { Host.Frames(1); return tap.color.a; }).ToList();
		Assert.Equal(0, alphas[10]);
		Assert.True(alphas.Max() > 0.9f && alphas.Skip(40).Min() < 0.1f);

		Assert.False(Kit.Active("iOSOnly"));
		Assert.Equal(1024, s.main.audio.GetComponent<Pixelation>().renderTexture.width);

		// Holding button 1 at (-5,5) for 30 frames grows the play button to 1.2; releasing there
		// opens world select.
		Input.SetPointer(new Vector2(-5, 5), 1);
		Host.Frames(30);
		Assert.Equal(1.2f, GameObject.Find("PlayButton").transform.localScale.x, 2);
		Input.SetPointer(new Vector2(-5, 5), 0);
		Host.Frames(1);
		Assert.True(Kit.Active("WorldSelect"));
	}
}
