/*
 * Runs an endless side-scrolling level for the selected world. Each frame it spawns environment
 * pieces and towers ahead of the player from the world's pools, fills towers with enemies at rates
 * that grow with distance, and adds to the score. gameOver records stats, saves a high score that
 * passes a ratio check, reports achievements and leaderboards, and may queue an ad. resetSpawn
 * clears the level and seeds a fresh start, and setWorld swaps the world prefab one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnManager : Singleton<SpawnManager>
{
    public GameObject evn;
    /// <summary>
    /// X of the last environment piece. Update spawns the next one when the player comes within
    /// spawnDistance of it.
    /// </summary>
    public float latestSpawnPos;
    public int round;
    /// <summary>
    /// Player x from the previous frame, so each frame adds only the distance moved to score.
    /// </summary>
    public float latestPos;
    public float score;
    /// <summary>
    /// Sum of this run's combos. It is kept apart from score so that gameOver can include it in the
    /// high-score check.
    /// </summary>
    private int comboTotal;
    public int enemykillCount;
    public UIManager ui;
    public float latestSpawnedTowerPos;

    public AudioSource musicMenu;
    public AudioSource musicInGame;

    /// <summary>
    /// Decides whether resetSpawn(true) shows the tutorial or the skin select. It becomes true only
    /// in tutorialFinished.
    /// </summary>
    public bool hasPlayed;

    public float groundHeight = 1f;
    public worldSpawner selectedWorld;
    public int selectedWorldID;
    public List<worldSpawner> worlds;
    public int HighScore { get; set; }

    public int offlineHS;

    private void Start()
    {
        round = 0;
        offlineHS = 0;
        playerClass = player.GetComponent<Knight>();
        ui.returnToStart();

        GooglePlayGames.PlayGamesPlatform.Activate();
        Singleton<MainManager>.Instance.loadSkinsFromAchievements();
        
        latestPos = 0;
        enemykillCount = 0;
    }

    

    public Transform player;
    private Knight playerClass;
    public GameObject enemy;

    void Update()
    {
        float playerPos = player.localPosition.x;
        // At most one environment piece spawns per frame, so a large gap takes several frames to
        // fill.
        if (playerPos > latestSpawnPos - selectedWorld.spawnDistance)
        {
            Spawn(latestSpawnPos + selectedWorld.distanceBetweenEvn);
        }

        if (playerPos > latestSpawnedTowerPos - selectedWorld.spawnDistance)
        {
            // The tower gap shrinks with distance in three bands. Under x 20 it is 6.5 to 15 minus
            // a tiny term: at x 10 that term is 100/40000*5 = 0.0125.
            if (playerPos < 20)
            {
                SpawnTower(latestSpawnedTowerPos + UnityEngine.Random.Range(6.5f, 15f - (Mathf.Pow(player.localPosition.x, 2) / Mathf.Pow(200, 2) * 5)));
            }
            else if (playerPos < 600)
            {
                // The random gap is reduced by (x/600)² times 30% of towerSpawnDistance. At x 300
                // that is 0.25*0.3 = 7.5% of it, and at x 600 it is 30%.
                SpawnTower(latestSpawnedTowerPos + UnityEngine.Random.Range(selectedWorld.spawnDistance - 2.5f, selectedWorld.towerSpawnDistance) - (Mathf.Pow(player.localPosition.x, 2) / Mathf.Pow(600, 2)) * selectedWorld.towerSpawnDistance * 0.3f);
            }
            else
            {
                // Past x 600 the upper end is fixed at 30% of towerSpawnDistance, which keeps
                // towers closely packed.
                SpawnTower(latestSpawnedTowerPos + UnityEngine.Random.Range(selectedWorld.spawnDistance - 2.5f, selectedWorld.towerSpawnDistance * 0.3f));
            }
            
        }

        //Score
        score += playerPos - latestPos;
        // Score also holds the kill and combo bonuses added elsewhere. Moving left makes the delta
        // negative and lowers the score.
        ui.setScore((int)score);
        latestPos = playerPos;
    }

    private void Spawn(float pos)
    {
        selectedWorld.enviromentPool.spawnRandomGo(new Vector3(pos, 0));
        latestSpawnPos = pos;
    }

    private void SpawnTower(float pos)
    {
        Vector2 spawnPos = new Vector2(pos, groundHeight);
        GameObject tower = selectedWorld.towerPool.spawnRandomGo(spawnPos);
        latestSpawnedTowerPos = spawnPos.x;

        // Enemy slots are child transforms tagged SpawnPos, and each slot is rolled on its own.
        List<Transform> spawnPositions = tower.GetComponentsInChildren<Transform>().Where(t => t.CompareTag("SpawnPos")).ToList();
        spawnPositions.ForEach(c =>
        {
            // Integer Range(0,10) yields 0 to 9 and is compared with 4 + 7·(x/300)², where x is
            // the player's x, not the tower's. The chance is 40% at x 0 and 60% at x 150
            // (threshold 5.75). Beyond about x 254 every slot spawns. Towers at x 20 or less get
            // no enemies.
            if (UnityEngine.Random.Range(0, 10) < Mathf.Pow(player.localPosition.x, 2) / Mathf.Pow(300, 2) * 7 + 4 && spawnPos.x > 20)
            {
                selectedWorld.enemyPool.spawnRandomGo(c.position);
            }
        });

        List<Transform> shieldSpawnPos = tower.GetComponentsInChildren<Transform>().Where(t => t.CompareTag("ShieldSpawnPos")).ToList();
        shieldSpawnPos.ForEach(c =>
        {
            // ShieldSpawnPos slots use the same roll and distance rule but draw from the secondary
            // enemy pool.
            if (UnityEngine.Random.Range(0, 10) < Mathf.Pow(player.localPosition.x, 2) / Mathf.Pow(300, 2) * 7 + 4 && spawnPos.x > 20)
            {
                selectedWorld.secondaryEnemyPool.spawnRandomGo(c.position);
                Debug.Log("SPAWNED SHIELDER");
            }
        });

        int randomCoinSpawnPos = UnityEngine.Random.Range(1, 3);

    }

    public void gameOver()
    {
        // The high score is read before any save, so the game-over screen and the comparison below
        // both see the previous best.
        int highScore = Singleton<MainManager>.Instance.getHighscoreResult(selectedWorldID);
        playerClass.getComboScore();
        Debug.Log("HIGH SCORE IS " + Singleton<MainManager>.Instance.getHighscoreResult(selectedWorldID));
        StartCoroutine(displayGameOverUI(0.1f, highScore, score));
        if (highScore < score)
        {
            if(score > 150)
            {
                //Show Dialog
                UniRate.Instance.LogEvent(true);
            }
            
            // The score is only saved if it is below 1.1 times distance + 20 per kill + combo
            // total. A distance, kill and combo sum of 0 fails the check.
            if (score / ((int)player.localPosition.x + enemykillCount * 20 + comboTotal) < 1.1)
            {
                // With distance 100, 2 kills and a combo total of 10, the divisor is 150. A score
                // of 160 (ratio about 1.07) is saved; 170 (about 1.13) is not.
                Singleton<MainManager>.Instance.setHighscoreResult(selectedWorldID, (int)score, "jido7901212eupy8dwjnioXOJIODAWUHBIdawjopwdaok2");
                Debug.Log("SAVED SCORE:   " + Singleton<MainManager>.Instance.getHighscoreResult(selectedWorldID));
            }else
                Debug.Log("FALSE HIGHSCORE");
        }
            
    

        //adds to stats no matter what score he has
        Singleton<MainManager>.Instance.addStats(enemykillCount, 1, (int)player.localPosition.x, playerClass.amountDashes, playerClass.amountJumps, 1, (int)score);

        // Runs on every game over, after the high-score and stats updates, whatever the score.
        Singleton<MainManager>.Instance.saveState("jido7901212eupy8dwjnioXOJIODAWUHBIdawjopwdaok");

        // The score thresholds add up: a world 0 score of 300 submits the 50, 150 and 300
        // achievements. Each world reports its stored high score, not this run's score.
        switch (selectedWorldID)
        {
            case 0:
                if (score >= 50)
                {
                    Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_1");
                    Debug.Log("score over 50");
                }
                if (score >= 150)
                {
                   Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_2");
                }
                if (score >= 300)
                {
                   Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_3");
                }
                if (score >= 500)
                {
                    Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_4");
                }
                if (score >= 1500)
                {
                    Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_5");
                }

                Social.ReportScore(Singleton<MainManager>.Instance.getHighscoreResult(0), "LEADERBOARD_ID_PLACEHOLDER_1", success => { });

                break;
            case 1:
                if (score >= 200)
                {
                    Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_6");
                }
                if (score >= 500)
                {
                    Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_7");
                }
                if (score >= 1500)
                {
                    Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_8");
                }
                Social.ReportScore(Singleton<MainManager>.Instance.getHighscoreResult(1), "LEADERBOARD_ID_PLACEHOLDER_2", success => { });

                break;
            case 2:
                if (score >= 200)
                {
                    Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_9");
                }
                if (score >= 500)
                {
                    Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_10");
                }
                if (score >= 1500)
                {
                    Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_11");
                }
                Social.ReportScore(Singleton<MainManager>.Instance.getHighscoreResult(2), "LEADERBOARD_ID_PLACEHOLDER_3", success => { });

                break;

        }

        // The bounds are strict, so 5 kills earns nothing and 6 kills earns the first achievement.
        if (enemykillCount > 5)
        {
            Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_12");
        }
        if (enemykillCount > 15)
        {
            Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_13");
        }
        if (enemykillCount > 30)
        {
            Singleton<OnlineManager>.Instance.SubmitAchievementProgress("ACHIEVEMENT_ID_PLACEHOLDER_14");
        }

        // Only runs scoring above 70 count toward round, which paces the ads.
        if (score > 70)
            round++;

        // An ad is considered on every sixth counted round. Range(1,10) gives 1 to 9, so 6 in 9
        // rolls show the regular ad and return early, skipping finishSession. Other rolls queue
        // activateChristmasAd and carry on.
        if(score > 70 && round != 0 && round % 6 == 0 && MainManager.Instance.adsEnabled == true)
        {
            if (UnityEngine.Random.Range(1, 10) < 7)
            {
                StartCoroutine(activateAd(0.4f));
                return;
            }
            else
                StartCoroutine(activateChristmasAd(0.4f));
        }

        if (!AdUtils.getIsRemoveAd())
        {
            AdUtils.finishSession();
        }
    }

    IEnumerator activateAd(float time)
    {
        yield return new WaitForSeconds(time);
        Singleton<AdsManager>.Instance.ShowAd();
    }

    IEnumerator displayGameOverUI(float time, int worldHS, float scored)
    {
        yield return new WaitForSeconds(time);
        ui.gameOver((int)scored, worldHS < score);

    }

    IEnumerator activateChristmasAd(float time)
    {
        yield return new WaitForSeconds(time);
        Singleton<UIManager>.Instance.displayChristmasAd();

    }

    /// <summary>
    /// If fromStart is true and the tutorial has been played, only the skin select is shown and
    /// nothing is cleared. The level is rebuilt later through StartGame's resetSpawn(false).
    /// </summary>
    public void resetSpawn(bool fromStart)
    {
        latestSpawnPos = 0;
        latestSpawnedTowerPos = 0;
        if (fromStart)
        {
            if (!hasPlayed)
            {
                ui.setTut(true);
                playerClass.Respawn(hasPlayed);

            }
            else
            {
                ui.setSkinSelect();
                ui.gameOverFalse();
                return;
            }

        }
        else
        {
            playerClass.Respawn();
        }

        
        Debug.Log("trying to reset");

        // Every child of this object is destroyed outright, and the four pools are then emptied
        // with despawnAll.
        foreach (Transform evn in transform)
        {
            Destroy(evn.gameObject);
        }

        selectedWorld.towerPool.despawnAll();
        selectedWorld.enemyPool.despawnAll();
        selectedWorld.secondaryEnemyPool.despawnAll();
        selectedWorld.enviromentPool.despawnAll();

        ui.gameOverFalse();
        // Reset together with score, so the first frame after respawn does not add the jump from
        // the old position.
        latestPos = 0;
        score = 0;
        comboTotal = 0;
        enemykillCount = 0;
        playerClass.amountDashes = 0;
        playerClass.amountJumps = 0;

        Singleton<UIManager>.Instance.comboMeter.activate(false);


        //Spawns initial enviroment
        Spawn(0);
        SpawnTower(10);
        musicInGame.Play();
        musicMenu.Stop();



    }

    public void tutorialFinished()
    {
        ui.setTut(false);
        hasPlayed = true;
        playerClass.Respawn(hasPlayed);
    }

    public void killedEnemy()
    {
        enemykillCount++;
        // These 20 points match the per-kill allowance in gameOver's high-score check.
        score += 20;   
        Debug.Log("killedEnemy and enemy");
    }

    public void gotCombo(int combo)
    {
        comboTotal += combo;
        // Added to both totals so the high-score check allows for combo points.
        score += combo;

        Debug.Log("Go combo of score: " + combo);
    }

    public void setWorld(int worldID)
    {
        selectedWorldID = worldID;
        if (selectedWorldID != worldID)
        {
            ui.loadingScr();
            StartCoroutine(setWorldNextFrame(worldID));
        }
        else
        {
            // The coroutine swaps the world one frame later, so resetSpawn here still works on the
            // current selectedWorld and its pools.
            ui.loadingScr();
            StartCoroutine(setWorldNextFrame(worldID));
            resetSpawn(true);
        }

        // Opens an ad session, which gameOver may close with finishSession.
        if (!AdUtils.getIsRemoveAd())
        {
            AdUtils.startSession();
        }

    }

    IEnumerator setWorldNextFrame(int worldID)
    {
        yield return 0;
        
        Destroy(selectedWorld.cameraBG);
        Destroy(selectedWorld.gameObject);
        
        // worldID indexes worlds directly, and an id outside the list throws from ElementAt.
        worldSpawner prefab = worlds.ElementAt(worldID);
        selectedWorld = Instantiate(prefab.gameObject, Vector3.zero, Quaternion.identity).GetComponent<worldSpawner>();
        selectedWorld.gameObject.SetActive(true);
        // The background is cloned apart from the world and parented at local zero under the
        // MainManager audio object, so it moves with that object.
        selectedWorld.cameraBG = Instantiate(prefab.cameraBG, Vector3.zero, Quaternion.identity);
        selectedWorld.cameraBG.SetActive(true);
        selectedWorld.cameraBG.transform.parent = MainManager.Instance.audio.transform;
        selectedWorld.cameraBG.transform.localPosition = Vector3.zero;
    }
    
    

}
