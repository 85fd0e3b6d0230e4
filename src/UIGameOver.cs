/*
 * Game-over panel that shows the final score and the high-score marker. On each enable it shows
 * the ad button only when MainManager has ads enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameOver : MonoBehaviour
{
	public Text scoreValue;
	public GameObject highscore;
	public Button adBtn;
	public Pool pool;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ( )
	{
		
	}

	private void OnEnable()
	{
	

		disableAdsBtn();
	}

	public void activate(int score)
	{
		scoreValue.text = score.ToString();
	}

	public void highscoreOrNot(bool high)
	{
		highscore.SetActive(high);
	}

	public void disableAdsBtn()
	{
		adBtn.gameObject.SetActive(Singleton<MainManager>.Instance.adsEnabled);
	}
}
