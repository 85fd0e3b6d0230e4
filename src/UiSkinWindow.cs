/*
 * Window listing skin entries. Start collects the UiSkinObject components under skinListParent
 * once. refresh asks each entry to match its marker to equippedSkin, and unequipAll hides every
 * marker before an entry marks itself.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class UiSkinWindow : UiWindow 
{
	public RectTransform skinListParent;
	public List<UiSkinObject> skinUiObjects;
	// Use this for initialization
	void Start ()
	{
		skinUiObjects = skinListParent.GetComponentsInChildren<UiSkinObject>().ToList();
	}

	public void addSkins(List<int> allSkins)
	{
		// Instantiates each skin's uiObject under skinListParent. The allSkins argument isn't
		// read, and entries created after Start are absent from skinUiObjects.
		foreach(Skin skin in Singleton<MainManager>.Instance.skinCollection)
		{
			var go = Instantiate(skin.uiObject);
			go.transform.parent = skinListParent;
			Debug.Log("INSTANTIATING SKINS");
		}
	}

	public void unlockSkin(int id)
	{
		
	}

	public void refresh()
	{
		foreach (UiSkinObject skinObject in skinUiObjects)
		{
			skinObject.refreshSkins();
		}
	}

	public void unequipAll()
	{
		foreach (UiSkinObject skinObject in skinUiObjects)
		{
			skinObject.unequip();
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
