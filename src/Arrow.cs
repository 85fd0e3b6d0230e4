/*
 * An arrow projectile that is fired, flies under 2D physics and is hidden once spent. Fire adds a
 * Rigidbody2D and pushes the arrow along its local left. Each frame after that, Update turns it to
 * face its velocity and deactivates it once it has nearly stopped. Reset and SoftReset remove the
 * body and zero the trail so Fire can add a new one; only Reset also clears the rotation.
 */
using UnityEngine;
using System.Collections;

public class Arrow : MonoBehaviour 
{
	private bool fired;
	private Rigidbody2D physics;
	public TrailRenderer trail;
	private float posX;
	private float prevPosX;
	private float posY;
	private float prevPosY;
	
	private float age;
	
	void Update()
	{
		if (fired) 
		{
			age += Time.deltaTime;
			Vector2 v = GetComponent<Rigidbody2D>().velocity;
			
			// The age check keeps a freshly fired arrow, whose velocity may still be near zero,
			// from being hidden at once.
			if(Mathf.Abs(v.x) < 0.01f && Mathf.Abs(v.y) < 0.03f && age > 1.0f)
			{
				gameObject.SetActive(false);
			}

			// The arrow's tip points along local left, so rotating from Vector3.left to the
			// velocity keeps the tip facing its path.
			Quaternion angle = Quaternion.FromToRotation (Vector3.left, v);
			transform.rotation = angle;
		} 
		else 
		{
			age = 0;
		}	
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag ("Barrier"))
		{
			gameObject.SetActive (false);
		}	
	}
	
	public void Fire ()
	{
		this.gameObject.AddComponent<Rigidbody2D> ();
		physics = GetComponent<Rigidbody2D> ();
		
		// Force mode applies force times fixedDeltaTime, so dividing by it gives a velocity change
		// of 20/mass along −right; with mass 1 that is 20 units per second.
		physics.AddForce (20f * (transform.right * -1) / Time.fixedDeltaTime);
		trail.time = 0.4f;
		fired = true;
	}
	
	public void Reset ()
	{
		trail.time = 0;
		fired = false;
		
		if (physics != null) 
		{
			Destroy(physics);
		}
		
		this.gameObject.transform.eulerAngles = Vector3.zero;
	}
	
	public void SoftReset ()
	{
		trail.time = 0;
		fired = false;
		
		if (physics != null) 
		{
			Destroy (physics);
		}
	}
	
	IEnumerator Destroy () 
	{
		yield return new WaitForSeconds (5f);
		Destroy (this);
	}
}
