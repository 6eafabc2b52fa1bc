/*
 * Breaks apart when a dashing player enters its trigger, with a sound and a screen shake, and
 * kills the player when they are not dashing.
 */
using UnityEngine;
using System.Collections;

public class BreakableBlock : MonoBehaviour {
	
	private GameManager gameManager;
	private PlayerController playerScript;
	
	private ParticleSystem rockParticles;
	private SpriteRenderer spriteRenderer;
	private Collider2D collider;
	
	public float breakShakeDuration = 0.5f;
	public float breakShakeStrength = 0.1f;
	
	// Use this for initialization
	void Start () {
		gameManager = GameManager.instance;
		playerScript = PlayerController.instance;
		
		rockParticles = transform.FindChild("RockParticles").GetComponent<ParticleSystem>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		collider = GetComponent<CircleCollider2D>();
	}
	
	void OnTriggerEnter2D(Collider2D c) {
		if(c.CompareTag("Player")) {
			if(playerScript.isDashing) {
				audio.Play();
				gameManager.ShakeScreen(breakShakeDuration, breakShakeStrength);
				StartCoroutine(Die());
			}
			else {
				playerScript.Die();
			}
		}
	}
	
	/// <summary>
	/// The collider and sprite are switched off at once so the block cannot trigger again, ten rock
	/// particles burst out, and the object is only destroyed three seconds later so the child
	/// particles and the sound can finish.
	/// </summary>
	IEnumerator Die() {
		float deathTime = Time.time + 3f;
		collider.enabled = false;
		rockParticles.Emit(10);
		spriteRenderer.enabled = false;
		while(Time.time < deathTime) {
			yield return null;
		}
		Destroy(gameObject);
	}
}
