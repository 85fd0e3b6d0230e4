using UnityEngine;

/// <summary>
/// UI Button for 2D sprites. This script tweens the properties of the button once it's pressed and calls a method in a defined target. This script will need a Sprite Renderer and a Box Collider 2D attached to the same game object that it is.
/// 
/// To use it just add it as a component like this:
/// 
/// UIButton2 button = gameObject.AddComponent<UIButton2>();
/// button.target = this.gameObject;
/// button.method = "Action";
/// button.tweenProperties = new UIButton2.ButtonProperties();
/// button.tweenProperties.Color = new Color(1f, 1f, 1f);
/// button.tweenProperties.Position = new Vector3(0f, 0f, 10f);
/// button.tweenProperties.Scale = new Vector3(2f, 2f);
/// </summary>
[RequireComponent(typeof(BoxCollider2D), typeof(SpriteRenderer))]
public class UIButton2 : MonoBehaviour
{
	/// <summary>
	/// The game object that will receive the method call once the button is pressed.
	/// </summary>
	public GameObject target;

	/// <summary>
	/// The name of the method that will be called when the button is pressed.
	/// </summary>
	public string method;

	/// <summary>
	/// Pressed-state look: Scale and Color are absolute, Position is an offset added to the resting
	/// position.
	/// </summary>
	public ButtonProperties tweenProperties;

	/// <summary>
	/// The speed in which the properties tween.
	/// </summary>
	public float tweenSpeed = 20F;

	/// <summary>
	/// Resting values captured in Awake, so later changes to the transform or colour are undone on
	/// release.
	/// </summary>
	private ButtonProperties defaultProperties;
	private ButtonProperties targetProperties;

	private SpriteRenderer spriteRenderer;

	private void Update()
	{
		// Lerp by speed times frame time eases toward the target; above 50 fps the default 20
		// makes the factor below 1, and a factor of 1 or more snaps straight there.
		transform.localPosition = Vector3.Lerp(transform.localPosition, targetProperties.Position, tweenSpeed * Time.deltaTime);
		transform.localScale = Vector3.Lerp(transform.localScale, targetProperties.Scale, tweenSpeed * Time.deltaTime);
		spriteRenderer.color = Color.Lerp(spriteRenderer.color, targetProperties.Color, tweenSpeed * Time.deltaTime);
	}

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		defaultProperties = new ButtonProperties();
		defaultProperties.Scale = transform.localScale;
		defaultProperties.Color = spriteRenderer.color;
		defaultProperties.Position = transform.localPosition;
		targetProperties = new ButtonProperties();

		// Starts with the target set to the resting look so Update does not pull the button toward
		// zero values.
		Tween(false);
	}

	private void OnMouseDown()
	{
		Tween(true);
	}

	/// <summary>
	/// Fires only when released over the same collider it was pressed on.
	/// </summary>
	private void OnMouseUpAsButton()
	{
		Tween(false);

		if (target != null && !string.IsNullOrEmpty(method))
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Dragging off cancels the pressed look without firing.
	/// </summary>
	private void OnMouseExit()
	{
		Tween(false);
	}

	private void Tween(bool activate)
	{
		if (activate) {
			targetProperties.Scale = tweenProperties.Scale;
			targetProperties.Position = defaultProperties.Position + tweenProperties.Position;
			targetProperties.Color = tweenProperties.Color;
		} else {
			targetProperties.Scale = defaultProperties.Scale;
			targetProperties.Color = defaultProperties.Color;
			targetProperties.Position = defaultProperties.Position;
		}
	}

	/// <summary>
	/// Button properties
	/// </summary>
	[System.Serializable]
	public class ButtonProperties
	{
		public Vector3 Scale = Vector3.one;
		public Vector3 Position = Vector3.zero;
		public Color Color = Color.white;
	}
}
