/*
 * Moves this object each LateUpdate toward the target's x and z at a fixed height, less
 * cameraOffset, and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    [HideInInspector]
    public Transform transform;
    public Vector3 cameraOffset;
    public float height;
    public float followSpeed = 2.0f;

    void Awake()
    {
        transform = this.gameObject.transform;
    }

    void LateUpdate()
    {
		Vector3 currentPos = new Vector3 (target.position.x, height, target.position.z);
		// Outside play mode in the editor, a fixed step of 1/60 s is used instead of
		// Time.deltaTime.
		float deltaTime = !Application.isEditor || Application.isPlaying ? Time.deltaTime : 0.016666668f;

        // With followSpeed 2 and a 1/60 s step, each frame closes about 3% of the remaining gap.
        transform.position = Vector3.Lerp(transform.position, currentPos - cameraOffset, followSpeed * deltaTime);

    }

}
