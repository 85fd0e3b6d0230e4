/*
 * One entry in the character carousel. Each frame it scales its character model by how far the
 * item sits from the canvas centre. On start and on each enable it tints its showcase image by
 * whether its index is in MainManager's unlocked skins.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICharSelectItem : MonoBehaviour 
{
	public Transform charGO;
	public RectTransform parent;
	public RectTransform rectTransform;
	public RectTransform canvas;
	public Image showcase;
	public int index;
	public bool isSelected = false;
	private bool isUnlocked;

	// Use this for initialization
	void Start ()
	{
		parent = transform.parent.GetComponent<RectTransform>();
		rectTransform = transform.GetComponent<RectTransform>();
		canvas = Singleton<UIManager>.Instance.GetComponent<RectTransform>();
		setAvailable();
	}

	void OnEnable()
	{
		setAvailable();
	}

	// Update is called once per frame
	void Update ()
	{
		// Distance d is the item's x offset from the canvas centre, which is the parent's anchored
		// x plus the item's own. Scale is 0.35 + 0.15/(d/500 + 0.3), so d=0 gives 0.85 and d=500
		// gives about 0.465.
		float scaleFactor = 0.35f + 0.15f / (Mathf.Abs(canvas.rect.width / 2 - parent.anchoredPosition.x - rectTransform.anchoredPosition.x) / 500f + 0.3f);
		charGO.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
		if (scaleFactor > 1.05f && isSelected == false)
		{
			isSelected = true;
			Debug.Log("NEW CHAR SELECTED");
		}
		else if (scaleFactor < 1.05)
		{
			isSelected = false;
		}
	}

	public void setUsable(bool isUsable)
	{
		isUnlocked = isUsable;
	}

	public void setAvailable()
	{
		isUnlocked = Singleton<MainManager>.Instance.unlockedSkins.Contains(index);
		// Skin 3 is tinted black and every other index white. Locked entries keep the same tint at
		// alpha 0.22.
		if ( isUnlocked)
		{
			if (index == 3)
			{
				showcase.color = new Color(0, 0, 0, 1);
			}
			else
			{
				showcase.color = new Color(1, 1, 1, 1);

			}
		}
		else
		{
			if (index == 3)
			{
				showcase.color = new Color(0, 0, 0, 0.22f);
			}
			else
			{
				showcase.color = new Color(1, 1, 1, 0.22f);
			}
		}
	}
}
