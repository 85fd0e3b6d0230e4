/*
 * Holds the player's persistent progress: unlocked skins and worlds, per-world highscores,
 * lifetime stats, settings and the ads flag. It stores this as JSON in scoreInfo.dat under
 * Application.persistentDataPath. Awake loads the file, writing defaults first whenever the file
 * is missing or unreadable, and pushes the values into SpawnManager, the Knight and the audio
 * sources. addStats adds up per-round counts, unlocks skins when thresholds are crossed and
 * reports achievements through OnlineManager. saveState writes only when its check argument equals
 * the literal it compares against. loadSkinsFromAchievements works in the other direction,
 * restoring skins from completed platform achievements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.Purchasing;
using System.IO;

using UnityEngine.UI;


public class MainManager : Singleton<MainManager> {

	public AudioListener audio;
	public bool audioSettingBool;
	public bool musicSettingBool;
	public bool graphicsSettingBool;

	public Knight knight;
	public UIManager ui;

	public Purchaser IAPManager;
	public List<int> unlockedSkins = new List<int>();
	public List<int> unlockedWorlds = new List<int>();

	public List<Skin> skinCollection;
	public int equippedSkin;

	/// <summary>
	/// Indexed by world id; loadData leaves at least three entries here, which addStats and
	/// getSkinProgress rely on when they read indices 0 and 1.
	/// </summary>
	List<int> worldHighscores = new List<int>{0,0,0};

	public int totalArchersKilled;
	public int totalRounds;
	public int totalMetersRun;
	public int totalDashes;
	public int totalJumps;
	public int totalDeaths;
	public int totalScore;
	public bool adsEnabled;

	public List<AudioSource> soundEffects;
	public List<AudioSource> music;


	/// <summary>
	/// An id at or past the end of the list gives 0 rather than throwing.
	/// </summary>
	public int getHighscoreResult(int id)
	{
		if(id < worldHighscores.Count())
			return worldHighscores[id];
		
		return 0;
	}
	//protString is just so that bad people dont try to change the scripts from the inspector
	public void setHighscoreResult(int id, int score, string protString)
	{
		// The score is stored only when protString equals this literal; any other string makes the
		// call do nothing. The id must already be inside the list, because the indexer does not
		// grow it.
		if(protString == "jido7901212eupy8dwjnioXOJIODAWUHBIdawjopwdaok2")
		{
			worldHighscores[id] = score;
		}
	}
	void Awake () {
		Debug.Log ("MainManager:" + this.gameObject.name);
		// vSyncCount must be 0, or Unity ignores targetFrameRate.
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 0;

		// Loading here needs knight, soundEffects, music and the SpawnManager instance to be
		// ready, because loadData writes into all of them.
		loadData ();

		// Keeps skin 0 unlocked even when the saved list leaves it out.
		if (!unlockedSkins.Contains (0)) {unlockedSkins.Add (0);}

	}

	public void addStats(int archers, int rounds, int run, int dashes, int jumps, int deaths, int score)
	{
		totalArchersKilled += archers;
		totalRounds += rounds;
		totalMetersRun += run;
		totalDashes += dashes;
		totalJumps += jumps;
		totalDeaths += deaths;
		totalScore += score;

		// Each test uses > against one less than a round number, so 100 archers, 100000 score,
		// 15000 dashes and 5000 meters are the first values that unlock.
		if(totalArchersKilled > 99 && !unlockedSkins.Contains(3)){unlockSkin(3);}
		if(totalScore > 99999 && !unlockedSkins.Contains(4)){unlockSkin(4);}
		if(totalDashes > 14999 && !unlockedSkins.Contains(5)){unlockSkin(5); Debug.Log("UNLOCKED PIRATE"); }
		if(totalMetersRun > 4999 && !unlockedSkins.Contains(2)){unlockSkin(2); Debug.Log("UNLOCKED VIKING"); }
		// There is no Contains check here, but unlockSkin ignores an id that is already present,
		// so repeat calls add nothing and do not save.
		if(worldHighscores[1] > 1500){unlockSkin(8); Debug.Log("UNLOCKED ORC"); }


		// Every call resubmits progress for every unlocked skin from 1 to 9, not just new ones;
		// skin 0 has no case and submits nothing.
		foreach(int skinId in unlockedSkins)
		{

			switch(skinId)
			{
				//WHITE 
				case 1: Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_SKIN_1"); break;
				//VIKING
				case 2: Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_SKIN_2"); break;
				//ARCHER
				case 3: Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_SKIN_3"); break;
				//SCORE
				case 4: Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_SKIN_4"); break;
				//PIRATE
				case 5: Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_SKIN_5"); break;
				//MUMMY
				case 6: Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_SKIN_6"); break;
				//WITCH
				case 7: Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_SKIN_7"); break;
				//ORC
				case 8: Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_SKIN_8"); break;
				//SPARTAN
				case 9: Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_SKIN_9"); break;
			}
		}

		// World 0 reports at 250 points or more and world 1 at 500 or more, checked on every call.
		if(worldHighscores[0] > 249)
		{Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_WORLD_0_SCORE");}
		if(worldHighscores[1] > 499)
		{Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_WORLD_1_SCORE");}


	}
	/// <summary>
	/// Returns the raw counter behind a skin's unlock condition. Skins with no counter give 0, skin
	/// 0 gives 1, and ids outside 0 to 9 match no case and return 0.
	/// </summary>
	public int getSkinProgress(int id)
	{
		//totalArchersKilled, totalDashes, totalMeters, totalScore, etc
		int progress = 0;

		switch(id) 
		{
			//"100 Game Rounds"
			case 0:
				progress = 1;
				break;
			//"Another Day At the office"
			case 1:
				progress = 0;
				break;
			//"5000 Meters Traveled"
			case 2: 
				progress = totalMetersRun;
				break;
			//"Kill 100 Archers"
			case 3:
				progress = totalArchersKilled;
				break;
			//"Score 100.000 points"
			case 4: 
				progress = totalScore;
				break;
			//"Dash 15.000 times"
			case 5:
				progress = totalDashes;
				break;
			//"Find the Mummy"
			case 6: 
				progress = 0;
				break;
			//"Find the Witch"
			case 7: 
				progress = 0;
				break;
			//"Get 1500 Points in FIELDS"
			case 8: 
				// Reads index 1, so this depends on loadData having filled worldHighscores.
				progress = worldHighscores[1];
				break; 
			//"Kingly"
			case 9:
				progress = 0;
				break;
		}
		return progress;
	}

	public void unlockSecretskin(int id)
	{
		// This is submitted on every call, even when the skin is already unlocked.
		Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_SECRET_SKIN" );
		if (!unlockedSkins.Contains(id)){
			unlockedSkins.Add (id);
			saveState("jido7901212eupy8dwjnioXOJIODAWUHBIdawjopwdaok");
			ui.displayCorrectUnlock(id);
		}
	}

    /// <summary>
    /// A duplicate id is ignored entirely, with no save and no UI message.
    /// </summary>
    public void unlockSkin(int id)
    {

		if(!unlockedSkins.Contains(id))
        {
            unlockedSkins.Add(id);
            saveState("jido7901212eupy8dwjnioXOJIODAWUHBIdawjopwdaok");
            ui.displayCorrectUnlock(id);
        }
    }
	//No UI
	public void restoreSkin(int id)
	{
		// Adds the skin in memory only; it reaches the file the next time saveState runs.
		if(!unlockedSkins.Contains(id))
			unlockedSkins.Add(id); 
	}

	/// <summary>
	/// Saves right away, so the ads flag survives a restart, and then updates the game-over button.
	/// </summary>
	public void disableAds()
	{
		Debug.Log("Should disable ads");
		adsEnabled = false;
		saveState("jido7901212eupy8dwjnioXOJIODAWUHBIdawjopwdaok");
		ui.gameOverScreen.disableAdsBtn();
    }

    /// <summary>
    /// Slows game time to a tenth for one real second. The wait uses realtimeSinceStartup, so the
    /// lower timeScale does not stretch it; each yield waits one frame.
    /// </summary>
    public IEnumerator Pause(int p)
    {
        //Freeze game, but still give animation timer
        Debug.Log("TIME STOP");
        Time.timeScale = 0.1f;
        float pauseEndTime = Time.realtimeSinceStartup + 1;
        while (Time.realtimeSinceStartup < pauseEndTime) 
        {
            yield return 0;
        }
        Time.timeScale = 1;
    }


    public void exit()
    {
        Application.Quit();
    }

	/// <summary>
	/// Mutes every effect source and the Knight animator's AudioSource while audioSettingBool is
	/// false.
	/// </summary>
	public void setAudio()
	{
		foreach(AudioSource effect in soundEffects)
		{effect.mute = !audioSettingBool;}
		knight.spriteAnimator.GetComponent<AudioSource>().mute = !audioSettingBool;

	}

	public void setMusic()
	{
		foreach(AudioSource m in music)
		{m.mute = !musicSettingBool;}
	}

	/// <summary>
	/// Unlike the overload without arguments, this sets the global AudioListener volume instead of
	/// muting sources. It records the setting and updates the UI toggle, but does not save.
	/// </summary>
	public void setAudio(bool audioSetting)
	{
		if(audioSetting)
			AudioListener.volume = 1f;
		else
			AudioListener.volume = 0f;
		
		audioSettingBool = audioSetting;
		ui.ToggleAudo (audioSettingBool);
	}

	public void saveState(string check)
	{
		
    // Nothing is written unless check matches this literal; a mismatch only logs.
    if (check == "jido7901212eupy8dwjnioXOJIODAWUHBIdawjopwdaok"){
            ScoreData data = new ScoreData();


            data.score = Singleton<SpawnManager>.Instance.HighScore;
            data.hasPlayed = Singleton<SpawnManager>.Instance.hasPlayed;
            data.skins = unlockedSkins;
            data.worlds = unlockedWorlds;
            data.worldHS = worldHighscores;
            data.soundOption = audioSettingBool;
            data.musicOption = musicSettingBool;
            data.equippedSkin = equippedSkin;
            data.totalArchersKilled = totalArchersKilled;
            data.totalRounds = totalRounds;
            data.totalMetersRun = totalMetersRun;
            data.totalDashes = totalDashes;
            data.totalJumps = totalJumps;
            data.totalDeaths = totalDeaths;
            data.totalScore = totalScore;
            data.adsEnabled = adsEnabled;

            // Overwrites the whole file with the state as it stands at this call.
            File.WriteAllText(Application.persistentDataPath + "/scoreInfo.dat", JsonUtility.ToJson(data));

		Debug.Log("SAVED GAME STATE");
	}else{Debug.Log("FALSE CHECK");}
    }

    /// <summary>
    /// Writes the defaults: skin 0 and world 0 unlocked, three zero highscores, sound and music on,
    /// ads on.
    /// </summary>
    public void saveStateInit()
    {
        ScoreData data = new ScoreData();

        data.score = 0;
        data.hasPlayed = false;
        data.skins = new List<int>() { 0 };
        data.worlds = new List<int>() { 0 };
        data.worldHS = new List<int>() { 0, 0, 0 };
        data.soundOption = true;
        data.musicOption = true;
        data.equippedSkin = 0;
        data.totalArchersKilled = 0;
        data.totalRounds = 0;
        data.totalMetersRun = 0;
        data.totalDashes = 0;
        data.totalJumps = 0;
        data.totalDeaths = 0;
        data.totalScore = 0;
        data.adsEnabled = true;

        File.WriteAllText(Application.persistentDataPath + "/scoreInfo.dat", JsonUtility.ToJson(data));
    }

    public void loadData()
    {
        // When the file is missing or does not parse, defaults are written and loadData calls
        // itself again. The fresh default file parses, so this recursion goes only one level deep.
        if (File.Exists(Application.persistentDataPath + "/scoreInfo.dat"))
        {
            ScoreData data = null;
            try
            {
                data = JsonUtility.FromJson<ScoreData>(File.ReadAllText(Application.persistentDataPath + "/scoreInfo.dat"));
            }
            catch (Exception)
            {
                data = null;
            }
            Debug.Log(Application.persistentDataPath);
            if (data == null)
            {
                saveStateInit();
                loadData();
                return;
            }

			// SpawnManager's instance must exist here, or Singleton returns null and these writes
			// throw.
			Singleton<SpawnManager>.Instance.HighScore = data.score;
			Singleton<SpawnManager>.Instance.hasPlayed = data.hasPlayed;
			knight.equipSkin(data.equippedSkin);
			equippedSkin = data.equippedSkin;
			audioSettingBool = data.soundOption;
			musicSettingBool = data.musicOption;
			// Applies the loaded mute settings to the existing sources.
			setAudio ();
			setMusic();

			totalArchersKilled = data.totalArchersKilled;
			totalRounds = data.totalRounds;
			totalMetersRun = data.totalMetersRun;
			totalDashes = data.totalDashes;
			totalJumps = data.totalJumps;
			totalDeaths = data.totalDeaths;
			totalScore = data.totalScore;


			// A saved empty skin list falls back to skin 0 alone; otherwise the saved ids replace
			// it as they are.
			unlockedSkins = new List<int>{0};
			if (data.skins.Count > 0) {
				unlockedSkins = new List<int> ();
				unlockedSkins.AddRange (data.skins);
				Debug.Log (data.skins.Count);
			}
			// Uses the loaded list itself, with no fallback, unlike skins and highscores.
			unlockedWorlds = data.worlds;


			// Any list with fewer than three entries, or a missing list, becomes three zeros, so
			// indices 0 to 2 are valid after every load; for example, a saved [120, 40] becomes
			// [0, 0, 0].
			worldHighscores = new List<int>{0,0,0};
			if(data.worldHS != null)
			{
				if(data.worldHS.Count > 2)
				{
					worldHighscores = new List<int>();
					worldHighscores.AddRange(data.worldHS);
				}
				else
					worldHighscores = new List<int>{0,0,0};
			}
			else
				worldHighscores = new List<int>{0,0,0};


			// Carries the single saved highscore into world 0: a saved score of 300 with a world 0
			// entry of 250 sets world 0 to 300.
			if(worldHighscores.ElementAt(0) < data.score)
			{
				Debug.Log("SETTING WORLD SCORE TO OLD HS");
				worldHighscores[0] = data.score;
			}

			adsEnabled = data.adsEnabled;
			// When this flag is set in the file, skin 1 is granted; the log line needs
			// skinCollection to hold at least two entries.
			if(data.imgurSkinUnlocked){
				Debug.Log(skinCollection.ElementAt(1));
				if (!unlockedSkins.Contains(1))
					unlockedSkins.Add(1);
			}


			Debug.Log(data.score + "  is saved data, you now have  " + Singleton<SpawnManager>.Instance.HighScore);


        }
        else
        {
			saveStateInit();
			loadData();
        }
    }




	public void loadSkinsFromAchievements()
	{
		// The callback runs when the platform answers, so skins change later than this call
		// returns.
		Social.Active.LoadAchievements( (achievements) => {

			if (achievements.Length > 0) {
				foreach( var achievement in achievements.Where( a => a.completed == true)) {
					string achievementId = achievement.id;

					// Maps achievement SKIN_n to n − 1, and the switch adds one back: SKIN_3 gives
					// 2, which calls restoreSkin(3).
					Dictionary<string, int> cases = new Dictionary<string, int> () {
						{ "ACHIEVEMENT_ID_SKIN_1", 0 },// WHITE
						{ "ACHIEVEMENT_ID_SKIN_2", 1 },// VIKING
						{ "ACHIEVEMENT_ID_SKIN_3", 2 },// ARCHER
						{ "ACHIEVEMENT_ID_SKIN_4", 3 },// SCORE KING
						{ "ACHIEVEMENT_ID_SKIN_5", 4 },// PIRATE
						{ "ACHIEVEMENT_ID_SKIN_6", 5 },// MUMMY
						{ "ACHIEVEMENT_ID_SKIN_7", 6 },// WITCH
						{ "ACHIEVEMENT_ID_SKIN_8", 7 },// ORC
						{ "ACHIEVEMENT_ID_SKIN_9", 8 }// SPARTAN
					};

					int inputSelect = 99;
					// A null or unknown id leaves sthWasFound false, and that achievement is
					// skipped.
					bool sthWasFound = achievementId != null && cases.TryGetValue (achievementId, out inputSelect) ;


					if (sthWasFound) {
						switch (inputSelect) {
						case 0: 
							restoreSkin (1);
							break;
						case 1: 
							restoreSkin (2);
							break;
						case 2: 
							restoreSkin (3);
							break;
						case 3: 
							restoreSkin (4);
							break;
						case 4: 
							restoreSkin (5);
							break;
						case 5: 
							restoreSkin (6);
							break;		
						case 6: 
							restoreSkin (7);
							break;	
						case 7: 
							restoreSkin (8);
							break;	
						case 8: 
							// Only this case uses unlockSkin, which saves and shows the unlock;
							// the other cases change memory only.
							unlockSkin (9);
							break;							
						}
					}
				}
			} 
			else {
				Debug.Log ("No achievements returned");
			}
		});
	}

    /// <summary>
    /// Logs the given message and then quits the application.
    /// </summary>
    public void Endgame(string succ)
    {
        Debug.Log(succ);
        Application.Quit();
    }
}

/// <summary>
/// Shape of the JSON that saveState and saveStateInit write and loadData reads; the field names are
/// the keys in the file.
/// </summary>
[Serializable]
class ScoreData
{
	public int score;
	public bool hasPlayed;

	public bool imgurSkinUnlocked;
	public int equippedSkin;
	public bool soundOption = true;
	public bool musicOption = true;

	public List<int> skins = new List<int> { 0 };
	public List<int> worlds = new List<int> { 0 };
	public List<int> worldHS = new List<int> { 0, 0, 0 };

	public int totalArchersKilled;
	public int totalRounds;
	public int totalMetersRun;
	public int totalDashes;
	public int totalJumps;
	public int totalDeaths;
	public int totalScore;
	public bool adsEnabled = true;
}
