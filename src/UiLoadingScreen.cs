using System.Collections;
using UnityEngine;

/// <summary>
/// Shown before the world swap, which happens on the next frame; hides itself once the swap is done.
/// </summary>
public class UiLoadingScreen : MonoBehaviour
{
	void OnEnable()
	{
		StartCoroutine(hideAfterSwap());
	}

	IEnumerator hideAfterSwap()
	{
		yield return null;
		yield return new WaitForEndOfFrame();
		gameObject.SetActive(false);
	}
}
