/*
 * Helpers that create a named child object at a local position, optionally with a RectTransform,
 * and add a component, a text label, a button with an optional listener, a panel with a chosen
 * active state or a trigger box.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders use to make objects as a scene file would hold them.
/// </summary>
static class SceneKit
{
	public static GameObject Node(string name, Transform parent, float x = 0, float y = 0, params Type[] types)
	{
		var go = new GameObject(name, types);
		// Parented first, so the position set next is relative to the parent.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component =>
		Node(name, parent, x, y).AddComponent<T>();

	public static T Ui<T>(string name, Transform parent) where T : Component =>
		Node(name, parent, 0, 0, typeof(RectTransform)).AddComponent<T>();

	public static Text Label(string name, Transform parent, string text = "")
	{
		Text t = Ui<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Button Button(string name, Transform parent, UnityAction onClick)
	{
		Button b = Ui<Button>(name, parent);
		// A null listener leaves the button without one.
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static GameObject Panel(string name, Transform parent, bool active = true)
	{
		GameObject go = Node(name, parent, 0, 0, typeof(RectTransform));
		go.SetActive(active);
		return go;
	}

	public static BoxCollider2D Box(string name, Transform parent, string tag, float x, float y, float w, float h)
	{
		BoxCollider2D box = Add<BoxCollider2D>(name, parent, x, y);
		box.tag = tag;
		box.size = new Vector2(w, h);
		// Every box made here is a trigger.
		box.isTrigger = true;
		return box;
	}
}
