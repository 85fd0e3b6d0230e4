/*
 * Horizontal character carousel that snaps its content so one item sits at the canvas centre, and
 * reports that item as the selection. A content x of -k*charWidth centres the item at placement k.
 * idToPlacement2 maps a skin id to its placement, following the order of scrollContent's children.
 * While scrolling(true) is in effect, snapping is suspended. scrollTo starts a forced glide, and
 * Update picks the selection whenever scroll velocity is below velocityLimit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Timers;

public class UICharacterSelectScroll : MonoBehaviour
{
	public RectTransform scrollContent;
	public RectTransform canvas;
	public ScrollRect scroll;
	public CharSelectScr charSelectScreen;
	public bool currentlyScrolling = false;
	public float snappedItem;
	public int charWidth;
	public bool isScrollingForced = false;
	[Range(0f, 1f)] public float smoothening;
	public List<UICharSelectItem> characters = new List<UICharSelectItem>();
	public UICharSelectItem selectedChar;
	public float timeEasingFactor;
	public float timeToScrollStart;
	public float timeSinceScrolling;
	public float velocityLimit;
	public int numberOfSkins;
	public int[] idToPlacement2;


	// Use this for initialization
	void Start ()
	{
		transform.GetChild(0).GetChild(0).GetChild(0).GetChild(9).gameObject.SetActive(false);
		if (idToPlacement2.Length != Singleton<MainManager>.Instance.skinCollection.Count())
		{
			Initiation();
		}
	}

	/// <summary>
	/// Placement follows child order: a child whose index is 4 and sits third gets
	/// idToPlacement2[4] = 2.
	/// </summary>
	private void Initiation()
	{
		numberOfSkins = 0;
		idToPlacement2 = new int[Singleton<MainManager>.Instance.skinCollection.Count()];
		foreach (Transform child in scrollContent.transform)
		{
			UICharSelectItem item = child.GetComponent<UICharSelectItem>();
			characters.Add(item);
			idToPlacement2[item.index] = numberOfSkins;
			numberOfSkins++;
		}
	}

	/// <summary>
	/// OnEnable runs before Start, so on the first enable scrollTo may build the placement table
	/// itself.
	/// </summary>
	void OnEnable()
	{
		StartCoroutine(SetGridWidth());
		scrollTo(Singleton<MainManager>.Instance.equippedSkin);
	}

	public IEnumerator SetGridWidth()
	{
		// Waiting for end of frame lets the canvas rect carry its laid-out width. Half the canvas
		// minus half an item on each side, for example 540 - 150 = 390, lets the first and last
		// items reach the centre.
		yield return new WaitForEndOfFrame();
		scrollContent.GetComponent<HorizontalLayoutGroup>().padding.left = (int) (canvas.rect.width / 2 - charWidth / 2);
		scrollContent.GetComponent<HorizontalLayoutGroup>().padding.right = (int) (canvas.rect.width / 2 - charWidth / 2);
		LayoutRebuilder.MarkLayoutForRebuild(scrollContent);
	}

	void Update ()
	{
		if (currentlyScrolling)
		{
			timeSinceScrolling = 0.01f;
		}
		if (isScrollingForced)
		{
			scrollContent.anchoredPosition = new Vector2(Mathf.Lerp(scrollContent.anchoredPosition.x, snappedItem, smoothening), scrollContent.anchoredPosition.y);
		}
		else
		{
			Vector2 scrollValue = scrollContent.anchoredPosition;
			if (scrollValue.x % charWidth != 0 && currentlyScrolling == false)
			{
				Vector2 velo = scroll.velocity;
				if (Mathf.Abs(velo.x) < velocityLimit)
				{
					if (timeSinceScrolling < 1 + timeToScrollStart)
					{
						// The timer grows faster the larger it already is, plus a steady
						// timeEasingFactor term. It stops growing once it reaches 1 +
						// timeToScrollStart.
						timeSinceScrolling += timeSinceScrolling * Time.deltaTime * 3f + timeEasingFactor * Time.deltaTime;
					}
					// The target is recomputed only while x lies within about half an item of the
					// first or last placement; outside that range the previous target stands.
					if (!(Mathf.Abs(scrollContent.anchoredPosition.x) > charWidth * (numberOfSkins - 0.51f) || scrollContent.anchoredPosition.x > charWidth * 0.49f))
					{
						// C# remainder keeps the sign of x. With charWidth 300, x=-450 gives -150
						// and rounds to -300, while x=-500 gives -200 and rounds to -600.
						if (Mathf.Abs(scrollContent.anchoredPosition.x % charWidth) > charWidth / 2)
						{
							snappedItem = scrollContent.anchoredPosition.x - (charWidth + scrollContent.anchoredPosition.x % charWidth);
						}
						else
						{
							snappedItem = scrollContent.anchoredPosition.x - scrollContent.anchoredPosition.x % charWidth;
						}
					}
					if (timeSinceScrolling > timeToScrollStart)
					{
						// The lerp weight rises with time past timeToScrollStart, so the snap
						// starts slowly and accelerates.
						scrollContent.anchoredPosition = new Vector2(Mathf.Lerp(scrollContent.anchoredPosition.x, snappedItem, smoothening * (timeSinceScrolling - timeToScrollStart)), scrollContent.anchoredPosition.y);
					}
				}
			}
		}
		if (isScrollingForced)
		{
			Vector2 scrollValue = scrollContent.anchoredPosition;
			// The forced glide hands over to normal snapping once it is within 0.4 of an item
			// width.
			if (Mathf.Abs(scrollValue.x - snappedItem) < charWidth * 0.4f)
			{
				isScrollingForced = false;
			}
		}
		if (Mathf.Abs(scroll.velocity.x) < velocityLimit)
		{
			// You have selected Char X
			charSelectScreen.selectedChar = characters.ElementAt((int)Mathf.Abs(snappedItem / charWidth));
			selectedChar = characters.ElementAt((int) Mathf.Abs(snappedItem / charWidth));
		}
	}

	public void scrollTo(int id)
	{
		Debug.Log("SCROLLING TO: " + id);
		if (idToPlacement2.Length<(id+1))
		{
			Initiation();
		}
		int newWantedId = idToPlacement2[id];
		snappedItem = newWantedId * charWidth * -1;
		isScrollingForced = true;
	}

	public void scrolling(bool scrollBool)
	{
		currentlyScrolling = scrollBool;
	}
}
