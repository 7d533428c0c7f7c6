/*
 * Auto-running character. Each frame it moves in _direction at _walkSpeed times speedFactor, jumps
 * on touch and reverses when it hits a jar, and it loses life for every 5 units travelled
 * horizontally. Life changes go out through evPlayerLifeChange as a fraction of maxLife. Lifebar's
 * zero event starts the death sequence. Every visible pose goes through ChangeSprite, which swaps
 * in DOTA variants when GameManager.enableDOTA is set. Power-ups adjust speed and damage through
 * setters that only raise speed or only lower damage, and through reset methods. Other code
 * reaches the character through Instance.
 */
using System;
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Sets the sign of the horizontal velocity and of the x scale.
	/// </summary>
	public PlayerDirection _direction = PlayerDirection.Right;
	
	[SerializeField]
	private ParticleSystem jumpParticles,landParticles,runParticles,waterParticles,waterDamageParticles,dustCloudParticles,dustParticles;
	[SerializeField] private Material jumpParticleRightMat,jumpParticleLeftMat;
	[SerializeField] private Transform ThrowJar;
	
	/// <summary>
	/// Start overwrites this from whether "Gemini" is unlocked.
	/// </summary>
	[SerializeField]
	private bool doubleJump;
	[SerializeField]
	private float _jumpForce = 10f;
	[SerializeField]
	private float _walkSpeed = 10f;
	[SerializeField]
	private Vector2 _worldGravity = -9.81f * Vector2.up;
	[SerializeField]
	private bool _allowedToJump = true;
	/// <summary>
	/// While true, gravityScale drops to _holdJumpGravityScale, so a held touch makes the jump rise
	/// higher.
	/// </summary>
	[SerializeField]
	private bool _holdJump = false;
	[SerializeField]
	private float _holdJumpGravityScale = 0.1f;

	/// <summary>
	/// Scales walk speed, animation speed, particle sizes and the run sound rate. StopRunning sets
	/// it to 0, which halts horizontal motion.
	/// </summary>
	public float speedFactor = 1f;

	[SerializeField]
	private Transform lastCollision = null;
	private float lastCollisionTime;
	private float collisionCoolDown = 0.1f;

	[SerializeField]
	private SpriteRenderer CurrentSprite;
	[SerializeField]
	private SpriteRenderer RunSprite, JumpUpSprite, JumpDownSprite,DieSprite,StandSprite;

	[SerializeField]
	private Animator RunAnim;

	public bool stoppedRunning;

	[SerializeField]
	private float currentLife = 100f;
	[SerializeField]
	private float maxLife = 100f;

	[SerializeField]
	private float moveDamage = 5f;

	private Vector2 _velocity;
	private bool isMidair = false;

	[SerializeField]
	private float maxSpeedMultiplier = 5f;

	[SerializeField]
	private CurveObject speedCurve;

    [SerializeField]
    private ParticleSystem petals;

    [SerializeField]
    private Animator RunAnimDOTA;

    [SerializeField]
    private SpriteRenderer RunSpriteDOTA, JumpUpSpriteDOTA, JumpDownSpriteDOTA, DieSpriteDOTA, StandSpriteDOTA;    

	/// <summary>
	/// Jumps since the last landing. It can reach 2 when doubleJump is on.
	/// </summary>
	private int jumpCount = 0;
	/// <summary>
	/// Position of the last damage tick. CheckMoveDamage measures x distance from here.
	/// </summary>
	private Vector3 origPos;

	#region instance
	private static Player _instance;
	public static Player Instance {
		get 
		{
			// Looked up once by the "Player" tag, then cached.
			if(_instance == null)
			{
				_instance = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
			}
			return _instance;
		}
	}
	#endregion

	public delegate void PlayerLifeEvent(float val);
	/// <summary>
	/// Receives currentLife/maxLife, so values run from 0 to 1.
	/// </summary>
	public static event PlayerLifeEvent evPlayerLifeChange;

	public delegate void PlayerCollisionEvent();
	public static event PlayerCollisionEvent evPlayerCollideWithJar;

	public delegate void PlayerDirectionEvent();
	public static event PlayerDirectionEvent evChangeDirection;

	public delegate void PlayerJumpEvent();
	public static event PlayerJumpEvent evJumpStart,evJumpPeak,evJumpEnd;

	private void OnEnable()
	{
		GUIElementFixer.FixCameraSize(6.34f);
		Lifebar.PlayerLifeBarIsZero += HandlePlayerLifeBarIsZero;
	}

	private void OnDisable()
	{
		Lifebar.PlayerLifeBarIsZero -= HandlePlayerLifeBarIsZero;	
	}

	/// <summary>
	/// Death sequence. The pose becomes the die sprite, after which ChangeSprite ignores all
	/// changes until Reset. The jar prop is detached and thrown.
	/// </summary>
	private void HandlePlayerLifeBarIsZero ()
	{
		Instance.StopRunning();
    	GameManager.Instance.gameOver = true;
		StopRunning();
		SFXManager.Instance.PlayClip("playerDie");
		ChangeSprite(DieSprite);
		ThrowJar.gameObject.SetActive(true);
		ThrowJar.parent = null;
		// The int overload of Random.Range excludes the max, so the horizontal push is -10 or 0.
		ThrowJar.rigidbody2D.AddForce(new Vector2(UnityEngine.Random.Range(-1,1)*10,5f));
		ThrowJar.localScale = new Vector3(0.61f,0.66f,0.61f);
		dustCloudParticles.Play();
		if(GameManager.Instance.dayCount > 0)
		{
			ReportDistance();
		}
	}

	/// <summary>
	/// When dayCount is above 0, a door sound plays. Random.Range(0,2) then gives 0 or 1, so half
	/// the time the run starts reversed, except in DOTA mode.
	/// </summary>
	private void Start()
	{
		if(GameManager.Instance.dayCount > 0)SFXManager.Instance.PlayClip("doorClose");
		if(GameManager.Instance.dayCount > 0 && UnityEngine.Random.Range(0,2) == 0)
		{
            if (!GameManager.Instance.enableDOTA)
            {
                ChangeDirection();
            }
		}
		Physics2D.gravity = _worldGravity;
		evPlayerLifeChange(currentLife/maxLife);
		
		origPos = gameObject.transform.position;
		
		// Hides the base non-run poses so that only the one ChangeSprite activates is visible.
		StandSprite.gameObject.SetActive(false);
		JumpUpSprite.gameObject.SetActive(false);
		JumpDownSprite.gameObject.SetActive(false);
		DieSprite.gameObject.SetActive(false);

		// CurrentSprite must hold a valid renderer before ChangeSprite deactivates it.
		CurrentSprite = RunSprite;
		ChangeSprite(RunSprite);
		runParticles.Play();
		StartCoroutine("PlayRunSFX");
		
		lastCollisionTime = Time.time;

		doubleJump = PowerUpManager.IsUnlocked("Gemini");

        // In DOTA mode the character stands for 6 s, through DOTAWalk, before running.
        if (GameManager.Instance.enableDOTA)
		{
			StopRunning();
			StartCoroutine("DOTAWalk");
			petals.gameObject.SetActive(true);
		}
	}

	private IEnumerator DOTAWalk()
	{
		yield return new WaitForSeconds(6f);
		StartRunning();
	}

	private void Update()
	{
		#region move up if below ground
		// Runs before the pause check. After falling to y -0.5 or below, the character is placed
		// 0.1 above the terrain height sampled from y 20.
		if(transform.position.y <= -0.5f)
		{
			Vector3 pos = gameObject.transform.position;
			float height = HillsGenerator.GetHeightAtPoint(new Vector3(pos.x,20,pos.z));
			pos.y = height + 0.1f;
			transform.position = pos;
		}
		#endregion

		// No movement or input while the game is over, rewards are shown or the game is paused.
		if(GameManager.Instance.gameOver || RewardsManager.Instance.showRewards || PauseMenu.Instance.paused)return;

		_velocity = transform.rigidbody2D.velocity;
		
		#region walk
		// In midair without a recent jar hit, the body keeps its x velocity. Facing Left with
		// _walkSpeed 10 and speedFactor 1.5 gives -15.
		if(!isMidair || lastCollision != null)
		{
			_velocity.x = ((_direction == PlayerDirection.Right)? 1 : -1)* _walkSpeed * speedFactor;
		}
		// Animator speed is half of speedFactor but at least 1: factor 3 gives 1.5 and factor 1.5
		// gives 1.
		RunAnim.speed  = (speedFactor/2f) > 1f ? (speedFactor/2f) : 1f;
        RunAnimDOTA.speed = RunAnim.speed;
		transform.rigidbody2D.velocity = _velocity;
		#endregion

		#region jump
		if(TouchInput.TouchBegan())
		{
			if(_allowedToJump)
			{
				jumpParticles.renderer.material = (_direction == PlayerDirection.Right)? jumpParticleRightMat : jumpParticleLeftMat;
				jumpParticles.startSize = 3f * speedFactor;
				jumpParticles.Stop();
				jumpParticles.Play();
				runParticles.Stop();
				dustCloudParticles.Play();
				if(doubleJump)
				{
					// With double jump, the vertical speed is cut to a quarter before the force is
					// added. Falling at -8 becomes -2, so the second jump does not fight the full
					// fall.
					_velocity.y = rigidbody2D.velocity.y/4f;
					_velocity.x = rigidbody2D.velocity.x;
					rigidbody2D.velocity = _velocity;
				}
				rigidbody2D.AddForce(Vector2.up * _jumpForce);

				// This same gate, dayCount above 0 and the level not complete, guards evJumpPeak
				// and evJumpEnd too.
				if(GameManager.Instance.dayCount > 0 && !GameManager.Instance.levelComplete)
				{
					evJumpStart();
				}
				
				_holdJump = true;
				jumpCount++;
				// Without double jump the first jump locks further jumps, and with it the second
				// does. Landing unlocks them again.
				if(!doubleJump || jumpCount>=2)
				{
					_allowedToJump = false;
				}
				ChangeSprite(JumpUpSprite);
				SFXManager.Instance.PlayClip("playerJumpUp");
				isMidair = true;
			}
		}
		else if(TouchInput.TouchEnded() && _holdJump)
		{
			_holdJump = false;
		}
		
		if(_holdJump)
		{
			transform.rigidbody2D.gravityScale = _holdJumpGravityScale;
		}
		else
		{
			transform.rigidbody2D.gravityScale = 1f;
		}
		#endregion

		CheckMoveDamage();
		RotateToSlope();

		// Falling faster than 0.1 swaps the up pose for the down pose. Since that needs the up
		// pose, evJumpPeak fires once per jump.
		_velocity = rigidbody2D.velocity;
		if(_velocity.y < -0.1f)
		{
			if(CurrentSprite == JumpUpSprite || CurrentSprite == JumpUpSpriteDOTA)
			{
				ChangeSprite(JumpDownSprite);

				if(GameManager.Instance.dayCount > 0 && !GameManager.Instance.levelComplete)
				{
					evJumpPeak();
				}
			}
		}
		else if(_velocity.y > -0.1f)
		{
			if(CurrentSprite == JumpDownSprite || CurrentSprite == JumpDownSpriteDOTA)
			{
				ChangeSprite(JumpUpSprite);
			}
		}
	}

	/// <summary>
	/// Sustained contact with a new jar reverses direction once the cooldown has passed. It does
	/// not add life, unlike the enter handler.
	/// </summary>
	private void OnCollisionStay2D(Collision2D other)
	{
		#region jar
		if(other.gameObject.tag == "Jar" && lastCollision != other.gameObject.transform && Time.time - lastCollisionTime > collisionCoolDown)
		{
			StartCoroutine("ResetLastCollision");
			lastCollisionTime = Time.time;
			lastCollision = other.transform;
			ChangeDirection();
		}
		#endregion
	}

	/// <summary>
	/// Landing on ground or on a jar resets the jump state. A new jar also adds its value as life,
	/// notifies the jar and reverses direction.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D other)
	{
		#region ground
		if(other.gameObject.tag == "Ground")
		{
			_allowedToJump = true;
			jumpCount = 0;
			_holdJump = false;
			isMidair = false;
			if(GameManager.Instance.dayCount > 0 && !GameManager.Instance.levelComplete)
			{
				evJumpEnd();
			}
			// Landing effects play only when the current pose is not already the run pose, so
			// contacts made while running replay nothing.
			if(CurrentSprite != RunSprite && CurrentSprite != RunSpriteDOTA)
			{
				ChangeSprite(RunSprite);
				landParticles.startSize = 2.5f* speedFactor;
				landParticles.Stop();
				landParticles.Play();
				dustCloudParticles.Stop();
				dustCloudParticles.Play();
				waterParticles.Play();
				if(!stoppedRunning)
				{
					runParticles.Play();
					SFXManager.Instance.PlayClip("playerJumpLand");
				}
			}
		}
		#endregion

		#region jar
		else if(other.gameObject.tag == "Jar")
		{
			_allowedToJump = true;
			jumpCount = 0;
			_holdJump = false;
			isMidair = false;
			if(GameManager.Instance.dayCount > 0 && !GameManager.Instance.levelComplete)
			{
				evJumpEnd();
			}
			// Counts a jar only if it differs from the last one handled and collisionCoolDown has
			// passed since the last reversal.
			if(lastCollision != other.gameObject.transform && Time.time - lastCollisionTime > collisionCoolDown)
			{
				SetLastCollision(other.gameObject.transform);
				StartCoroutine("ResetLastCollision");

				Jar j = other.gameObject.GetComponent<Jar>();
				AddLife(j.value);
				j.PlayerCollidesWithJar();
				
				ChangeDirection();
				lastCollisionTime = Time.time;

				runParticles.renderer.material = (_direction == PlayerDirection.Right)? jumpParticleRightMat : jumpParticleLeftMat;

				if(CurrentSprite != RunSprite && CurrentSprite != RunSpriteDOTA)
				{
					ChangeSprite(RunSprite);	
				}
			}

			// On day 0, every jar contact raises this event, even when the guard above skipped the
			// contact.
			if(GameManager.Instance.dayCount == 0)
			{
				evPlayerCollideWithJar();
			}
		}
		#endregion
	}

	/// <summary>
	/// Uses the absolute x distance, so both directions count. From x 0, a tick at 5.2 deducts
	/// moveDamage and moves the reference to 5.2, so the next tick comes at 10.2.
	/// </summary>
	private void CheckMoveDamage()
	{
		if(Mathf.Abs(origPos.x - transform.position.x) >= 5f)
		{
			origPos = transform.position;
			DeductLife(moveDamage);
			waterDamageParticles.Play();
		}
	}

	/// <summary>
	/// Raycasts 0.5 down against the Ground layer only. On a hit the character eases toward the
	/// surface normal at 10×deltaTime. Otherwise it eases back upright at deltaTime.
	/// </summary>
	private void RotateToSlope()
	{
		int layerIndex = LayerMask.NameToLayer("Ground");
		RaycastHit2D hit = Physics2D.Raycast(transform.position,Vector3.down,0.5f,1<<layerIndex);
		if(hit.collider != null)
		{
			var rotation = Quaternion.FromToRotation(transform.up, hit.normal) * transform.rotation;
			transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * 10);
		}
		else
		{
			transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.identity,Time.deltaTime);
		}
	}

	/// <summary>
	/// Loops until StopCoroutine. Any exception from PlayClip is swallowed so the loop keeps going.
	/// The interval is 0.3 s divided by half of speedFactor once that exceeds 2, so factor 4 gives
	/// 0.15 s.
	/// </summary>
	private IEnumerator PlayRunSFX()
	{
		float delay = 0.3f;
		while(true)
		{
			if(!isMidair)
			{
				try
				{
					SFXManager.Instance.PlayClip("playerRunLoop");
				}
				catch{}
			}
			runParticles.startSize = speedFactor;
			yield return new WaitForSeconds(delay/(speedFactor>2f?speedFactor/2f:1f));
		}
	}

	/// <summary>
	/// t is the time since the last jar hit divided by the curve duration. A curve value of 0.5
	/// with a maxSpeedMultiplier of 5 returns 3.5.
	/// </summary>
	private float GetSpeedMultiplier()
	{
		float t = (Time.time - lastCollisionTime)/speedCurve.duration;
		float c = speedCurve.curve.Evaluate(t);
		return 1f + maxSpeedMultiplier * c;
	}

	private void ReportDistance()
	{
		GameManager.Instance.SetCurrentScore(transform.position.x);
	}
	
	#region public methods
	/// <summary>
	/// Keeps only lower values. Repeated calls leave the smallest request in force until
	/// ResetMoveDamage.
	/// </summary>
	public void SetMoveDamage(float damage)
	{
		if(damage < moveDamage)
		{
			moveDamage = damage;
		}
	}

	public void ResetMoveDamage()
	{
		moveDamage = 5.0f;
	}

	/// <summary>
	/// Keeps only higher values. The largest request stays in force until ResetSpeedFactor.
	/// </summary>
	public void SetSpeedFactor(float factor)
	{
		if(speedFactor<factor)
		{
			speedFactor = factor;
		}
	}

	public void ResetSpeedFactor()
	{
		speedFactor = 1f;
	}

	public void StopRunning()
	{
		stoppedRunning = true;
		speedFactor = 0f;
		runParticles.Stop();
		StopCoroutine("PlayRunSFX");
		ChangeSprite(StandSprite);
	}

	public void StartRunning()
	{
		stoppedRunning = false;
		ResetSpeedFactor();
		runParticles.Play();
		StartCoroutine("PlayRunSFX");
		ChangeSprite(RunSprite);
	}

	/// <summary>
	/// Clamps at maxLife, then broadcasts the fraction.
	/// </summary>
	public void AddLife(float value)
	{
		currentLife += value;
		currentLife = currentLife > maxLife? maxLife : currentLife;
		evPlayerLifeChange(currentLife/maxLife);
	}

	/// <summary>
	/// Clamps at 0, then broadcasts the fraction.
	/// </summary>
	public void DeductLife(float damage)
	{
		currentLife -= damage;
		currentLife = currentLife < 0f? 0 : currentLife;
		evPlayerLifeChange(currentLife/maxLife);
	}
	
	/// <summary>
	/// Mirrors the character through the x scale, reports distance at every turn and raises
	/// evChangeDirection only if it has subscribers.
	/// </summary>
	public void ChangeDirection()
	{
		_direction = (_direction == PlayerDirection.Right)? PlayerDirection.Left : PlayerDirection.Right;
		transform.localScale = new Vector3((_direction == PlayerDirection.Right)? 1f : -1f,1,1);
		ReportDistance();
		if(evChangeDirection != null) evChangeDirection();
	}
	
	public bool IsInMidAir()
	{
		return isMidair;
	}

	public void SetLastCollision(Transform t)
	{
		lastCollision = t;
	}
	#endregion

	private IEnumerator ResetLastCollision()
	{
		yield return new WaitForSeconds(1.0f);
		SetLastCollision(null);
	}

	/// <summary>
	/// Nothing changes once the die pose is current. When stopped, the run pose becomes the stand
	/// pose. DOTA mode then maps each base pose to its DOTA variant, so stopped and DOTA together
	/// give StandSpriteDOTA.
	/// </summary>
	private void ChangeSprite(SpriteRenderer r)
	{
		if(CurrentSprite == DieSprite || CurrentSprite == DieSpriteDOTA)return;
		if(stoppedRunning)
		{
			if(r == RunSprite || r == RunSpriteDOTA)
			{
				r = StandSprite;
			}
		}

        if (GameManager.Instance.enableDOTA)
		{
			if(r == RunSprite)
			{
				r = RunSpriteDOTA;
			}
			else if(r == JumpUpSprite)
			{
				r = JumpUpSpriteDOTA;
			}
			else if(r == JumpDownSprite)
			{
				r = JumpDownSpriteDOTA;
			}
			else if(r == DieSprite)
			{
				r = DieSpriteDOTA;
			}
			else if(r == StandSprite)
			{
				r = StandSpriteDOTA;
			}
		}

		CurrentSprite.gameObject.SetActive(false);
		CurrentSprite = r;
		CurrentSprite.gameObject.SetActive(true);
	}

	public void ShowPlayerSprite(bool val)
	{
		CurrentSprite.gameObject.SetActive(val);
	}

	public float GetCurrentLife()
	{
		return currentLife;
	}

	public void Reset()
	{
		CurrentSprite.gameObject.SetActive(false);
		// Assigning directly, without ChangeSprite, clears the die pose that would otherwise block
		// every later change.
		CurrentSprite = StandSprite;
		CurrentSprite.gameObject.SetActive(true);
		StandSprite.gameObject.SetActive(true);
		rigidbody2D.velocity = Vector3.zero;
		StopRunning();
		ResetSpeedFactor();
		ThrowJar.gameObject.SetActive(false);
		ThrowJar.parent = gameObject.transform;
		ThrowJar.localScale = new Vector3(0.61f,0.66f,0.61f);
		ThrowJar.localPosition = new Vector3(0.71f,1.48f,-0.16f);
		// The clamp in AddLife turns this into a full refill and broadcasts 1.
		AddLife(maxLife);
		// Clears the flag so a later zero life can signal again.
		FindObjectOfType<Lifebar>().dieEventSent = false;
	}
}
