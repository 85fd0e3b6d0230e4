using UnityEngine;

public class if_iOS : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Deactivating here also stops Update, so it never runs.
		gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
