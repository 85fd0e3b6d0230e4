/*
 * Runs an archer enemy as a per-frame state machine. It waits until the Knight comes within range,
 * then loads or reuses a single arrow on the bow, picks an aim angle, and fires once the bow has
 * turned close to that angle. A three-second coroutine then returns it to Ready. States only set
 * targetAngle, and the last line of Update eases the bow toward it, so aiming happens over several
 * frames. death turns off the colliders, parks the machine in Waiting and launches a points
 * sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyShootingArrow : Enemy
{
    public GameObject arrowPrefab;
    public GameObject bow;

    public ShootState state;
    public Arrow currentArrow;

    /// <summary>
    /// Angle in degrees about z that the bow's local rotation is eased toward every frame; OnEnable
    /// and Waiting both set it to 20, which is where the bow rests while Ready.
    /// </summary>
    private float targetAngle;

    public float distance = 10f;
    /// <summary>
    /// Scales the Slerp factor: at 60 fps each frame moves the bow about 2/60, roughly 3.3 percent,
    /// of the remaining way to targetAngle.
    /// </summary>
    private float speed = 2;


    /// <summary>
    /// Restores a fresh state whenever the object is enabled again, and hides any arrow left over
    /// from an earlier cycle.
    /// </summary>
    private void OnEnable()
    {
        state = ShootState.Ready;
        targetAngle = 20f;

        trigger.enabled = true;
        hitBox.enabled = true;
        deathsprite.transform.gameObject.SetActive(false);
        if (currentArrow != null)
            currentArrow.gameObject.SetActive(false);
    }

    private void Update()
    {
		// Knight behind?
		Vector2 knightPos = Knight.Instance.transform.position;
		// Once the Knight is more than 15 units to the right on x, this enemy turns itself off,
		// and OnEnable resets it if it is enabled again.
		if ((knightPos.x - transform.position.x) > 15) {
			gameObject.SetActive(false);
		}


        switch (state)
        {
            case ShootState.Ready:
                if (Vector3.Distance(transform.position, Knight.Instance.transform.position) < distance)
                {
                    state = ShootState.Loading;
                }
                break;

            case ShootState.Loading:
                Vector3 arrowPos = bow.transform.position;


                // The first Loading instantiates an arrow parented to the bow; later cycles
                // reactivate, Reset and reposition that same arrow instead.
                if(currentArrow == null)
                {
                    GameObject arrow = Instantiate(arrowPrefab, arrowPos, Quaternion.identity);
                    currentArrow = arrow.GetComponent<Arrow>();

                    currentArrow.transform.parent = bow.transform;
                }
                else
                {
                    currentArrow.gameObject.SetActive(true);
                    currentArrow.Reset();

                    currentArrow.transform.position = arrowPos;
   
                }
                // Sets world rotation to zero so the arrow starts level, whatever angle the bow is
                // at.
                currentArrow.transform.eulerAngles = Vector3.zero;


                state = ShootState.Deciding;
                break;

            case ShootState.Deciding:
                targetAngle = Random.Range(-25, -50);
                state = ShootState.Aiming;
                break;

            case ShootState.Aiming:
                // DeltaAngle handles wraparound: eulerAngles.z reports 330 for a rotation of -30,
                // and DeltaAngle(330, -30) is 0, so the five-degree test still passes.
                float angleDistance = Mathf.Abs(Mathf.DeltaAngle(bow.transform.eulerAngles.z, targetAngle));
                if (angleDistance < 5)
                {
                    state = ShootState.Shooting;
                }
                break;

            case ShootState.Shooting:
                // Fire runs only once per cycle because the state leaves Shooting in the same
                // frame.
                currentArrow.Fire();

                state = ShootState.Waiting;
                // WaitForSeconds uses scaled time, so a lower Time.timeScale stretches this
                // three-second wait.
                StartCoroutine(ResetFiredArrow(3));
                break;

            case ShootState.Waiting:
                targetAngle = 20f;
                break;
            default:
                break;
        }

        bow.transform.localRotation = Quaternion.Slerp(bow.transform.localRotation, Quaternion.AngleAxis(targetAngle, Vector3.forward), Time.deltaTime * speed);
    }


    IEnumerator ResetFiredArrow(float delay)
    {
        yield return new WaitForSeconds(delay);

        state = ShootState.Ready;
    }

    public enum ShootState
    {
        Ready,
        Loading,
        Deciding,
        Aiming,
        Shooting,
        Waiting
    }
    public GameObject death()
    {
        state = ShootState.Waiting;
        trigger.enabled = false;
        hitBox.enabled = false;
        deathsprite.transform.gameObject.SetActive(true);
        StartCoroutine(deathCountdown(.5f));
        GameObject spritePointsGO = Instantiate(pointsGainSprite, transform.position, Quaternion.identity);
        Rigidbody2D spritePoints = spritePointsGO.GetComponent<Rigidbody2D>();
        // Uses the default ForceMode2D.Force; with fixedDeltaTime 0.02 the force is 2 × 5 / 0.02 =
        // 500 along transform.up.
        spritePoints.AddForce(2f * (transform.up * 5f / Time.fixedDeltaTime));

        return spritePointsGO;
    }
}
