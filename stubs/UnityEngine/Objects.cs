// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform and the script attributes): activation with Awake/OnEnable, messages,
// cloning with Instantiate, deferred Destroy and Unity's "destroyed equals null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type[] types;
		public RequireComponent(Type type) { types = new[] { type }; }
		public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
	}
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// The min and max arguments are dropped in this stub, whereas Unity's RangeAttribute keeps
	/// them in its min and max fields.
	/// </summary>
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get => objectName; set => objectName = value; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;

		public static T Instantiate<T>(T original) where T : Object => Clone.Of(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone.Of(original, position, rotation);
		public static void Destroy(Object obj, float t = 0) => EngineLoop.Destroy(obj, t);

		public static Object FindObjectOfType(Type type) =>
			EngineLoop.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name = "New Game Object", params Type[] types)
		{
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineLoop.objects.Add(this);
			foreach (Type type in types.Where(t => t != typeof(RectTransform)))
				AddComponent(type);
		}

		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) EngineLoop.Activate(this);
			if (was && !activeInHierarchy) EngineLoop.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
				foreach (Type needed in req.types.Where(t => GetComponent(t) is null))
					AddComponent(needed);
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			Clone.SetSerializedDefaults(c);
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				EngineLoop.behaviours.Add(mb);
				if (activeInHierarchy) EngineLoop.Awaken(mb);
			}
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(GameObject g, List<T> found, bool includeInactive)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			found.AddRange(g.components.OfType<T>());
			foreach (Transform child in g.transform)
				Collect(child.gameObject, found, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t is not null; t = t.parent)
				if (t.gameObject.GetComponent<T>() is T c) return c;
			return default;
		}

		public bool CompareTag(string value) => tag == value;

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
					received |= EngineLoop.Call(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Only an exact name match is found in this stub; Unity's GameObject.Find also treats a
		/// name containing '/' as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public bool CompareTag(string value) => gameObject.CompareTag(value);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			// Setting enabled to false calls no OnDisable in this stub, whereas Unity calls
			// OnDisable on a script that was enabled on an active object.
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb && value && mb.awoken && gameObject.activeInHierarchy)
					EngineLoop.Call(mb, "OnEnable", null);
			}
		}
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value is null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
		}

		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 position
		{
			get => parent is null ? localPosition : parent.TransformPoint(localPosition);
			set
			{
				if (parent is null) { localPosition = value; return; }
				Vector3 p = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
				localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get => parent is null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles
		{
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		/// <summary>
		/// Here anchoredPosition is just the x and y of localPosition, whereas Unity measures it
		/// from the anchors' reference point.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		/// <summary>
		/// This rect is always centred on the object and sized by sizeDelta alone; Unity's rect
		/// also follows the pivot.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}

	/// <summary>Instantiate's copy of a tree: serialized fields are copied, references inside the tree point at the copy.</summary>
	static class Clone
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static T Of<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Tree(source, null, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) { copy.transform.localPosition = position.Value; copy.transform.localRotation = rotation.Value; }
			foreach (var pair in map.ToList().Where(p => p.Key is Component && p.Key is not Transform))
				CopyFields(pair.Key, pair.Value, map);
			copy.SetActive(source.activeSelf);
			return (T)map[original];
		}

		static GameObject Tree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			copy.tag = source.tag;
			copy.SetActive(false);
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (source.transform is RectTransform rt) ((RectTransform)copy.transform).sizeDelta = rt.sizeDelta;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Where(c => c is not Transform))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				if (n is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
				map[c] = n;
			}
			foreach (Transform child in source.transform)
				Tree(child.gameObject, copy.transform, map).SetActive(child.gameObject.activeSelf);
			return copy;
		}

		static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					yield return f;
		}

		/// <summary>Engine components keep all their state; scripts keep their public fields.</summary>
		static bool Serialized(FieldInfo f) =>
			!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic)
			&& f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(MonoBehaviour) && f.DeclaringType != typeof(Object);

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in AllFields(from.GetType()).Where(Serialized))
				f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
					return arr;
				case IList list when value.GetType().IsGenericType:
					IList copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) copy.Add(Remap(item, map));
					return copy;
			}
			Type type = value.GetType();
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type))
			{
				object copy = Activator.CreateInstance(type);
				foreach (FieldInfo f in AllFields(type)) f.SetValue(copy, Remap(f.GetValue(value), map));
				return copy;
			}
			return value;
		}

		/// <summary>Unity's defaults for a new script: empty lists and arrays, "" strings, new [Serializable] classes.</summary>
		internal static void SetSerializedDefaults(Component c)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly) return;
			foreach (FieldInfo f in AllFields(c.GetType()).Where(f => f.IsPublic && !f.IsInitOnly && f.GetValue(c) == null))
			{
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
				else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
			}
		}
	}
}
