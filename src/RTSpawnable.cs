/*
 * Holds a spawned object's left, right and above side pieces.
 */
using UnityEngine;

public class RTSpawnable : MonoBehaviour
{
	public Surrondings surrondings;

	[System.Serializable]
	public class Surrondings
	{
		public GameObject left, right, above;
	}
}
