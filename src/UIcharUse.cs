using UnityEngine;
using UnityEngine.UI;

public class UIcharUse : MonoBehaviour
{
	public Text titleText;
	public Text infoText;

	/// <summary>
	/// Fills the use panel of an owned skin.
	/// </summary>
	public void setUnlock(Skin skin)
	{
		titleText.text = skin.skinName;
		infoText.text = skin.description;
	}
}
