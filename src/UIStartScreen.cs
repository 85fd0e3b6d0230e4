/*
 * Start screen that shows the ad button only when ads are enabled, checked at Start and on every
 * enable. It swaps the audio on/off icons and quits the application through Endgame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStartScreen : MonoBehaviour 
{
	public Button StartBtn;
	public Button ScoreBtn;
	public Image audioOn;
	public Image audioOff;
	public Button adBtn;
	
	// Use this for initialization
	void Start ()
	{
		
		disableAdsBtn();
		
	}
	
	// Update is called once per frame
	void Update ( )
	{
		
	}


	private void OnEnable()
	{
		Debug.Log("Enabled start");
		Debug.Log(gameObject.name);
		
		disableAdsBtn();
	
		
	}

	public void disableAdsBtn()
	{
		adBtn.gameObject.SetActive(Singleton<MainManager>.Instance.adsEnabled);
	}

	public void toggleAudio(bool audio)
	{
		// Exactly one of the two icons is visible for any value.
		audioOn.gameObject.SetActive(audio);
		audioOff.gameObject.SetActive(!audio);
	}

	public void Endgame(String succ)
	{
		Debug.Log(succ);
		Application.Quit();
	}
}
