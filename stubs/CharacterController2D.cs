// Stand-in for the CharacterController2D plugin (outside package): moves its object by the asked
// amount on plain physics (flat ground at y = 0, no walls) and raises the trigger messages it receives as events.
using System;
using UnityEngine;

public class CharacterController2D : MonoBehaviour
{
#pragma warning disable CS0067 // never raised: there are no walls to collide with
	public event Action<RaycastHit2D> onControllerCollidedEvent;
#pragma warning restore CS0067
	public event Action<Collider2D> onTriggerEnterEvent;
	public event Action<Collider2D> onTriggerStayEvent;
	public event Action<Collider2D> onTriggerExitEvent;

	public Vector3 velocity;
	public bool isGrounded;
	public bool isWalled;

	void Awake()
	{
		// Hands itself to the trigger helpers on its children.
		foreach (Transform child in GetComponentsInChildren<Transform>(true))
			if (child != transform)
				child.gameObject.SendMessage("setParentCharacterController", this, SendMessageOptions.DontRequireReceiver);
	}

	public void move(Vector3 deltaMovement)
	{
		Vector3 next = transform.position + deltaMovement;
		isGrounded = next.y <= 0 && deltaMovement.y <= 0;
		if (isGrounded) next.y = 0;
		if (Time.deltaTime > 0) velocity = (next - transform.position) / Time.deltaTime;
		transform.position = next;
	}

	public void OnTriggerEnter2D(Collider2D col) => onTriggerEnterEvent?.Invoke(col);
	public void OnTriggerStay2D(Collider2D col) => onTriggerStayEvent?.Invoke(col);
	public void OnTriggerExit2D(Collider2D col) => onTriggerExitEvent?.Invoke(col);
}
