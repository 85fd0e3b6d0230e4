/*
 * Deactivates its object once the tracked player is more than 20 units to its right. The player
 * comes from SpawnManager at Start or from setPlayerPos.
 */
using UnityEngine;

public class Tower : MonoBehaviour
{
    public Transform playerPos;

    void Start()
    {
        playerPos = SpawnManager.Instance.player.transform;
    }

    void onEnable()
    {
        playerPos = SpawnManager.Instance.player.transform;
    }

    public void setPlayerPos(Transform pos)
    {
        playerPos = pos; 
    }

    void Update()
    {
        
        if (playerPos.position.x - this.transform.position.x > 20)
        {
            gameObject.SetActive(false);
        }
    }
}
