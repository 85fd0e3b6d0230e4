/*
 * An auto-running player character, kept as a singleton, that a CharacterController2D moves. Each
 * frame Update takes the controller's velocity and runs down the combo timer. It then branches on
 * state: Dead only falls, Tutorial stands idle, and Alive reads dash and jump input, shapes
 * horizontal speed and applies gravity. Finally it moves the controller and feeds the animator.
 * Controller trigger events reach onTriggerEnterEvent, which either kills the player or, while a
 * dash keeps the player immune, kills enemies and grows the combo. Respawn and death switch state
 * and notify SpawnManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Dallevex.Generic;

[RequireComponent(typeof(CircleCollider2D))]
public class Knight : Singleton<Knight>
{
	//make a singleton
	public float currentLerpTime;
	#region UnityFields
	public Animator spriteAnimator;
	public List<Animator> Skins;

	public float combo;
	public int comboCount;
	public float comboTimer;
	public float gravity = -40f;
	public float wallGlideGravity = -8f;
	public float wallJumpSpeed = -8f;
	public float runSpeed = 5f;
	public float groundDamping = 20f; // how fast do we change direction? higher means faster
	public float inAirDamping = 5f;
	public float jumpHeight = 3f;



	public int jumpMultiMax = 2;
	public float attackLength = 100f;
	public int attackMultiMax = 2;
	public bool autoRun = true;
	public bool wallJump = true;
	public bool wallGlide = true;
	public bool wallActionsRequiresWalkTowardsWall = true;

	public int jumpMultiCurrent;
	public int attackMultiCurrent;
	#endregion
	[HideInInspector]
	private float normalizedHorizontalSpeed;

	private CharacterController2D _controller;
	private RaycastHit2D _lastControllerColliderHit;
	private Vector3 _velocity;

	private int deathImmunity;

	/// <summary>
	/// True only when the controller reports a wall, wall jumping is enabled and, if required,
	/// horizontal input points the way the sprite faces.
	/// </summary>
	public bool CanWallJump
	{
		get
		{
			bool walkTowardsRequirement = (!wallActionsRequiresWalkTowardsWall || IsWalkingTowardsFacingDirection);
			return _controller.isWalled && wallJump && walkTowardsRequirement;
		}
	}

	public bool CanWallGlide
	{
		get
		{
			bool walkTowardsRequirement = (!wallActionsRequiresWalkTowardsWall || IsWalkingTowardsFacingDirection);
			return _controller.isWalled && wallGlide && walkTowardsRequirement;
		}
	}
	/// <summary>
	/// Switches between Skins objects already in the scene, whereas the index overload instantiates
	/// a Skins entry as a new copy.
	/// </summary>
	public void equipSkin()
	{
		this.spriteAnimator.gameObject.SetActive(false);
		spriteAnimator = Skins.GetRandom<Animator>();
		this.spriteAnimator.gameObject.SetActive(true);

	}
	/// <summary>
	/// Destroys the current skin instance, instantiates the chosen entry under skinGO at local
	/// height .55 and mutes its AudioSource to match the audio setting.
	/// </summary>
	public void equipSkin(int index)
	{
		if(spriteAnimator != null)
		{
			GameObject.Destroy(spriteAnimator.gameObject);
		}
		spriteAnimator = GameObject.Instantiate(Skins.ElementAt(index),new Vector3(skinGO.position.x,.55f,skinGO.position.z),Quaternion.identity);
		spriteAnimator.transform.parent = skinGO;
		spriteAnimator.transform.localPosition = new Vector3(0f,.55f,0f);
		spriteAnimator.GetComponent<AudioSource>().mute = !MainManager.Instance.audioSettingBool;
	}

	public bool IsWalkingTowardsFacingDirection
	{
		get
		{
			// Check transform scale in order to check which direction our player is facing at the moment
			// Then we check if the input is on the axis that the player is pushing towards and return a value indicating whether this is the case
			if (this.transform.localScale.x > 0f)
				return Input.GetAxis("Horizontal") > 0f;
			else
				return Input.GetAxis("Horizontal") < 0f;
		}
	}


	/// <summary>
	/// The skin is equipped first so spriteAnimator is set before Update uses it; trigger-stay
	/// events also go to the enter handler, so overlaps keep being checked every frame.
	/// </summary>
	void Awake()
	{
		if(spriteAnimator == null)
		{
			equipSkin(0);
		}

		_controller = GetComponent<CharacterController2D>();
		_controller.onControllerCollidedEvent += onControllerCollider;
		_controller.onTriggerEnterEvent += onTriggerEnterEvent;
		_controller.onTriggerStayEvent += onTriggerEnterEvent;
		_controller.onTriggerExitEvent += onTriggerExitEvent;

		state = playerState.Dead;
		lives = 1;

	}

	#region Main Update Loop
	float lastComboTimer;
	void Update()
	{
		// immune is rebuilt from immuneTime at the top of each frame, and immuneTime counts down
		// at the end of Update.
		immune = immuneTime > 0;
		lastComboTimer = comboTimer;
		// Set the velocity to that of the controller ( useful when colliding with things from the side etc )
		_velocity = _controller.velocity;
		if (_controller.isGrounded)
		{
			_velocity.y = 0;
			comboTimer -= Time.deltaTime;
			jumpMultiCurrent = 0;
			attackMultiCurrent = 0;
		}else
		{
			// In the air the combo timer runs at a quarter of its ground rate, so a chain lasts
			// through long jumps.
			comboTimer -= Time.deltaTime/4f;
		}
		if(comboTimer < 0)
		{
			// Pays out when the timer expires. For example, combo 1.3225 after two boosts with
			// comboCount 3 gives (0.3225*10*3) = 9.675, truncated to 9. A single kill leaves combo
			// at 1 and scores 0.
			int score = (int)((combo - 1)*10*comboCount);
			if(score > 0) {UIManager.Instance.comboMeter.finalScore(score); SpawnManager.Instance.gotCombo(score);}
			combo = 1;
			comboCount = 0;
		}
		if (state == playerState.Dead)
		{
			spriteAnimator.SetBool("Dead", true);
			if (!_controller.isGrounded)
			{
				_velocity.y += gravity * Time.deltaTime;
			}
			_velocity.x = 0;
		}
		else if (state == playerState.Tutorial)
		{
			spriteAnimator.SetBool("Dead", false);
			spriteAnimator.SetBool("Idle", true);
			_velocity.x = 0;
		}
		else if (state == playerState.Alive)
		{

			// Falling below y -20 counts as a death.
			if (transform.position.y < -20)
			{
				death();
			}
			spriteAnimator.SetBool("Dead", false);
			spriteAnimator.SetBool("Idle", false);

			deathImmunity--;

			// If x moved less than 0.001 since last frame after passing x 5, the runner is blocked
			// and dies.
			if (transform.position.x - lastPosition < 0.001f && transform.position.x - lastPosition> -0.001f)
			{
				if(transform.position.x > 5)
				{
					death();
				}
			}
			lastPosition = transform.position.x;

			float attackMultiplier = .0f;
			// Handle Input

			var touchAction = GetTouchAction();
			// Dash: up to attackMultiMax per landing. It gives .35s immunity and sets immune at
			// once, so triggers later this frame already see it.
			if (touchAction == TouchAction.Right || Input.GetKeyDown(KeyCode.RightControl) || Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.F)){
				// make a power
				if (attackMultiCurrent < attackMultiMax)
				{
					immuneTime = .35f;
					attackMultiplier = attackLength;
					spriteAnimator.SetTrigger("Attack");
					audioDash.Play();
					amountDashes++;
					attackMultiCurrent++;
					immune = true;
					
					currentLerpTime = 0.45f;
				}
			}
			if (touchAction == TouchAction.Left || Input.GetKeyDown(KeyCode.Space))
			{
				//power jump
				if (_controller.isGrounded)
				{
					// With the defaults, sqrt(2*3*40) ≈ 15.49 units/s reaches jumpHeight 3 under
					// gravity -40.
					_velocity.y =
						Mathf.Sqrt(2f * jumpHeight * -gravity);

					jumpMultiCurrent++;
					audioJump.Play();
					amountJumps++;
				}
				else if (CanWallJump){
					_velocity.y =
						Mathf.Sqrt(2f * jumpHeight * -gravity);
					// wallJumpSpeed is negative, so it makes the horizontal target below push the
					// knight back away from the wall.
					attackMultiplier = wallJumpSpeed;
					spriteAnimator.SetTrigger("DoubleJump");
					audioJump.Play();
				}else if (jumpMultiCurrent < jumpMultiMax) {
					_velocity.y =
						Mathf.Sqrt(2f * jumpHeight * -gravity);

					jumpMultiCurrent++;
					spriteAnimator.SetTrigger("DoubleJump");
					audioJump.Play();
					amountJumps++;
				}
			}

			normalizedHorizontalSpeed = 1f;

			var smoothedMovementFactor = !_controller.isGrounded ? inAirDamping : groundDamping;
			// Frames longer than 0.035s run both this block and the next one; frames between 0.02s
			// and 0.035s run only the next one.
			if(Time.deltaTime > 0.035)
			{
				if (attackMultiplier > 0)
				{
					_velocity.x = runSpeed + attackMultiplier;
				}
				if(_velocity.x < runSpeed)
				{
					_velocity.x = runSpeed;
				}else
				{
					_velocity.x -= Time.deltaTime * 50f;
				}
			}
			if (Time.deltaTime > 0.02)
			{
				
				if(attackMultiplier > 0)
				{
					_velocity.x = runSpeed + attackMultiplier;

				}
				else
				{
					// Without a dash, speed eases toward 1.5×runSpeed. Anything more than 1 above
					// runSpeed then drops by 110/s.
					_velocity.x = Mathf.Lerp(_velocity.x, (normalizedHorizontalSpeed + attackMultiplier) * runSpeed * 1.5f, Time.deltaTime * 5.5f);
				}
				if(_velocity.x > runSpeed)
					{
						if(_velocity.x - runSpeed > 1f)
						{
						_velocity.x -= Time.deltaTime * 110f;
						}
					}
			}
			else
			{
				// Short frames ease toward (1+attackMultiplier)*runSpeed. A dash targets 101*5 =
				// 505, and a wall jump targets (1-8)*5 = -35.
				_velocity.x = Mathf.Lerp(_velocity.x, (normalizedHorizontalSpeed + attackMultiplier) * runSpeed, Time.deltaTime*11);
			}
			if (CanWallGlide)
			{
				// While sliding down a wall, vertical velocity is replaced rather than
				// accumulated. For example, -8*0.016 gives -0.128 per frame.
				if(_velocity.y < 0)
				{	
					_velocity.y = wallGlideGravity * Time.deltaTime;
				}else
				{
					_velocity.y += gravity * Time.deltaTime;
				}
			}
			else
			{
				_velocity.y += gravity * Time.deltaTime;
			}
		}

		// then move
		_controller.move(_velocity * Time.deltaTime);
		spriteAnimator.SetFloat("Speed", Mathf.Abs(_velocity.x));
		spriteAnimator.SetBool("Grounded", _controller.isGrounded);
		prevState = state;
		immuneTime -= Time.deltaTime;
		UIManager.Instance.displayComboUi(combo, comboTimer, comboCount);
	}
	#endregion

	#region CoRoutines
	IEnumerator ImmuneCountdown(float time)
	{
		yield return new WaitForSeconds(time);
		immune = false;
	}
	#endregion
	#region Misc functions
	public enum TouchAction
	{
		None,
		Left,
		Right,
	}

	public enum playerState
	{
		Alive,
		Dead,
		Tutorial
	}
	/// <summary>
	/// Only the first touch that began this frame counts: the right half of the screen dashes, and
	/// the left half (including the exact middle) jumps.
	/// </summary>
	private TouchAction GetTouchAction()
	{
		foreach (var touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				if (touch.position.x > Screen.width / 2)
				{
					return TouchAction.Right;
				}
				else
				{
					return TouchAction.Left;
				}
			}
		}
		return TouchAction.None;
	}
	#endregion

	#region Respawn, hits and death
	/// <summary>
	/// Puts the knight at its parent's origin, alive with one life, and equips the first skin if
	/// none exists.
	/// </summary>
	public void Respawn()
	{
		if (spriteAnimator == null)
		{
			equipSkin(0);
		}
		state = playerState.Alive;
		transform.localPosition = Vector2.zero;
		deathImmunity = 2;
		lives = 1;

	}
	/// <summary>
	/// played chooses between live play and the idle tutorial state.
	/// </summary>
	public void Respawn(bool played)
	{
		if (played)
		{
			state = playerState.Alive;
		}
		else
		{
			state = playerState.Tutorial;
		}
		transform.localPosition = Vector2.zero;
		deathImmunity = 2;
		lives = 1;
	}
	float lastPosition;
	public UnityEngine.Animator flash;

	public playerState state;

	void onControllerCollider(RaycastHit2D hit)
	{
	}
	/// <summary>
	/// Freezes timeScale and busy-waits for 0.05s of real time on the calling thread before
	/// restoring it.
	/// </summary>
	void Pause(int p)
	{
		Debug.Log("TIME STOP");
		Time.timeScale = 0;
		var pauseEndTime = Time.realtimeSinceStartup + 0.05f;
		while (Time.realtimeSinceStartup < pauseEndTime)
		{
			;
		}
		Time.timeScale = 1;
	}
	/// <summary>
	/// Only an Alive knight reacts. Arrows are disabled whether or not they kill.
	/// </summary>
	void onTriggerEnterEvent(Collider2D col)
	{
		if (state == playerState.Alive)
		{
			if (col.CompareTag("Arrow"))
			{

				if (!immune)
				{
					death();
				}
				col.gameObject.SetActive(false);

			}
			if (col.CompareTag("EnviromentKill") && !immune)
			{
				death();
			}
			if (col.CompareTag("EnemyAttackTrigger"))
			{
				Debug.Log("ENTERERD ANIM TRIGGER");
				col.GetComponentInParent<EnemyMeleeAnimatorTrigger>().animateAttack();
			}
			if (col.CompareTag("Enemy") && !immune)
			{
				death();
			}
			// First kill: comboCount is 0, so the meter activates with false and combo stays the
			// same. Later kills multiply combo by 1.15 while it is below 2.2, so it peaks at
			// 1.15^6 ≈ 2.31. Each kill resets the timer to 0.9s.
			if (col.CompareTag("EnemyHitbox") && immune)
			{

				if (comboCount >= 1 && combo < 2.2f)
				{
					combo *= 1.15f;
					if (comboCount == 1)
					{
						UIManager.Instance.comboMeter.activate(true);
					}
				}
				else if (comboCount < 1) { UIManager.Instance.comboMeter.activate(false); }
				comboCount++;
				comboTimer = 0.9f;


				GameObject objectToRemove = col.GetComponentInParent<Enemy>().death();
				GameObject.Destroy(objectToRemove, 1.5f); //particle system
				audioKill.Play();
				// A kill gives back one air jump.
				jumpMultiCurrent--;
				SpawnManager.Instance.killedEnemy();
				flash.SetTrigger("Flash");

			}
		}
	}
	void onTriggerStayEvent(Collider2D col)
	{
	}
	void onTriggerExitEvent(Collider2D col)
	{
	}
	playerState prevState;
	public Transform skinGO;
	public int amountDashes;
	public int amountJumps;
	public AudioSource audioDash;
	public AudioSource audioJump;
	public AudioSource audioKill;
	public AudioSource audioDeath;
	public AudioSource audioRun;

	/// <summary>
	/// Sets lives to 0 and hands game over to SpawnManager; Update then shows the Dead animation.
	/// </summary>
	void death()
	{
		audioDeath.Play();

		state = Knight.playerState.Dead;
		lives = 0;
		Debug.Log("Died :(");
		SpawnManager.Instance.gameOver();
	}

	public bool immune;
	public float immuneTime;
	public int lives;

	/// <summary>
	/// Pays out and resets the combo in the same way as timer expiry in Update, for callers outside
	/// the frame loop.
	/// </summary>
	public void getComboScore()
	{
		int score = (int)((combo - 1) * 10 * comboCount);
		if (score > 0) { UIManager.Instance.comboMeter.finalScore(score); SpawnManager.Instance.gotCombo(score); }
		combo = 1;
		comboCount = 0;
	}

	#endregion
}
