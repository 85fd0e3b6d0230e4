/*
 * Builds the whole game scene in code under one root that stays inactive until every reference is
 * filled: a following camera, the main and spawn managers, the knight with its skins and sounds, a
 * parallax background, three pooled worlds plus the live one, the service managers, the ten skins
 * and the UI. Template objects go under a separate Prefabs object that is left inactive: skin
 * animators, ground, towers, enemies, arrows and the pooled worlds' skies. Skins are described by
 * parallel tables indexed by skin id, which BuildSkin and the skin window both read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The game scene, built in code as the scene file would hold it: camera, background, managers, the knight,
/// three worlds with their pools, and every screen of the UI, with the buttons wired as the scene wires them.
/// Art is blank: sprites are plain renderers.
/// </summary>
public partial class GameScene
{
	public MainManager main;
	public SpawnManager spawn;
	public Knight knight;
	public UIManager ui;
	public Purchaser purchaser;
	public GameObject prefabs;

	/// <summary>
	/// Skin tables indexed by skin id; each must keep ten entries, since BuildSkin and the skin
	/// window's rows read them for ids 0 to 9.
	/// </summary>
	static readonly string[] skinNames = { "原装款式", "上传的照片", "维京人", "暗影领主", "黑暗骑士", "海盗", "火焰骑士", "死亡领主", "兽人勇士", "冰霜骑士" };
	/// <summary>
	/// A goal of 0 means no unlock goal: the skin gets an empty unlock description, and its
	/// skin-window row gets a target of 1.
	/// </summary>
	static readonly int[] goals = { 0, 0, 5000, 100, 100000, 15000, 0, 0, 1500, 0 };
	/// <summary>
	/// A non-empty store ID makes a skin buyable; here that is ids 6, 7 and 9.
	/// </summary>
	static readonly string[] buyIDs = { "", "", "", "", "", "", "com.examplestudio.dashyknight.fireknight", "com.examplestudio.dashyknight.deathskin", "", "com.examplestudio.dashyknight.iceknight" };
	// Carousel order; the tenth child is hidden by the carousel, so the secret skin 1 sits there.
	static readonly int[] carouselOrder = { 0, 2, 3, 4, 5, 6, 7, 8, 9, 1 };

	public static GameScene Build()
	{
		var s = new GameScene();
		var root = new GameObject("Scene");
		// Kept inactive while building, so components added below wake only when the root is
		// switched on, with their fields already set.
		root.SetActive(false);
		// Must exist before BuildKnight and BuildWorld, which place skin animators, ground,
		// towers, enemies, arrows and spare skies under it.
		s.prefabs = new GameObject("Prefabs");
		s.prefabs.SetActive(false);
		Transform r = root.transform;

		Camera cam = Add<Camera>("Main Camera", r, 0, 2);
		var listener = cam.gameObject.AddComponent<AudioListener>();
		var follow = cam.gameObject.AddComponent<SmoothFollow>();
		follow.height = 2;
		follow.cameraOffset = new Vector3(-4, 0, 10);
		cam.gameObject.AddComponent<Pixelation>().renderTexture = new RenderTexture(300, 200, 0);

		s.main = Add<MainManager>("MainManager", r);
		s.spawn = Add<SpawnManager>("SpawnManager", r);
		// The camera's follow target and the spawn manager's player are both this knight's
		// transform.
		s.knight = s.BuildKnight(r);
		follow.target = s.knight.transform;

		var background = Add<Parallax>("Background", r);
		background.parallaxSpeed = 0.5f;
		var hills = Add<SpriteRenderer>("Hills", background.transform, 0, 3);
		hills.transform.localScale = new Vector3(20, 6, 1);
		hills.gameObject.AddComponent<ParallaxElem>().parallaxCamera = cam;
		// The button holds the UIManager method name setWorldSelect; its target object is assigned
		// once the UI is built.
		var playButton = Add<UIButton2>("PlayButton", r, -5, 5);
		playButton.method = "setWorldSelect";
		playButton.tweenProperties.Scale = new Vector3(1.2f, 1.2f, 1);
		playButton.tweenProperties.Color = Color.gray;

		AudioSource musicMenu = Add<AudioSource>("MenuMusic", cam.transform);
		AudioSource musicInGame = Add<AudioSource>("GameMusic", cam.transform);
		s.spawn.musicMenu = musicMenu;
		s.spawn.musicInGame = musicInGame;
		s.spawn.player = s.knight.transform;
		// Three pooled worlds, ids 0 to 2, parented under Prefabs; with no camera passed, their
		// skies go under Prefabs too.
		s.spawn.worlds = Enumerable.Range(0, 3).Select(i => s.BuildWorld(i, s.prefabs.transform, null)).ToList();
		// A separate world 0 built under the root, with its sky parented to the camera, so it is
		// not one of the three list entries.
		s.spawn.selectedWorld = s.BuildWorld(0, r, cam.transform);

		s.purchaser = Add<Purchaser>("IAP", r);
		Add<OnlineManager>("OnlineManager", r);
		Add<AdsManager>("AdsManager", r);
		Add<UniRate>("UniRate", r);

		s.main.audio = listener;
		s.main.knight = s.knight;
		s.main.IAPManager = s.purchaser;
		s.main.music = new List<AudioSource> { musicMenu, musicInGame };
		// Built from the knight's five audio sources, so BuildKnight must already have run.
		s.main.soundEffects = new List<AudioSource> { s.knight.audioDash, s.knight.audioJump, s.knight.audioKill, s.knight.audioDeath, s.knight.audioRun };
		Transform skins = Node("SkinCollection", r).transform;
		s.main.skinCollection = Enumerable.Range(0, 10).Select(i => BuildSkin(i, skins)).ToList();

		// Comes after the managers and the purchaser exist, since BuildCharSelect copies purchaser
		// into the buy panel while building.
		s.ui = s.BuildUi(r);
		s.main.ui = s.ui;
		s.spawn.ui = s.ui;
		playButton.target = s.ui.gameObject;
		s.ui.knight = s.knight;

		// Switching the root on last wakes every component at once with all cross references set.
		root.SetActive(true);
		return s;
	}

	static Skin BuildSkin(int id, Transform parent)
	{
		Skin skin = Add<Skin>("Skin" + id, parent);
		skin.id = id;
		skin.skinName = skinNames[id];
		skin.description = skinNames[id] + "。";
		skin.goalToUnlock = goals[id];
		skin.unlockDescription = goals[id] > 0 ? "目标: " + goals[id] : "";
		skin.buyID = buyIDs[id];
		// Id 0 is always defaultUnlocked; id 2 has goal 5000 and no store ID, so it is unlockable
		// with a description ending in 5000; id 6 has a store ID, so it is buyable with an empty
		// unlock description.
		skin.howToGetIt = id == 0 ? Skin.UnlockFactor.defaultUnlocked : buyIDs[id].Length > 0 ? Skin.UnlockFactor.buyable : Skin.UnlockFactor.unlockable;
		return skin;
	}

	Knight BuildKnight(Transform parent)
	{
		GameObject go = Node("Knight", parent);
		go.AddComponent<CharacterController2D>();
		Knight k = go.AddComponent<Knight>();
		// The circle collider is fetched, not added, so one of the two components added above must
		// bring it; its centre is raised half a unit.
		go.GetComponent<CircleCollider2D>().offset = new Vector2(0, 0.5f);
		// The sensor is a trigger box spanning local y 0 to 1.2, with a trigger helper on it.
		Box("Sensor", go.transform, "Untagged", 0, 0.6f, 0.6f, 1.2f).gameObject.AddComponent<CC2DTriggerHelper>();
		k.combo = 1;
		k.skinGO = Node("SkinHolder", go.transform).transform;
		k.flash = Add<Animator>("Flash", go.transform);
		// Ten skin animators, one per skin id, each with its own audio source; they live under
		// Prefabs, not under SkinHolder.
		k.Skins = Enumerable.Range(0, 10).Select(i =>
		{
			Animator skin = Add<Animator>("KnightSkin" + i, prefabs.transform);
			skin.gameObject.AddComponent<AudioSource>();
			return skin;
		}).ToList();
		Transform sounds = Node("Sounds", go.transform).transform;
		k.audioDash = Add<AudioSource>("Dash", sounds);
		k.audioJump = Add<AudioSource>("Jump", sounds);
		k.audioKill = Add<AudioSource>("Kill", sounds);
		k.audioDeath = Add<AudioSource>("Death", sounds);
		k.audioRun = Add<AudioSource>("Run", sounds);
		return k;
	}

	/// <summary>
	/// A null camera puts the sky under Prefabs; each call builds fresh ground, tower, enemy and
	/// arrow templates for its world.
	/// </summary>
	worldSpawner BuildWorld(int id, Transform parent, Transform camera)
	{
		worldSpawner w = Add<worldSpawner>("WorldSpawner" + id, parent);
		w.spawnDistance = 25;
		w.distanceBetweenEvn = 20;
		w.towerSpawnDistance = 30;
		w.enviromentPool = BuildPool("Scenery", w.transform, 5, Scenery(id));
		// Up to eight towers, each with an enemy and a shielder, are alive at once: from 20 behind the knight
		// to spawnDistance ahead at gaps as small as 6.5, and the one placed past that.
		w.towerPool = BuildPool("Towers", w.transform, 8, Tower());
		// The enemy pool holds two templates, a melee enemy and an archer; shielders get 8, as
		// many as the towers.
		w.enemyPool = BuildPool("Enemies", w.transform, 4, Enemy("Melee", true), Archer());
		w.secondaryEnemyPool = BuildPool("Shielders", w.transform, 8, Enemy("Shielder", false));
		w.cameraBG = Add<SpriteRenderer>("Sky" + id, camera ?? prefabs.transform, 0, 0).gameObject;
		return w;
	}

	static Pool BuildPool(string name, Transform parent, int amount, params GameObject[] gos)
	{
		Pool pool = Add<Pool>(name, parent);
		pool.eachTowerAmount = amount;
		pool.gosToSpawn = gos.ToList();
		return pool;
	}

	GameObject Scenery(int world)
	{
		GameObject go = Node("Ground" + world, prefabs.transform);
		go.AddComponent<Tower>();
		go.AddComponent<SpriteRenderer>();
		// A 20-wide barrier floor spanning local y -1 to 0, so its top is at the ground node's
		// origin.
		Box("Floor", go.transform, "Barrier", 0, -0.5f, 20, 1);
		// The last world has spikes on its ground; a dash or a jump gets the knight over them.
		if (world == 2) Box("Spikes", go.transform, "EnviromentKill", 9, 0.25f, 0.6f, 0.5f);
		return go;
	}

	GameObject Tower()
	{
		GameObject go = Node("Tower", prefabs.transform);
		go.AddComponent<Tower>();
		go.AddComponent<SpriteRenderer>();
		// Tagged markers: SpawnPos one unit below the tower's origin, ShieldSpawnPos six units to
		// its right.
		Node("SpawnPos", go.transform, 0, -1).tag = "SpawnPos";
		Node("ShieldSpawnPos", go.transform, 6, -1).tag = "ShieldSpawnPos";
		// A 1 by 3 barrier wall spanning local y 1 to 4.
		Box("Wall", go.transform, "Barrier", 0, 2.5f, 1, 3);
		return go;
	}

	/// <summary>
	/// Shared by every enemy kind: the enemy component, an Enemy-tagged body trigger, a 2 by 2
	/// EnemyHitbox trigger and a death sprite.
	/// </summary>
	T EnemyParts<T>(string name, out GameObject go) where T : Enemy
	{
		go = Node(name, prefabs.transform);
		T e = go.AddComponent<T>();
		e.trigger = Box("Body", go.transform, "Enemy", 0, 0.8f, 0.6f, 1.6f);
		e.hitBox = Box("Hitbox", go.transform, "EnemyHitbox", 0, 1, 2, 2);
		e.deathsprite = Add<SpriteRenderer>("DeathSprite", go.transform);
		// The points sprite is a separate node under Prefabs rather than a child of the enemy,
		// with its own rigidbody.
		e.pointsGainSprite = Node("Points", prefabs.transform);
		e.pointsGainSprite.AddComponent<SpriteRenderer>();
		e.pointsGainSprite.AddComponent<Rigidbody2D>();
		return e;
	}

	GameObject Enemy(string name, bool attacks)
	{
		// The returned component is not needed here; the object comes back through go.
		EnemyParts<Enemy>(name, out GameObject go);
		if (attacks)
		{
			var trigger = go.AddComponent<EnemyMeleeAnimatorTrigger>();
			trigger.animator = Add<Animator>("Sprite", go.transform);
			// The attack zone spans local x from -4 to 0, the enemy's left side.
			Box("AttackZone", go.transform, "EnemyAttackTrigger", -2, 1, 4, 2);
		}
		return go;
	}

	GameObject Archer()
	{
		EnemyShootingArrow archer = EnemyParts<EnemyShootingArrow>("Archer", out GameObject go);
		archer.bow = Node("Bow", go.transform, 0, 1.2f);
		// Each archer gets its own arrow object, made under Prefabs.
		archer.arrowPrefab = Arrow(prefabs.transform).gameObject;
		return go;
	}

	static Arrow Arrow(Transform parent)
	{
		Arrow arrow = Add<Arrow>("Arrow", parent);
		arrow.tag = "Arrow";
		arrow.trail = arrow.gameObject.AddComponent<TrailRenderer>();
		BoxCollider2D box = arrow.gameObject.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.6f, 0.1f);
		box.isTrigger = true;
		return arrow;
	}
}
