using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the combo factor, its timer and the last combo score.
/// </summary>
public class UiComboMeter : MonoBehaviour
{
	public GameObject meter;
	public Text comboText;
	public Slider timerBar;
	public Text scoreText;

	public void activate(bool active)
	{
		meter.SetActive(active);
	}

	// factor is the combo factor minus one.
	public void setCombo(float factor, float timer, int count)
	{
		comboText.text = "x" + (factor + 1).ToString("0.00") + " (" + count + ")";
		timerBar.value = timer;
	}

	public void finalScore(int score)
	{
		scoreText.text = "+" + score;
	}
}
