using UnityEngine;
using UnityEngine.UI;

public class UIScore : MonoBehaviour 
{
	public Text scoreValue;
	
	// Use this for initialization
	void Start ( ) {
	
	}
	
	// Update is called once per frame
	void Update ( )
	{
		
	}

	/// <summary>
	/// Shows the running score as a plain integer.
	/// </summary>
	public void setScore ( int score )
	{
		scoreValue.text = score.ToString();
	}
}
