// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.Events): the widgets hold what the
// scripts set and read, a Button's listeners run when it is clicked, and a horizontal layout places its children.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() => calls.ToList().ForEach(c => c());
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour { public Color color = Color.white; }
	public class Image : Graphic { }

	public class Text : Graphic
	{
		public string text = "";
		/// <summary>Seven units a character, half a 14-point font.</summary>
		public float preferredWidth => text.Length * 7f;
	}

	public class Button : Behaviour
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Behaviour
	{
		float current;
		float max = 1;
		public float maxValue { get => max; set { max = value; this.value = current; } }
		public float value { get => current; set => current = Mathf.Clamp(value, 0, max); }
	}

	public class ScrollRect : Behaviour { public Vector2 velocity; }

	public class RectOffset { public int left, right; }

	public class HorizontalLayoutGroup : Behaviour { public RectOffset padding = new RectOffset(); }

	public static class LayoutRebuilder
	{
		/// <summary>Lays the active children out left to right after the left padding, each at its width's centre.</summary>
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			var group = rect.GetComponent<HorizontalLayoutGroup>();
			float x = group.padding.left;
			foreach (RectTransform child in rect.children.OfType<RectTransform>().Where(c => c.gameObject.activeSelf))
			{
				child.anchoredPosition = new Vector2(x + child.sizeDelta.x / 2, child.anchoredPosition.y);
				x += child.sizeDelta.x;
			}
		}
	}
}
