/*
 * Scene-wide singleton that switches UI screens between start, gameplay (gameOverFalse), game over
 * and world select, and swaps music on return to start. It also shows info and unlock popups,
 * opens Play Games leaderboards and achievements, and forwards score, combo and audio state to
 * their widgets.
 */
using System;
using DG.DemiLib;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Random = System.Random;

public class UIManager : Singleton<UIManager>
	{
		public UIGameOver gameOverScreen;
		public UIScore score;
		public UIStartScreen startScreen;
		public GameObject tutorialScreen;
		public UiSkinWindow skinWindow;
		public UiComboMeter comboMeter;
		public CharSelectScr skinSelect;
		public UiLoadingScreen loadingScreen;

		public UiWorldselectScreen worldSelect;
		public UiInfo uiInfo;
		public UiInfo unlockInfo;
		public UiInfo christmasAd;

		public Knight knight;
	

		/// <summary>
		/// Press counter for the secret skin; returnToStart and displayLeaderboard reset it to
		/// zero.
		/// </summary>
		int btnSecret;
		
		// Use this for initialization
		void Start ()
		{
		}

		void Update()
		{
			// The Escape key, which is Android's back button, quits through AdUtils from any
			// screen.
			if( Input.GetKeyDown( KeyCode.Escape ) ) {
				Debug.Log( "back buttone clicked: " + gameObject.name );
				AdUtils.quitGame();
			}
		}

		public void displayCorrectUnlock(int id)
		{
			// Ids 0 to 9 each show their own unlock message. Any other id shows nothing but still
			// refreshes the carousel tints below.
			switch (id)
			{
				case 0:
					displayUnlock("你解锁了一个新皮肤：原装款式！");
					break;
				case 1:
					displayUnlock("你解锁了一个新皮肤：上传的照片!");
					break;
				case 2:
					displayUnlock("你解锁了一个新皮肤：维京人!");
					break;
				case 3:
					displayUnlock("你解锁了一个新皮肤：暗影领主!");
					break;
				case 4:
					displayUnlock("你解锁了一个新皮肤：黑暗骑士!");
					break;
				case 5:
					displayUnlock("你解锁了一个新皮肤：海盗!");

					break;
				case 6:
					displayUnlock("你解锁了一个新皮肤：火焰骑士!");

					break;
				case 7:
					displayUnlock("你解锁了一个新皮肤：死亡领主!");

					break;
				case 8:
					displayUnlock("你解锁了一个新皮肤：兽人勇士!");

					break;
				case 9:
					displayUnlock("你解锁了一个新皮肤：冰霜骑士!");

					break;
			}

			// Clears the previous choice and retints every entry so a new unlock shows at once.
			skinSelect.prevSelCharSkin = null;
			foreach (var character in skinSelect.scrollChars.characters)
			{
				character.setAvailable();
			}
		}

		public void displayInfo(string text)
		{
			uiInfo.gameObject.SetActive(true);
			uiInfo.setText(text);
		}
		
		public void displayChristmasAd()
		{
			christmasAd.gameObject.SetActive(true);
		}
		
		public void displayUnlock(string text)
		{
			unlockInfo.gameObject.SetActive(true);
			unlockInfo.setText(text);
	
		}

		public void SecretSkinActivation(int id)
		{
			// The first seven calls only count up. From the eighth call on, each call unlocks the
			// secret skin until the counter is reset.
			if (btnSecret >= 7)
			{
				Singleton<MainManager>.Instance.unlockSecretskin(id);
			}
			else
			{
				btnSecret++;
			}
		}

		public void setScore ( int score )
		{
			this.score.setScore( score );
		}

		public void gameOver(int finalScore, bool highScoreorNot)
		{
			gameOverScreen.gameObject.SetActive(true);
			gameOverScreen.activate(finalScore);
			gameOverScreen.highscoreOrNot(highScoreorNot);
			// The skin select screen stays open alongside the game-over panel.
			skinSelect.gameObject.SetActive(true);
			score.gameObject.SetActive(false);
			startScreen.gameObject.SetActive(false);
			worldSelect.gameObject.SetActive(false);
			
	
		}

		public void gameOverFalse()
		{
			score.gameObject.SetActive(true);
			comboMeter.gameObject.SetActive(true);
			gameOverScreen.gameObject.SetActive(false);
			startScreen.gameObject.SetActive(false);
			worldSelect.gameObject.SetActive(false);
		}

		public void returnToStart()
		{
			btnSecret = 0;
			startScreen.gameObject.SetActive(true);
			gameOverScreen.gameObject.SetActive(false);
			score.gameObject.SetActive(false);
			comboMeter.gameObject.SetActive(false);
			skinSelect.gameObject.SetActive(false);
			worldSelect.gameObject.SetActive(false);
			// Stops the in-game track before starting the menu track so the two don't overlap.
			Singleton<SpawnManager>.Instance.musicInGame.Stop();
			Singleton<SpawnManager>.Instance.musicMenu.Play();
	
        }

		public void displayLeaderboard(int leaderboardID)
		{
			btnSecret = 0;
			// Ids 1 and 2 open their own boards; any other value opens the default board.
			if (leaderboardID == 1)
			{
				PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER_2");
			}
			else if (leaderboardID == 2)
			{
				PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER_3");
			}
			else
			{
				PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER_1");
			}
		}

		public void displayAchievements()
		{
			Social.ShowAchievementsUI();
		}

		public void setTut(bool tut)
		{
			tutorialScreen.SetActive(tut);
		}

		public void setSkinSelect()
		{
			skinSelect.gameObject.SetActive(true);
		}

		public void ToggleAudo(bool audio)
		{
			startScreen.toggleAudio(audio);
		}

		public void activateWindow(UiWindow window)
		{
			window.gameObject.SetActive(true);
		}

		public void displayComboUi(float comboFactor, float comboTimer, int comboCount)
		{
			// The combo meter receives the factor minus one, so a factor of 1.5 shows as 0.5.
			comboMeter.setCombo(comboFactor-1, comboTimer, comboCount);
		}

		public void loadingScr()
		{
			loadingScreen.gameObject.SetActive(true);
		}

		public void setWorldSelect()
		{
			startScreen.gameObject.SetActive(false);
			worldSelect.gameObject.SetActive(true);
    }
	}
