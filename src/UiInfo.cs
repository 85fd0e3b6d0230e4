/*
 * Dismissable popup text. Its exit button stays disabled for one second after each enable, and
 * exit hides the popup again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiInfo : MonoBehaviour
{
	public Button exitBtn;
	public Text text;
	
	// Use this for initialization
	void Start ()
	{
		
	}

	public void setText(string textInfo)
	{
		text.text = textInfo;
	}

	void OnEnable()
	{
		// The button is disabled on every enable, so reopening the popup restarts the one-second
		// wait.
		exitBtn.enabled = false;
		StartCoroutine(exitCountdown(1f));
		Debug.Log("SHOULD REMOVE");
	}

	public void exit()
	{
		transform.gameObject.SetActive(false);
	}

	private IEnumerator exitCountdown(float time)
	{
		yield return new WaitForSeconds(time);
		exitBtn.enabled = true;
	}
	

	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
