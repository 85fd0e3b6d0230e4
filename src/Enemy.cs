/*
 * A pooled enemy that can be killed and that hides itself once the knight is far past it. OnEnable
 * turns both colliders back on and hides the death sprite, so reactivating the object restores it.
 * death() turns off both colliders, shows the death sprite, deactivates the object 0.13 s later
 * and returns a points object launched upward.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour
{
	public GameObject pointsGainSprite;
	public SpriteRenderer deathsprite; 
	public BoxCollider2D trigger;
	public BoxCollider2D hitBox;
	
	void OnEnable()
	{
		trigger.enabled = true;
		hitBox.enabled = true;
		deathsprite.transform.gameObject.SetActive (false);
	}

	void LateUpdate ()
	{
		// The enemy is hidden once it is more than 15 units to the left of the knight.
		if (Singleton<Knight>.Instance.transform.position.x - this.transform.position.x > 15F) 
		{
			gameObject.SetActive(false);
		}
	}

	public GameObject death()
	{
		trigger.enabled = false;
		hitBox.enabled = false;
		
		deathsprite.transform.gameObject.SetActive (true);
		
		StartCoroutine (deathCountdown (0.13f));
		
		Rigidbody2D points = Instantiate(pointsGainSprite, transform.position, Quaternion.identity).GetComponent<Rigidbody2D>();
		
		// Dividing by fixedDeltaTime gives a velocity change of 10/mass units along transform.up.
		points.AddForce (2f * (transform.up * 5f) / Time.fixedDeltaTime);
		
		return points.gameObject;
		
	}

	public IEnumerator deathCountdown (float time)
	{
		yield return new WaitForSeconds (time);
		
		gameObject.SetActive (false);
	}
}
