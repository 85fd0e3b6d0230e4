/*
 * Forwards trigger enter, stay and exit events to the CharacterController2D given to
 * setParentCharacterController, but only when the other collider is itself a trigger.
 */
using UnityEngine;

public class CC2DTriggerHelper : MonoBehaviour
{
	private CharacterController2D _parentCharacterController;


	/// <summary>
	/// Call this before any trigger event arrives, because the three handlers use the field without
	/// a null check.
	/// </summary>
	public void setParentCharacterController( CharacterController2D parentCharacterController )
	{
		_parentCharacterController = parentCharacterController;
	}


	void OnTriggerEnter2D( Collider2D col )
	{
		if( col.isTrigger )
			_parentCharacterController.OnTriggerEnter2D( col );
	}


	void OnTriggerStay2D( Collider2D col )
	{
		if( col.isTrigger )
			_parentCharacterController.OnTriggerStay2D( col );
	}


	void OnTriggerExit2D( Collider2D col )
	{
		if( col.isTrigger )
			_parentCharacterController.OnTriggerExit2D( col );
	}


}
