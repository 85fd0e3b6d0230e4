using UnityEngine;

/// <summary>
/// The world-select panel; its buttons call SpawnManager.setWorld(id).
/// </summary>
public class UiWorldselectScreen : MonoBehaviour
{
}
