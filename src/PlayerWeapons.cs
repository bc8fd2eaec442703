/*
 * Turns Unity input axes, buttons and keys into controller input, tracks which way the player
 * faces, and fires pooled bullets under a rate limit. Awake derives the shot interval, bullet
 * speed and bullet lifetime from the saved player stats. It also subscribes to the controller's
 * state events, which CharacterAnimationEvent uses to shrink the capsule while crouching and to
 * block shooting.
 */
using UnityEngine;
using System.Collections;

public class PlayerWeapons : MonoBehaviour
{
	// Public Vars:
	public float bulletSpeed;
	public AudioClip bulletSound;
	public AudioClip pickupSound;
	public bool shootButtonTouched = false;
	public int direction;
	public GameObject currentBullet;
	public RaycastCharacterController controller;
	public CapsuleCollider CapCollider;

	public float baseBulletSpeed = 15f;
	public float baseFireRate = 0.4f; 
	
	// Private Vars:
	private float fireRate = 0.4f;
	private float bulletCounter = 0;
	private float bulletPos;
	private PlayerSkelAnimator directionChecker;
	private float standingColliderCenterY;
	private float crouchingColliderCenterY;
	private float standingColliderSizeY;
	private float crouchingColliderSizeY;
	private float crouchingColliderRadiusY;
	private float standingColliderRadiusY;
	private CharacterState charState;
	private PlayerSkelAnimator anim;
	
	
	private void Awake(){
		this.directionChecker = this.GetComponentInChildren<PlayerSkelAnimator>();
		this.direction = 1;

		// The controller must be assigned before Awake; this subscription is what keeps charState
		// current.
		controller.CharacterAnimationEvent += CharacterAnimationEvent;

		standingColliderCenterY = CapCollider.center.y;
		crouchingColliderCenterY = -0.2f;
		standingColliderSizeY = CapCollider.height;
		crouchingColliderSizeY = 0.3f; 
		standingColliderRadiusY = CapCollider.radius;
		crouchingColliderRadiusY = 0.3f; 

		anim = GetComponentInChildren<PlayerSkelAnimator>();

		// Each fire-rate point cuts 0.025 s from the gap between shots: with a stat of 4, the gap
		// is 0.4 - 0.1 = 0.3 s.
		this.fireRate = this.baseFireRate - (PlayerGameData.Instance.fireRate * 0.025f);
		// Each bullet-speed point adds 15% of the base: with a stat of 2, the speed is 15 + 15 * 2
		// * 0.15 = 19.5.
		this.bulletSpeed = this.baseBulletSpeed + (this.baseBulletSpeed * PlayerGameData.Instance.bulletSpeed * 0.15f);

		this.audio.volume = PlayerGameData.Instance.isSoundOn ? 0.35f : 0;
		
		if (currentBullet != null){
			// Each range point adds 0.05 s of bullet life: a range of 4 gives 0.3 + 0.2 = 0.5 s.
			this.currentBullet.GetComponent<Bullet>().bulletLifeTime = 0.3f + PlayerGameData.Instance.bulletRange * 0.05f;
		}
	}
	
	public IEnumerator UpdateBulletsPool(){
		yield return new WaitForSeconds(0.1f);
		GameManager.Instance.objectPoolManager.playerBullets.InitObjects(this.currentBullet, 20);
	}
	
	// Update is called once per frame
	void Update ()
	{
		bulletCounter = bulletCounter + Time.deltaTime;
		
		// Axis values within ±0.5 write nothing, so the facing direction keeps its last value.
		if (Input.GetAxis ("Horizontal") > 0.5f) {
			controller.characterInput.x = 1;
			direction = 1;
		}
		
		if (Input.GetAxis ("Horizontal") < -0.5f) {
			controller.characterInput.x = -1;
			direction = -1;
		}
		bulletPos = direction; 
		
		if (Input.GetAxis ("Vertical") < -0.5f) {
			controller.characterInput.y = -1;
		}
		
		if (Input.GetButtonDown ("Jump")) {
			controller.characterInput.jumpButtonDown = true;
		}
		
		if (Input.GetKey(KeyCode.LeftShift) || this.shootButtonTouched || Input.GetButton("Fire3")) {
			if (bulletCounter > fireRate && charState != CharacterState.CROUCHING) {
															
				anim.Shoot();

				GameObject shot = GameManager.Instance.objectPoolManager.playerBullets.GetObj(new Vector3(transform.position.x + bulletPos,  transform.position.y + 0.2f, currentBullet.transform.position.z), Quaternion.Euler(0,180,0));
				// Keeps the new bullet from colliding with the player who fired it.
				Physics.IgnoreCollision(shot.collider, GameManager.Instance.player.collider);
				this.audio.PlayOneShot(this.bulletSound);
				if (this.direction == 1) {
					shot.transform.rigidbody.velocity = new Vector3 (this.bulletSpeed, shot.transform.rigidbody.velocity.y, shot.transform.rigidbody.velocity.z);
					// An x scale of -1 flips the bullet to face right; a left-facing shot keeps 1.
					shot.transform.localScale = new Vector3(-1,1,1);
				}
				else if (this.direction == -1) {
					shot.transform.localScale = new Vector3(1,1,1);
					shot.transform.rigidbody.velocity = new Vector3 ( -1 * this.bulletSpeed, shot.transform.rigidbody.velocity.y, shot.transform.rigidbody.velocity.z);
				}
				
				bulletCounter = 0;
			}
		}
		
		// Arrow keys set direction after the shot has fired, so a change here affects bullet
		// placement and velocity only from the next frame.
		if (Input.GetKey(KeyCode.LeftArrow)){
			this.direction = -1;
		}
		else if (Input.GetKey(KeyCode.RightArrow)){
			this.direction = 1;
		}
	}

	public void CharacterAnimationEvent( CharacterState state, CharacterState previousState) {

		charState = state;
		
		// Entering either crouch state shrinks the radius and lowers the center, and leaving one
		// restores the standing values. Other transitions leave the collider alone, and its height
		// is never changed.
		if (state == CharacterState.CROUCHING || state == CharacterState.CROUCH_SLIDING) {
			CapCollider.radius = crouchingColliderRadiusY;
			CapCollider.center = new Vector3(CapCollider.center.x, crouchingColliderCenterY, CapCollider.center.z);
		} else if (previousState == CharacterState.CROUCHING || previousState == CharacterState.CROUCH_SLIDING) {
			CapCollider.radius = standingColliderRadiusY;
			CapCollider.center = new Vector3(CapCollider.center.x, standingColliderCenterY, CapCollider.center.z);
		}
	}
}
