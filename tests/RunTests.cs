/*
 * Plays runs in world 0 and checks movement, combat, spawning and game over. Tests start a scene,
 * end the tutorial with Kit.Play, then steer the knight by key presses and touches or call its
 * trigger handler directly, advancing frames between steps; Take places pooled enemies and towers
 * at chosen x, and Die forces a death at a set position and score.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	/// <summary>
	/// Finds an inactive pooled clone of the named prefab, places it at x on the ground line and
	/// activates it; First throws if none is free.
	/// </summary>
	static GameObject Take(Pool pool, string name, float x)
	{
		GameObject go = pool.instantiatedGos.First(g => !g.activeSelf && g.name == name + "(Clone)");
		go.transform.position = new Vector3(x, 0);
		go.SetActive(true);
		return go;
	}

	static void Dash(int times)
	{
		for (int i = 0; i < times; i++)
		{
			Input.PressKey(KeyCode.F);
			Host.Frames(20);
		}
	}

	[Fact]
	public void KnightRunsJumpsAndDashesWhileTheWorldSpawnsAround()
	{
		GameScene s = Kit.Game();
		Kit.Play(s);
		Transform knight = s.knight.transform;
		Host.Frames(60);
		// Sixty frames carry the knight between 4 and 6 units, and the score tracks the whole part
		// of its x.
		Assert.InRange(knight.position.x, 4, 6);
		Assert.Equal((int)knight.position.x, (int)s.spawn.score);

		Input.PressKey(KeyCode.Space);
		Host.Frames(10);
		Assert.True(knight.position.y > 0.5f);
		// A touch on the left of the screen while airborne is a second jump; one on the right, at
		// x 1800, dashes at once with immunity that is gone within 30 frames.
		Input.BeginTouch(new Vector2(100, 500));
		Host.Frames(1);
		Assert.Equal(2, s.knight.jumpMultiCurrent);
		int dashes = s.knight.amountDashes;
		// Three F presses three frames apart add only two dashes.
		for (int i = 0; i < 3; i++) { Input.PressKey(KeyCode.F); Host.Frames(3); }
		Assert.Equal(dashes + 2, s.knight.amountDashes);
		Host.Frames(60);
		Assert.Equal(0, knight.position.y);

		float before = knight.position.x;
		Input.BeginTouch(new Vector2(1800, 500));
		Host.Frames(1);
		Assert.True(s.knight.immune);
		Assert.True(knight.position.x - before > 1);
		Host.Frames(30);
		Assert.False(s.knight.immune);

		// After 30 dashes the knight is alive past x 200; towers ahead exist, towers more than 21
		// behind and enemies more than 16 behind are gone, and camera and background follow.
		Dash(30);
		Assert.Equal(Knight.playerState.Alive, s.knight.state);
		float x = knight.position.x;
		Assert.True(x > 200);
		var towers = s.spawn.selectedWorld.towerPool.instantiatedGos;
		Assert.Contains(towers, t => t.activeSelf && t.transform.position.x > x);
		Assert.DoesNotContain(towers, t => t.activeSelf && x - t.transform.position.x > 21);
		Assert.DoesNotContain(s.spawn.selectedWorld.enemyPool.instantiatedGos, g => g.activeSelf && x - g.transform.position.x > 16);
		Assert.Contains(s.spawn.selectedWorld.enviromentPool.instantiatedGos, g => g.activeSelf && g.transform.position.x > x);
		Assert.InRange(s.main.audio.transform.position.x, x - 10, x + 10);
		Assert.InRange(GameObject.Find("Background").transform.position.x, s.main.audio.transform.position.x - 21, s.main.audio.transform.position.x + 21);
	}

	[Fact]
	public void DashKillsAnEnemyAndTouchingOneKillsTheKnight()
	{
		GameScene s = Kit.Game();
		Kit.Play(s);
		Pool enemies = s.spawn.selectedWorld.enemyPool;
		GameObject melee = Take(enemies, "Melee", 6);
		// A melee enemy at x 6 starts its attack within 30 frames; a dash kills it, counts the
		// kill, lifts the score at least 19 above x and shows a points popup gone after 100
		// frames.
		Host.Frames(30);
		Assert.True(melee.GetComponent<EnemyMeleeAnimatorTrigger>().animator.GetBool("Attack"));
		Input.PressKey(KeyCode.F);
		Host.Frames(12);
		Assert.False(melee.activeSelf);
		Assert.Equal(1, s.spawn.enemykillCount);
		Assert.True(s.spawn.score >= s.knight.transform.position.x + 19);
		Assert.True(s.knight.flash.GetBool("Flash"));
		Assert.True(Kit.Active("Points(Clone)"));
		Host.Frames(100);
		Assert.False(Kit.Active("Points(Clone)"));

		Take(enemies, "Melee", s.knight.transform.position.x + 4);
		Host.Frames(60);
		Assert.Equal(Knight.playerState.Dead, s.knight.state);
	}

	[Fact]
	public void TriggersKillWithoutImmunityAndHitboxesOnlyWithIt()
	{
		// Each killing tag is tried with and without immunity on a fresh scene, passing the
		// prefab's collider straight to the trigger handler after one frame.
		foreach (string tag in new[] { "Enemy", "Arrow", "EnviromentKill" })
			foreach (bool immune in new[] { false, true })
			{
				GameScene s = Kit.Game();
				Kit.Play(s);
				s.knight.immuneTime = immune ? 10 : 0;
				Host.Frames(1);
				Collider2D col = s.prefabs.GetComponentsInChildren<Collider2D>(true).First(c => c.CompareTag(tag));
				s.knight.GetComponent<CharacterController2D>().OnTriggerEnter2D(col);
				Assert.Equal(immune ? Knight.playerState.Alive : Knight.playerState.Dead, s.knight.state);
			}

		GameScene run = Kit.Game();
		Kit.Play(run);
		GameObject melee = Take(run.spawn.selectedWorld.enemyPool, "Melee", 30);
		Collider2D hitbox = melee.GetComponentsInChildren<Collider2D>().First(c => c.CompareTag("EnemyHitbox"));
		// Touching an enemy hitbox without immunity leaves it enabled; with immunity it gets
		// disabled.
		run.knight.GetComponent<CharacterController2D>().OnTriggerEnter2D(hitbox);
		Assert.True(melee.GetComponent<Enemy>().hitBox.enabled);
		run.knight.immuneTime = 10;
		Host.Frames(1);
		run.knight.GetComponent<CharacterController2D>().OnTriggerEnter2D(hitbox);
		Assert.False(melee.GetComponent<Enemy>().hitBox.enabled);
	}

	[Fact]
	public void ComboGrowsPerKillUpToTheCapAndScoresWhenItsTimerEnds()
	{
		GameScene s = Kit.Game();
		Kit.Play(s);
		s.knight.immuneTime = 100;
		Host.Frames(1);
		var controller = s.knight.GetComponent<CharacterController2D>();
		// Eight hitbox kills in a row, alternating melee and archer, leave the combo at 1.15 to
		// the sixth, about 2.313; when its timer ends within 60 frames it resets to 1, shows +105
		// and adds more than 105.
		foreach (GameObject e in Enumerable.Range(0, 8).Select(i => Take(s.spawn.selectedWorld.enemyPool, i % 2 == 0 ? "Melee" : "Archer", 50 + i)))
			controller.OnTriggerEnter2D(e.GetComponent<Enemy>().hitBox);
		Assert.Equal(Mathf.Pow(1.15f, 6), s.knight.combo, 3);
		Assert.True(s.ui.comboMeter.meter.activeSelf);
		float score = s.spawn.score;
		Host.Frames(60);
		Assert.Equal(1, s.knight.combo);
		Assert.Equal("+105", s.ui.comboMeter.scoreText.text);
		Assert.True(s.spawn.score - score > 105);
	}

	[Fact]
	public void ArchersShootArrowsThatStopAtBarriers()
	{
		GameScene s = Kit.Game();
		Kit.Click("Start", "World0");
		Host.Frames(3);
		// The knight stays in the tutorial here; the tower at (5,1) stands between the start and
		// an archer at x 8.
		Take(s.spawn.selectedWorld.towerPool, "Tower", 5).transform.position = new Vector3(5, 1);
		EnemyShootingArrow archer = null;
		Assert.DoesNotContain("ERROR", Kit.Log(() => archer = Take(s.spawn.selectedWorld.enemyPool, "Archer", 8).GetComponent<EnemyShootingArrow>()));
		bool fired = false;
		// Up to 300 frames: an arrow counts as fired once it is active with a Rigidbody2D, and the
		// loop stops when it is switched off, which must happen at x 4 to 6, by the tower.
		for (int i = 0; i < 300; i++)
		{
			Host.Frames(1);
			fired |= archer.currentArrow != null && archer.currentArrow.GetComponent<Rigidbody2D>() != null && archer.currentArrow.gameObject.activeSelf;
			if (fired && !archer.currentArrow.gameObject.activeSelf) break;
		}
		Assert.True(fired);
		Assert.False(archer.currentArrow.gameObject.activeSelf);
		Assert.InRange(archer.currentArrow.transform.position.x, 4, 6);
	}

	[Fact]
	public void TowersNearTheStartStayEmptyAndPoolsHandOutOnlyInactiveObjects()
	{
		GameScene s = Kit.Game();
		Kit.Play(s);
		Host.Frames(30);
		Pool enemies = s.spawn.selectedWorld.enemyPool;
		// Nothing is spawned at x 20 or less; then each free enemy is handed out once, none
		// already active, and one more request with none free throws NullReferenceException.
		Assert.DoesNotContain(enemies.instantiatedGos, g => g.activeSelf && g.transform.position.x <= 20);

		var active = enemies.instantiatedGos.Where(g => g.activeSelf).ToList();
		int free = enemies.instantiatedGos.Count - active.Count;
		var handed = Enumerable.Range(0, free).Select(i => enemies.spawnRandomGo(new Vector2(300 + i, 0))).ToList();
		Assert.Equal(free, handed.Distinct().Count());
		Assert.Empty(handed.Intersect(active));
		Assert.Throws<System.NullReferenceException>(() => enemies.spawnRandomGo(Vector2.zero));
		enemies.despawnAll();
		Assert.DoesNotContain(enemies.instantiatedGos, g => g.activeSelf);
	}

	[Fact]
	public void GameOverStoresTheBestSavesAndShowsTheScreen()
	{
		string data = Kit.NewData();
		GameScene s = Kit.Game(data);
		Kit.Play(s);
		// Up to 3000 frames until the knight dies, then 10 for the screen; the first run is a new
		// best stored for world 0, in the save, the round count and the leaderboard file.
		for (int i = 0; i < 3000 && s.knight.state == Knight.playerState.Alive; i++) Host.Frames(1);
		Host.Frames(10);
		int score = (int)s.spawn.score;
		Assert.True(Kit.Active("GameOver"));
		Assert.True(Kit.Active("GameOverRemoveAds"));
		Assert.Equal(score.ToString(), s.ui.gameOverScreen.scoreValue.text);
		Assert.True(Kit.Active("NewBest"));
		Assert.Equal(score, s.main.getHighscoreResult(0));
		Assert.Contains("\"worldHS\":[" + score + ",0,0]", Kit.Save(data));
		Assert.Contains("\"totalRounds\":1", Kit.Save(data));
		Assert.Contains("\"LEADERBOARD_ID_PLACEHOLDER_1\":" + score, File.ReadAllText(Path.Combine(data, "playgames.json")));

		Kit.Click("Retry");
		Assert.Equal(Knight.playerState.Alive, s.knight.state);
		Assert.Equal(0, s.spawn.score);
		Assert.False(Kit.Active("GameOver"));
		for (int i = 0; i < 3000 && s.knight.state == Knight.playerState.Alive; i++) Host.Frames(1);
		Host.Frames(10);
		// After Retry, New best shows only if the second score is not below the first.
		Assert.Equal((int)s.spawn.score < score, !Kit.Active("NewBest"));
	}

	/// <summary>
	/// Places the knight, sets score and state, logs gameOver plus 30 frames, then resets the spawn
	/// for the next round.
	/// </summary>
	static string Die(GameScene s, float x, float score)
	{
		s.knight.transform.position = new Vector3(x, 0);
		s.spawn.score = score;
		s.knight.state = Knight.playerState.Dead;
		string log = Kit.Log(() => { s.spawn.gameOver(); Host.Frames(30); });
		s.spawn.resetSpawn(false);
		return log;
	}

	[Fact]
	public void TheBestPassesTheCheatCheckAndEverySixthLongRunShowsAnAd()
	{
		GameScene s = Kit.Game();
		Kit.Play(s);
		// A score with the wrong check string is refused, and score 0.5 at x 0.5 is flagged as
		// false.
		s.main.setHighscoreResult(0, 500, "wrong");
		Assert.Equal(0, s.main.getHighscoreResult(0));
		Assert.Contains("FALSE HIGHSCORE", Die(s, 0.5f, 0.5f));

		// 99 at x 95 and 210 at x 200 are accepted while 120 at x 50 is flagged; only the 210 best
		// prompts a rating.
		Assert.DoesNotContain("UniRate", Die(s, 95, 99));
		Assert.Equal(99, s.main.getHighscoreResult(0));
		Assert.Contains("FALSE HIGHSCORE", Die(s, 50, 120));
		Assert.Equal(99, s.main.getHighscoreResult(0));
		Assert.Contains("UniRate: [rate this game?]", Die(s, 200, 210));
		Assert.Equal(210, s.main.getHighscoreResult(0));

		// By the sixth death either the ad SDK's interstitial or the alternative ad shows, exactly
		// one, and the session finishes only when no interstitial ran.
		Die(s, 60, 60);
		Assert.Equal(3, s.spawn.round);
		Die(s, 80, 80);
		string fifth = Die(s, 80, 80);
		Assert.DoesNotContain("interstitial", fifth);
		Assert.False(Kit.Active("AltAd"));
		string sixth = Die(s, 80, 80);
		Assert.True(sixth.Contains("AdSdk: [interstitial ad]") ^ Kit.Active("AltAd"));
		Assert.Equal(sixth.Contains("interstitial"), !sixth.Contains("AdSdk: session finished"));
	}
}
