/*
 * Builds the UI canvas that UIManager runs on and fills each screen field it holds: score, combo
 * meter, start, world select, tutorial, loading, character select, game over, the skin window and
 * three info popups. Screens that start hidden are switched off while being built. Button
 * listeners are lambdas that read the GameScene fields main, spawn and purchaser, and UIManager's
 * own fields, when clicked rather than when built. The character-select carousel and the skin
 * window reuse the skin tables and carousel order declared with the rest of GameScene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The game scene's UI: every screen UIManager holds, with the buttons wired as the scene wires them.
/// </summary>
public partial class GameScene
{
	UIManager BuildUi(Transform parent)
	{
		// The canvas node carries a RectTransform sized 1920 by 1080, and the carousel later takes
		// it as its canvas rect.
		GameObject canvas = Node("UI", parent, 0, 0, typeof(RectTransform));
		((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
		UIManager ui = canvas.AddComponent<UIManager>();
		Transform c = canvas.transform;

		ui.score = Ui<UIScore>("Score", c);
		ui.score.scoreValue = Label("ScoreValue", ui.score.transform, "0");

		ui.comboMeter = Ui<UiComboMeter>("ComboMeter", c);
		ui.comboMeter.meter = Panel("Meter", ui.comboMeter.transform, false);
		ui.comboMeter.comboText = Label("ComboFactor", ui.comboMeter.meter.transform);
		ui.comboMeter.timerBar = Ui<Slider>("ComboTimer", ui.comboMeter.meter.transform);
		ui.comboMeter.scoreText = Label("ComboScore", ui.comboMeter.transform);

		ui.startScreen = BuildStartScreen(c, ui);

		ui.worldSelect = Ui<UiWorldselectScreen>("WorldSelect", c);
		for (int i = 0; i < 3; i++)
		{
			// A copy per pass, so each world button's lambda keeps its own id 0, 1 or 2 rather
			// than sharing the loop variable.
			int world = i;
			Button("World" + i, ui.worldSelect.transform, () => spawn.setWorld(world));
		}

		// The tutorial panel starts hidden; its done button hands control to the spawn manager's
		// tutorialFinished.
		ui.tutorialScreen = Panel("Tutorial", c, false);
		Label("TutorialText", ui.tutorialScreen.transform, "左边跳跃, 右边冲刺");
		Button("TutorialDone", ui.tutorialScreen.transform, () => spawn.tutorialFinished());

		ui.loadingScreen = Ui<UiLoadingScreen>("Loading", c);
		// Turned off before the root is activated, so its OnEnable hide routine does not run at
		// startup; it runs each time the screen is shown.
		ui.loadingScreen.gameObject.SetActive(false);

		ui.skinSelect = BuildCharSelect(c);

		ui.gameOverScreen = Ui<UIGameOver>("GameOver", c);
		ui.gameOverScreen.gameObject.SetActive(false);
		ui.gameOverScreen.scoreValue = Label("FinalScore", ui.gameOverScreen.transform);
		ui.gameOverScreen.highscore = Label("NewBest", ui.gameOverScreen.transform, "新纪录!").gameObject;
		ui.gameOverScreen.adBtn = Button("GameOverRemoveAds", ui.gameOverScreen.transform, () => purchaser.BuyDisableAds());
		// Retry reads ui.skinSelect when clicked; the field is filled above, before any click.
		Button("Retry", ui.gameOverScreen.transform, () => ui.skinSelect.StartGame());
		Button("Home", ui.gameOverScreen.transform, () => ui.returnToStart());

		ui.skinWindow = BuildSkinWindow(c);
		ui.uiInfo = BuildInfo("Info", c);
		// The general info popup resizes to fit its text label.
		ui.uiInfo.gameObject.AddComponent<FitToObject>().sizeFit = ui.uiInfo.text;
		ui.unlockInfo = BuildInfo("UnlockInfo", c);
		ui.christmasAd = BuildInfo("AltAd", c);
		ui.christmasAd.setText("去掉广告!");
		return ui;
	}

	UIStartScreen BuildStartScreen(Transform c, UIManager ui)
	{
		UIStartScreen start = Ui<UIStartScreen>("StartScreen", c);
		Transform t = start.transform;
		start.StartBtn = Button("Start", t, () => ui.setWorldSelect());
		start.ScoreBtn = Button("Leaderboard", t, () => ui.displayLeaderboard(0));
		Button("Achievements", t, () => ui.displayAchievements());
		// ui.skinWindow is read at click time, so building the window further down works.
		Button("Skins", t, () => ui.activateWindow(ui.skinWindow));
		Button("Secret", t, () => ui.SecretSkinActivation(1));
		start.adBtn = Button("RemoveAds", t, () => purchaser.BuyDisableAds());
		Button("Restore", t, () => purchaser.RestorePurchases());
		start.audioOn = Ui<Image>("SoundOn", t);
		// Tapping the sound-on icon turns audio off and the sound-off icon turns it on; only the
		// on icon shows at first.
		start.audioOn.gameObject.AddComponent<Button>().onClick.AddListener(() => main.setAudio(false));
		start.audioOff = Ui<Image>("SoundOff", t);
		start.audioOff.gameObject.AddComponent<Button>().onClick.AddListener(() => main.setAudio(true));
		start.audioOff.gameObject.SetActive(false);
		Label("TapText", t, "开始").gameObject.AddComponent<textFade>();
		Panel("iOSOnly", t).AddComponent<if_iOS>();
		return start;
	}

	CharSelectScr BuildCharSelect(Transform c)
	{
		CharSelectScr select = Ui<CharSelectScr>("CharSelect", c);
		Transform t = select.transform;
		UICharacterSelectScroll carousel = Ui<UICharacterSelectScroll>("Carousel", t);
		ScrollRect scroll = Ui<ScrollRect>("ScrollView", carousel.transform);
		GameObject viewport = Panel("Viewport", scroll.transform);
		RectTransform content = (RectTransform)Panel("Content", viewport.transform).transform;
		content.gameObject.AddComponent<HorizontalLayoutGroup>();
		carousel.scrollContent = content;
		carousel.canvas = (RectTransform)c;
		carousel.scroll = scroll;
		carousel.charSelectScreen = select;
		carousel.charWidth = 200;
		carousel.smoothening = 0.2f;
		carousel.timeEasingFactor = 1;
		carousel.timeToScrollStart = 0.1f;
		carousel.velocityLimit = 50;
		// Items follow carouselOrder, each keeping its skin id in its name and index; for example
		// the second child is Item2 with index 2, and the last is Item1.
		foreach (int id in carouselOrder)
		{
			UICharSelectItem item = Ui<UICharSelectItem>("Item" + id, content);
			((RectTransform)item.transform).sizeDelta = new Vector2(200, 300);
			item.index = id;
			item.charGO = Node("Model" + id, item.transform).transform;
			item.showcase = Ui<Image>("Showcase" + id, item.transform);
		}
		select.scrollChars = carousel;

		select.charActionUSE = Ui<UIcharUse>("UsePanel", t);
		select.charActionUSE.titleText = Label("UseTitle", select.charActionUSE.transform);
		select.charActionUSE.infoText = Label("UseInfo", select.charActionUSE.transform);
		Button("Use", select.charActionUSE.transform, () => select.StartGame());

		select.charActionBUY = Ui<UIcharBuy>("BuyPanel", t);
		select.charActionBUY.titleText = Label("BuyTitle", select.charActionBUY.transform);
		select.charActionBUY.infoText = Label("BuyInfo", select.charActionBUY.transform);
		select.charActionBUY.costText = Label("BuyCost", select.charActionBUY.transform);
		// No listener is added to the watch-ad button here.
		select.charActionBUY.buyBtn = Button("WatchAd", select.charActionBUY.transform, null);
		select.charActionBUY.iap = purchaser;

		select.charActionUNLOCK = Ui<UIcharUnlock>("UnlockPanel", t);
		select.charActionUNLOCK.titleText = Label("UnlockTitle", select.charActionUNLOCK.transform);
		select.charActionUNLOCK.infoText = Label("UnlockText", select.charActionUNLOCK.transform);
		select.charActionUNLOCK.progressValue = Label("UnlockProgress", select.charActionUNLOCK.transform);
		select.charActionUNLOCK.progressBar = Ui<Slider>("UnlockBar", select.charActionUNLOCK.transform);
		return select;
	}

	UiSkinWindow BuildSkinWindow(Transform c)
	{
		UiSkinWindow window = Ui<UiSkinWindow>("SkinWindow", c);
		window.gameObject.SetActive(false);
		window.skinListParent = (RectTransform)Panel("SkinList", window.transform).transform;
		Button("CloseSkins", window.transform, () => window.gameObject.SetActive(false));
		for (int id = 0; id < 10; id++)
		{
			UiSkinObject row = Ui<UiSkinObject>("SkinRow" + id, window.skinListParent);
			Transform t = row.transform;
			row.id = id;
			row.name = skinNames[id];
			// Skins with a goal use it as the row's full progress, so id 2 takes 5000; the others
			// take 1, so the target is never zero.
			row.progressDone = goals[id] > 0 ? goals[id] : 1;
			row.title = Label("RowTitle" + id, t);
			row.showcase = Ui<Image>("RowShowcase" + id, t);
			row.equipButton = Button("Equip" + id, t, null);
			row.equipped = Ui<Image>("Tick" + id, t);
			row.equipped.gameObject.SetActive(false);
			row.progressBar = Ui<Slider>("RowBar" + id, t);
			// The progress label is a child of its bar rather than of the row.
			row.progressValue = Label("RowProgress" + id, row.progressBar.transform);
		}
		return window;
	}

	static UiInfo BuildInfo(string name, Transform c)
	{
		UiInfo info = Ui<UiInfo>(name, c);
		info.gameObject.SetActive(false);
		info.text = Label(name + "Text", info.transform);
		// Each popup's close button calls that popup's own exit.
		info.exitBtn = Button(name + "Close", info.transform, () => info.exit());
		return info;
	}
}
