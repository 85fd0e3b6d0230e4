using UnityEngine;

/// <summary>
/// One world: its spawn distances, its pools and the background put behind the camera.
/// </summary>
public class worldSpawner : MonoBehaviour
{
	public float spawnDistance;
	public float distanceBetweenEvn;
	public float towerSpawnDistance;
	public Pool enviromentPool;
	public Pool towerPool;
	public Pool enemyPool;
	public Pool secondaryEnemyPool;
	public GameObject cameraBG;
}
