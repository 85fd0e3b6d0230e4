using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// Gets direct children of a gameobject
	/// </summary>
	/// <returns>List of children</returns>
	/// <param name="parent">Parent.</param>
	public static List<GameObject> GetChildren(this GameObject parent)
	{
		// Only direct children are returned, not grandchildren.
		List<GameObject> returned = new List<GameObject>();

		foreach (Transform child in parent.transform)
		{
			returned.Add(child.gameObject);
		}

		return returned;
	}

	/// <summary>
	/// Gets the childs bounds.
	/// </summary>
	/// <returns>The childs bounds.</returns>
	/// <param name="gameObject">Game object.</param>
	public static Bounds GetChildsBounds(this GameObject gameObject)
	{
		// Clear visible Bounds
		Bounds visibleBounds = new Bounds(Vector3.zero, Vector3.zero);
		// The first renderer's bounds seed the result so the origin is not wrongly encapsulated;
		// with no renderers the zero-size bounds at the origin are returned.
		bool initializedBounds = false;

		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers) //Iterate through all child renderers
		{
			if(initializedBounds)
			{
				visibleBounds.Encapsulate(renderer.bounds);
			}
			else
			{
				visibleBounds = renderer.bounds;
				initializedBounds = true;
			}
		}

		return visibleBounds;
	}
}
