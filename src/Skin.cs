/*
 * Holds one skin's id, texts and unlock settings; UnlockFactor picks default, buyable or
 * unlockable, with goalToUnlock and buyID as related values.
 */
using UnityEngine;

[System.Serializable]
public class Skin : MonoBehaviour
{
	public UiSkinObject uiObject;

	public int id;
	public string skinName;
	public string description;
	public string unlockDescription;

	public UnlockFactor howToGetIt;
	public int goalToUnlock;
	public string buyID;

	void Start () 
	{
	}

	void Update () 
	{
	}

	public enum UnlockFactor
	{
		defaultUnlocked = 0,
		buyable = 1,
		unlockable = 2,
	}
}
