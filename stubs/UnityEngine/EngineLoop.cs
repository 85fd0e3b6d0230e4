// Stand-in for the Unity engine's player loop: Start, physics and trigger messages, pointer messages,
// Update, coroutines, LateUpdate, OnGUI, end of frame and deferred Destroy; plus Time, Input,
// Application, Screen, QualitySettings and Debug. The example host calls Reset, Frame and the Input setters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static GameObject hovered, pressed;
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		/// <summary>Set by Application.Quit; the host stops when it sees it.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Drops the whole scene and starts a new one with the given data folder.</summary>
		public static void Reset(string dataPath, int seed = 1)
		{
			foreach (GameObject g in objects) g.destroyed = true;
			foreach (Component c in objects.SelectMany(g => g.components)) c.destroyed = true;
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear(); contacts.Clear();
			hovered = pressed = null;
			Time.Reset();
			Input.Reset();
			QuitRequested = false;
			Application.persistentDataPath = dataPath;
			Random.rng = new System.Random(seed);
			AudioListener.volume = 1;
			Social.Active = null;
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Frame()
		{
			// No FixedUpdate message is sent, and physics steps once per frame with deltaTime
			// rather than at fixedDeltaTime intervals as in Unity.
			Time.Advance(1f / 60f);
			foreach (MonoBehaviour mb in Live().Where(b => !b.started).ToList())
				if (Runs(mb)) { mb.started = true; Call(mb, "Start", null); }
			Physics2D.Step();
			Pointer();
			foreach (MonoBehaviour mb in Live().Where(b => b.started).ToList())
				if (Runs(mb)) Call(mb, "Update", null);
			Resume(c => c.wait is WaitForSeconds w ? Time.time >= w.until : c.wait is not WaitForEndOfFrame && c.frame < Time.frameCount);
			foreach (MonoBehaviour mb in Live().Where(b => b.started).ToList())
				if (Runs(mb)) Call(mb, "LateUpdate", null);
			foreach (MonoBehaviour mb in Live().Where(b => b.started).ToList())
				if (Runs(mb)) Call(mb, "OnGUI", null);
			Resume(c => c.wait is WaitForEndOfFrame);
			foreach (var d in pendingDestroy.Where(d => d.time <= Time.time).ToList())
			{
				pendingDestroy.Remove(d);
				DestroyNow(d.obj);
			}
			Input.EndFrame();
		}

		static IEnumerable<MonoBehaviour> Live() => behaviours.Where(b => !b.destroyed);
		static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

		internal static void Activate(GameObject g)
		{
			if (!g.activeInHierarchy) return;
			foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				if (g.activeInHierarchy) Awaken(mb);
			foreach (Transform child in g.transform)
				if (child.gameObject.activeSelf) Activate(child.gameObject);
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
			if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
		}

		internal static void Deactivate(GameObject g)
		{
			var inside = new HashSet<GameObject>(g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject));
			// Deactivation stops coroutines and clears the hover, but it sends no OnDisable, which
			// Unity sends to each enabled script that goes inactive.
			coroutines.RemoveAll(c => inside.Contains(c.owner.gameObject));
			if (hovered is not null && inside.Contains(hovered)) hovered = null;
		}

		/// <summary>Calls a script method by name (as the engine's messages do); an IEnumerator result starts as a coroutine.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find(mb.GetType(), name, arg != null);
			if (m is null) return false;
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new[] { arg is IConvertible && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg) ? Convert.ChangeType(arg, m.GetParameters()[0].ParameterType) : arg };
				if (m.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (Exception e)
			{
				Debug.LogError(e.InnerException ?? e);
			}
			return true;
		}

		/// <summary>The most derived method of that name, the overload taking the argument (or none) first.</summary>
		static MethodInfo Find(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
			for (Type t = type; t != null && found is null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1)
					.OrderBy(m => m.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
			return methods[(type, name, withArg)] = found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (c.routine.MoveNext())
				{
					c.wait = c.routine.Current;
					if (c.wait is WaitForSeconds w) w.until = Time.time + w.seconds;
					c.frame = Time.frameCount;
					if (!coroutines.Contains(c)) coroutines.Add(c);
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			coroutines.Remove(c);
		}

		static void Resume(Func<Coroutine, bool> due)
		{
			foreach (Coroutine c in coroutines.Where(due).ToList())
				if (coroutines.Contains(c) && !c.owner.destroyed) Step(c);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj is not null) pendingDestroy.Add((obj, Time.time + t));
		}

		static void DestroyNow(Object obj)
		{
			// Destroyed scripts get no OnDisable or OnDestroy message in this stub, unlike Unity,
			// which sends both.
			if (obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (Transform t in g.GetComponentsInChildren<Transform>(true))
				{
					t.gameObject.destroyed = true;
					t.gameObject.components.ForEach(c => c.destroyed = true);
					objects.Remove(t.gameObject);
				}
				g.transform.parent?.children.Remove(g.transform);
				Deactivate(g);
			}
			else if (obj is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				coroutines.RemoveAll(r => r.owner == (object)c);
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void Pointer()
		{
			if (Input.pointer is not Vector2 at) return;
			Collider2D hit = Physics2D.Colliders().FirstOrDefault(c => c.OverlapPoint(at));
			GameObject now = hit?.gameObject;
			if (now != hovered)
			{
				hovered?.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
				now?.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
				hovered = now;
			}
			hovered?.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonDown(0) && hovered is not null)
			{
				pressed = hovered;
				pressed.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
			if (!Input.GetMouseButton(0) && pressed is not null)
			{
				if (pressed == hovered) pressed.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
				pressed = null;
			}
		}

		internal static void Triggers(List<Collider2D> colliders)
		{
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
						now.Add((colliders[i], colliders[j]));
			foreach (var pair in now)
				Touch(pair, contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
				Touch(pair, "OnTriggerExit2D");
			contacts = now;
		}

		static void Touch((Collider2D a, Collider2D b) pair, string message)
		{
			bool exit = message == "OnTriggerExit2D";
			if (!exit && !(pair.a.isActiveAndEnabled && pair.b.isActiveAndEnabled)) return;
			pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
			if (exit || pair.b.isActiveAndEnabled && pair.a.isActiveAndEnabled)
				pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds, until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		/// <summary>Advances 1/60 s a frame and follows real time within a frame, so a busy wait ends.</summary>
		public static float realtimeSinceStartup => frameRealtime + (float)sinceFrame.Elapsed.TotalSeconds;
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime = 0.02f;

		static float frameRealtime;
		static readonly System.Diagnostics.Stopwatch sinceFrame = new System.Diagnostics.Stopwatch();

		internal static void Reset() { timeScale = 1; deltaTime = time = frameRealtime = 0; frameCount = 0; sinceFrame.Restart(); }

		internal static void Advance(float unscaled)
		{
			frameCount++;
			deltaTime = unscaled * timeScale;
			time += deltaTime;
			frameRealtime = realtimeSinceStartup + unscaled;
			sinceFrame.Restart();
		}
	}

	public enum KeyCode { Space, Escape, F, LeftControl, RightControl }
	public enum TouchPhase { Began }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static List<Touch> touchList = new List<Touch>();
		static int buttonsHeld, buttonsBefore;
		internal static Vector2? pointer;

		internal static void Reset() { keysDown.Clear(); touchList.Clear(); buttonsHeld = buttonsBefore = 0; pointer = null; }
		internal static void EndFrame() { keysDown.Clear(); touchList.Clear(); buttonsBefore = buttonsHeld; }

		/// <summary>Host input: a key goes down in the next frame.</summary>
		public static void PressKey(KeyCode key) => keysDown.Add(key);
		/// <summary>Host input: a touch begins at this screen position in the next frame.</summary>
		public static void BeginTouch(Vector2 screenPosition) => touchList.Add(new Touch { position = screenPosition, phase = TouchPhase.Began });
		/// <summary>Host input: the pointer at a world position with buttons held (bit 0 left, bit 1 right).</summary>
		public static void SetPointer(Vector2 world, int buttons) { pointer = world; buttonsHeld = buttons; }

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		/// <summary>
		/// This always gives 0, while Unity reads the named axis from its input settings.
		/// </summary>
		public static float GetAxis(string axisName) => 0f;
		public static Touch[] touches => touchList.ToArray();
		public static int touchCount => touchList.Count;
		public static bool GetMouseButton(int button) => (buttonsHeld & (1 << button)) != 0;
		public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && (buttonsBefore & (1 << button)) == 0;
	}

	public enum RuntimePlatform { LinuxPlayer, OSXPlayer, IPhonePlayer }

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static int targetFrameRate;
		/// <summary>
		/// These are fixed values: the player always reports Linux and never the editor, while
		/// Unity reports where it actually runs.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isPlaying => true;

		public static void Quit()
		{
			// Unity closes the player here, but this stub only sets a flag, and the frame runs on
			// until the host checks it.
			Debug.Log("Application.Quit");
			EngineLoop.QuitRequested = true;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are settable fields fixed at 1920x1080, while Unity's are read-only and follow the
		/// actual window.
		/// </summary>
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
	}
}
