/*
 * At start, widens the render texture by the screen's rounded aspect ratio, rounded up to a power
 * of two, and draws it over the whole screen on every GUI pass.
 */
using UnityEngine;

public class Pixelation : MonoBehaviour 
{
	public RenderTexture renderTexture;
	
	void Start()
	{
		// The ratio is an integer, so 16:9 (about 1.78) gives 2.
		int ratio = Mathf.RoundToInt ((float)Screen.width / Screen.height);
		renderTexture.width = NearestSuperiorPowerOf2 (Mathf.RoundToInt(renderTexture.width * ratio));
		Debug.Log("(Pixelation)(Start)renderTexture.width: " + renderTexture.width);
	}
	
	void OnGUI()
	{
		GUI.depth = 20;
		GUI.DrawTexture (new Rect(0, 0, Screen.width, Screen.height), renderTexture);
	}
	
	int NearestSuperiorPowerOf2(int n)
	{
		// This computes 2 to the power of ceil(log2 n); for example, 300 becomes 512.
		return (int)Mathf.Pow(2f, Mathf.Ceil(Mathf.Log(n) / Mathf.Log (2f)));
	}
}
