// Stand-in for the Unity engine's built-in components: renderers, camera, audio and animator hold
// what the scripts set and read; 2D physics moves rigidbodies and finds overlapping colliders;
// PlayerPrefs and JsonUtility keep data as the engine does (a file in the data folder, public fields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class Material { public Color color = Color.white; }
	public class Sprite : Object { }
	public class Texture : Object { }

	public class RenderTexture : Texture
	{
		public int width, height;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Renderer : Component
	{
		public int sortingOrder;
		/// <summary>A unit square scaled by the transform.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		Material instance;
		public Material material => instance ??= new Material();
	}

	public class TrailRenderer : Renderer { public float time; }
	public class Camera : Behaviour { }

	public class AudioSource : Behaviour
	{
		public bool mute;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AudioListener : Behaviour { public static float volume = 1; }

	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetFloat(string name, float value) => parameters[name] = value;
		/// <summary>
		/// A trigger stays set until SetBool overwrites it, unlike Unity, where the animator clears
		/// a trigger once a transition uses it.
		/// </summary>
		public void SetTrigger(string name) => parameters[name] = true;
		/// <summary>Reads a bool or a trigger that was set.</summary>
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is true;
	}

	public static class GUI
	{
		public static int depth;
		/// <summary>No screen here: the texture is not drawn.</summary>
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public struct RaycastHit2D { }

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public abstract Bounds bounds { get; }
		public abstract bool OverlapPoint(Vector2 point);

		internal bool Overlaps(Collider2D other)
		{
			if (this is CircleCollider2D c && other is CircleCollider2D d)
				return Vector3.Distance(c.bounds.center, d.bounds.center) < c.Radius + d.Radius;
			if (this is CircleCollider2D || other is CircleCollider2D)
			{
				var circle = (CircleCollider2D)(this is CircleCollider2D ? this : other);
				Bounds box = (this is CircleCollider2D ? other : this).bounds;
				Vector3 p = circle.bounds.center;
				float dx = Math.Max(box.min.x - p.x, Math.Max(0, p.x - box.max.x)), dy = Math.Max(box.min.y - p.y, Math.Max(0, p.y - box.max.y));
				return dx * dx + dy * dy < circle.Radius * circle.Radius;
			}
			Bounds a = bounds, b = other.bounds;
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				// The box stays axis-aligned and ignores rotation here, while in Unity a rotated
				// object's box collider turns with it.
				return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
		public override bool OverlapPoint(Vector2 point)
		{
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float Radius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
		public override Bounds bounds => new Bounds(transform.TransformPoint(offset), new Vector3(2 * Radius, 2 * Radius, 0));
		public override bool OverlapPoint(Vector2 point) => Vector3.Distance(point, bounds.center) <= Radius;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1, gravityScale = 1;
		/// <summary>A force applied over one fixed step.</summary>
		public void AddForce(Vector2 force) => velocity += force * (Time.fixedDeltaTime / mass);
	}

	static class Physics2D
	{
		static readonly Vector2 gravity = new Vector2(0, -9.81f);

		internal static IEnumerable<Collider2D> Colliders() =>
			EngineLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled);

		internal static void Step()
		{
			foreach (Rigidbody2D body in EngineLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
			{
				// Bodies only fall and drift: they have no collision response or drag, and a solid
				// collider does not stop them as Unity's 2D physics would.
				body.velocity += gravity * (body.gravityScale * Time.deltaTime);
				body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
			}
			EngineLoop.Triggers(Colliders().ToList());
		}
	}

	public static class PlayerPrefs
	{
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Load() =>
			File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue) => Load().TryGetValue(key, out string v) ? v : defaultValue;

		public static void SetString(string key, string value)
		{
			var prefs = Load();
			prefs[key] = value;
			// Each set rewrites the file at once, while Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		/// <summary>
		/// Public properties are written and read here as well, which Unity's JsonUtility leaves
		/// out, since it handles serializable fields only.
		/// </summary>
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}

	/// <summary>The games service's front: calls go to the platform that was activated.</summary>
	public static class Social
	{
		/// <summary>
		/// Active stays null until the host sets it, so these calls throw a NullReferenceException,
		/// while Unity falls back to a default platform.
		/// </summary>
		public static ISocialPlatform Active { get; set; }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
		bool completed { get; }
	}

	public interface ISocialPlatform
	{
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Only imported by the scripts.</summary>
	public static class SceneManager { }
}

namespace UnityEngine.Rendering
{
	/// <summary>Only imported by the scripts.</summary>
	public static class GraphicsSettings { }
}
