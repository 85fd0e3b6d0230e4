/*
 * Creates inactive copies of prefabs at Start and hands them out at random. Each prefab gets
 * eachTowerAmount copies parented to this object, so 3 prefabs with 4 copies each give 12. Objects
 * return to the pool simply by being deactivated, and despawnAll deactivates all of them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Dallevex.Generic;


public class Pool : MonoBehaviour
{
	public List<GameObject> gosToSpawn;
	public int eachTowerAmount;
	public List<GameObject> instantiatedGos;

	// Use this for initialization
	void Start ()
	{
		foreach (GameObject go in gosToSpawn) 
		{
			for (int i = 0; i < eachTowerAmount; i++) 
			{
				GameObject newGo = Instantiate(go, Vector3.zero, Quaternion.identity);
				newGo.transform.parent = gameObject.transform;
				newGo.SetActive(false);
				instantiatedGos.Add(newGo);
			}
			
			Debug.Log ("Spawn World..    " + instantiatedGos.ToString());
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public GameObject spawnRandomGo(Vector2 pos)
	{
		
		// The inactive list is rebuilt on every call, so an object already in use is never moved.
		GameObject go = (instantiatedGos.Where (x => x.activeSelf == false)).ToList ().GetRandom();
		go.transform.position = pos;
		go.SetActive (true);
		
		return go;
	}
	
	public void despawnAll()
	{
		
		foreach (GameObject go in instantiatedGos) 
		{
			go.SetActive (false);
		}
		
	}
}
