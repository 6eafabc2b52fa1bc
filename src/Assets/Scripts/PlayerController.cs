/*
 * Drives the player. Update handles the pause toggle and, while the player is alive, unpaused and
 * not in a screen fade, runs Movement, which checks the ground by linecast, reads keyboard and
 * touch input for jumps and dashes, and moves the body sideways. Dashing is a coroutine that
 * suspends gravity and sets the flags that BreakableBlock, the HUD cooldown bar and enemy
 * collisions read. Tagged collisions and triggers kill the player, add crystal points or end the
 * level through GameManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (CircleCollider2D))]
[RequireComponent(typeof (Animator))]
[RequireComponent(typeof (SpriteRenderer))]
[RequireComponent(typeof (Rigidbody2D))]

public class PlayerController : MonoBehaviour {

	public static PlayerController instance;

	public int points;

	private GameManager gameManager;

	public bool isAlive = true;
	public float life = 1;

	public bool isGrounded;
	public float speedX;
	public float velocity;

	public float force = 1000;
	public float jumpTime = 0.4f;
	public float jumpDelay = 0.4f;
	public bool isJumping = false;


	public Transform ground;

	[HideInInspector] public bool isDashing = false;
	public bool isDashCooldownDone = true;
	public float dashSpeed = 20f;
	public float dashDuration = 1f;
	public float dashCooldown = 1.5f;
	public float speedCentralization = 0.1f;
	public float deathJumpForce = 1000f;

	private Animator animator;

	public Collider2D[] myColliders;

	public bool  inputIsOn = true;

	int screenSizeX = Screen.width;
	int screenSizeY = Screen.height;
	int buttonSizeX = 180;
	int buttonSizeY = 90;

	public AudioClip walkingSound, jumpSound, landingSound, dashSound;
	private AudioSource audioSource;

	private ParticleSystem dashParticles;
	private ParticleSystem runningParticles;

	private float dashStartTime;
	
	private float defaultGravityScale = 1f;

	Text text;
	GameObject score;
	
	public bool paused = false;
	public GameObject pauseCanvas;

	int divider = 0;

	void Awake() {
		instance = this;
	}
	
	void Start() {
		gameManager = GameManager.instance;
		animator = gameObject.GetComponent<Animator>();
		text = GetComponentInChildren<Text>();
		score = GameObject.Find("Points");
		audioSource = GetComponent<AudioSource>();
		dashParticles = transform.FindChild("DashParticles").GetComponent<ParticleSystem>();
		runningParticles = transform.FindChild("RunningParticles").GetComponent<ParticleSystem>();
		defaultGravityScale = rigidbody2D.gravityScale;
	}

	// Update is called once per frame
	void Update() {
		if(!paused && Input.GetButtonDown("Pause")) {
			pauseCanvas.SetActive(true);
			// A time scale of zero freezes physics and Time.time, so dash timers stop too; Update
			// still runs, which lets the same button unpause.
			Time.timeScale = 0;
			paused = true;
		}
		else if(paused && Input.GetButtonDown("Pause")) {
			pauseCanvas.SetActive(false);
			Time.timeScale = 1;
			paused = false;
		}
		
		if(!paused && isAlive && !gameManager.isScreenFading) {
			Movement();
		}
	}

	void FixedUpdate() {
		if(isAlive && !gameManager.isScreenFading) {
			animator.SetBool("isGrounded", isGrounded);
			animator.SetBool("isJumping", isJumping);
			animator.SetBool("isDashing", isDashing);
		}
	}
	
	void Jump() {
		PlaySoundClip(jumpSound);
		rigidbody2D.AddForce(transform.up * force);
		isJumping = true;
		animator.SetBool("isJumping", isJumping);
	}
	
	void Dash() {
		if(CanDash()) {
			StartCoroutine(DashCoroutine());
		}
	}

	bool CanDash() {
		return (!isDashing && isDashCooldownDone);
	}

	/// <summary>
	/// Gravity is zeroed and vertical speed cleared so the dash stays level; the loop runs until
	/// dashCooldown has passed since dashStartTime and ends the dash after dashDuration. With the
	/// defaults the dash lasts 1 s and the next one is allowed 1.5 s after it began.
	/// </summary>
	IEnumerator DashCoroutine() {
		Rigidbody2D rBody = rigidbody2D;

		dashStartTime = Time.time;
		PlaySoundClip(dashSound);
		rBody.gravityScale = 0;
		rBody.velocity = new Vector2(rBody.velocity.x, 0);
		isDashing = true;
		isDashCooldownDone = false;

		while(Time.time < dashStartTime + dashCooldown) {
			if(isDashing) {
				SetTraceSprite();
				dashParticles.Emit(1);

				if(Time.time > dashStartTime + dashDuration) {
					isDashing = false;
					rBody.gravityScale = defaultGravityScale;
				}
			}

			yield return null;
		}
		isDashCooldownDone = true;
	}
	
	void SetTraceSprite() {
		dashParticles.renderer.material.mainTexture = GetComponent<SpriteRenderer>().sprite.texture;
	}


	void Movement() {
		bool wasInAir = !isGrounded;
		// The line from the player to the ground child only hits colliders on the Plataforma
		// layer; the mask is one bit at that layer's index.
		isGrounded = Physics2D.Linecast(transform.position, ground.position, 1 << LayerMask.NameToLayer("Plataforma"));

		if(isGrounded) {
			// wasInAir was read before the linecast, so the landing sound plays only on the first
			// grounded frame.
			if(wasInAir) {
				PlaySoundClip(landingSound);
			}
			if(Input.GetButtonDown("Jump")) {
				Jump();
			}
			// Touch jumps are only checked while grounded, the same as the Jump button.
			TouchInputJump();
		}
		else {
			if(rigidbody2D.velocity.y <= 0) {
				isJumping = false;
			}
		}

		if(life <= 0) {
			Destroy(transform.gameObject);
		}

		if(Input.GetButtonDown("Fire1")) {
			Dash();
		}
		TouchInputDash();

		// Horizontal input scales speedX and velocity adds a steady drift; with speedX 5, velocity
		// 3, full input and deltaTime 0.02 the move is 0.16 units, plus dashSpeed times deltaTime
		// while dashing.
		transform.Translate((Input.GetAxis("Horizontal") * speedX + velocity) * Time.deltaTime, 0, 0);

		if(isDashing) {
			transform.Translate(dashSpeed * Time.deltaTime, 0, 0);
		}
	}

	/// <summary>
	/// Checks the first two touches; a touch that begins on the right half of the screen asks for a
	/// dash, which CanDash still gates.
	/// </summary>
	bool TouchInputDash() {
		bool hasTouchedScreenForDash = false;

		if(Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Began) {
				Touch touch = Input.GetTouch(0);

				if(touch.position.x > Screen.width / 2) {
					Dash();
					hasTouchedScreenForDash = true;
				}
			}
		}

		if(Input.touchCount > 1) {
			if(Input.GetTouch(1).phase == TouchPhase.Began) {
				Touch touch = Input.GetTouch(1);

				if(touch.position.x > Screen.width / 2) {
					Dash();
					hasTouchedScreenForDash = true;
				}
			}
		}

		return hasTouchedScreenForDash;
	}

	/// <summary>
	/// Mirrors TouchInputDash for the left half of the screen and calls Jump for each new touch
	/// there.
	/// </summary>
	bool TouchInputJump() {
		bool hasTouchedForJump = false;

		if(Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Began) {
				Touch touch = Input.GetTouch(0);
				
				if(touch.position.x < Screen.width / 2) {
					Jump();
					hasTouchedForJump = true;
				}
			}
		}

		if(Input.touchCount > 1) {
			if(Input.GetTouch(1).phase == TouchPhase.Began) {
				Touch touch = Input.GetTouch(1);

				if(touch.position.x < Screen.width / 2) {
					Jump();
					hasTouchedForJump = true;
				}
			}
		}

		return hasTouchedForJump;
	}

	bool IsTouchInRect(Touch touch, Rect box) {
		if(box.Contains(new Vector2(touch.position.x, screenSizeY - buttonSizeY + touch.position.y))) {
			return true;
		}

		return false;	
	}
	
	IEnumerator RestartLevel() {
		yield return new WaitForSeconds(1);
		Application.LoadLevel(Application.loadedLevel);
	}
	
	/// <summary>
	/// Runs once per life: the colliders are disabled so the body falls through the level after the
	/// upward death hop, and RestartLevel reloads the current scene after one second of scaled
	/// time.
	/// </summary>
	public void Die() {
		if(isAlive) {
			StopCoroutine("DashCoroutine");
			foreach(Collider2D col in myColliders) {
				col.enabled = false;
			}
			isAlive = false;
			rigidbody2D.velocity = Vector2.zero;
			rigidbody2D.AddRelativeForce(deathJumpForce * Vector2.up);
			GetComponent<CircleCollider2D>().enabled = false;
			
			StartCoroutine(RestartLevel());
		}
	}

	void PlaySoundClip(AudioClip soundClip) {
		audioSource.PlayOneShot(soundClip);
	}
	
	public float GetCooldownPercentage() {
		if(isDashCooldownDone) {
			return 1;
		}
		
		// Fraction of the cooldown that has passed; with dashCooldown 1.5 and 0.6 s since
		// dashStartTime this returns 1 - 0.9/1.5 = 0.4.
		return 1 - (dashStartTime + dashCooldown - Time.time) / dashCooldown;
	}

	void OnCollisionEnter2D (Collision2D collision) {
		string collision_tag =  collision.gameObject.tag;

		if (collision_tag == "Spike") {
			Debug.Log("Hit Spike");
			Die();
		} else if (collision_tag == "Water") {
			Debug.Log("Hit Water");
			Die();
		} else if (collision_tag == "Enemy"){
			// Enemies are only harmless while dashing; spikes, water and kill zones always kill.
			if(!isDashing) {
				Die();
			}
		} else if (collision_tag == "KillZone") {
			Die();
		}
	}

	public void _EmitParticle() {
		runningParticles.Emit(2);
	}

	void OnTriggerEnter2D(Collider2D other) {
		string tag = other.gameObject.tag;

		if(tag.Equals("AncientTree")) {
			gameManager.FadeOut(true);
		}

		if(tag.Equals("Kill")) {
			if(life > 0) {
				life--;
				Destroy(transform.gameObject);
			}
		}
		
		// Crystals add 5 or 10 points, refresh the child Text and are removed.
		if(tag.Equals("GreenCrystal")) {
			points += 5;
			text.text = points.ToString();
			Destroy(other.gameObject);
		}
		
		if(tag.Equals("BlueCrystal")) {
			points += 10;
			text.text = points.ToString();
			Destroy(other.gameObject);
		}
	}  
	
}
