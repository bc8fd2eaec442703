/*
 * Drives a ground enemy that walks toward the player and fires horizontal bullets once close
 * enough. OnEnemyUpdate checks line of sight, moves the enemy without stepping off ledges or into
 * walls, and sets the shooting flag. The Attack coroutine reads that flag, fires one bullet and
 * clears it, so each shot needs a fresh request from the update.
 */
using UnityEngine;
using System.Collections;

public class EnemyGroundShooting : EnemyAsbtract {

	public float shootDistance = 9.0f;
	public AudioClip shootSound;
	public GameObject enemyBullet;		
	
	private bool shooting;
	private RaycastHit hitLeft;
	private RaycastHit hitRight;
	private RaycastHit hitDown;
	private Transform playerTransform;
	private RaycastHit rh;
	private BoxCollider bc;
	private Rigidbody thisRigidbody;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();

		this.thisRigidbody = this.rigidbody;
		this.playerTransform = GameManager.Instance.player.transform;
		this.bc = this.GetComponent<BoxCollider>();
	}

	
	public override void OnEnemyUpdate(){
		this.isAgroed = true;
		if(this.isAlive)
		{
			Debug.DrawLine(this.thisTransform.position + this.bc.center, this.playerTransform.position, Color.green);
			this.enemySprite.FlipX = !direction;
			// Line of sight counts only when the first collider hit by the line from the collider
			// centre is the player's own transform.
			if(Physics.Linecast(thisTransform.position + bc.center, this.playerTransform.position, out this.rh) && rh.collider.transform == this.playerTransform)
			{
				// Inside 8 units the enemy stops horizontally, but it keeps its vertical velocity
				// so gravity still applies.
				if(distance < 8.0f)
					this.thisRigidbody.velocity = new Vector3(0,this.thisRigidbody.velocity.y);
				else
				{
					// This probes 2 units down from a point 2 units ahead, so it moves only if
					// there is ground ahead and no wall within 2 units.
					if(Physics.Raycast(thisTransform.position + new Vector3(direction?2:-2, 0, 0), Vector3.down, 2.0f))
				    {
						if(!Physics.Raycast(this.thisTransform.position, this.direction ? Vector3.right : Vector3.left, 2.0f))
						{
							this.thisRigidbody.velocity = new Vector3(this.direction?3:-3, this.thisRigidbody.velocity.y);
		            		this.enemySpriteAnimator.Play(enemyName);
						}
				    }
					
				}
					
				// With the default shootDistance of 9, a distance of 8.5 can both keep the enemy
				// walking and arm a shot.
				if(this.distance < this.shootDistance && !this.shooting)
				{
					this.shooting = true;
					this.enemySpriteAnimator.Play(enemyName + "Idle");
				}
			}
			else
			{
				if(Physics.Raycast(thisTransform.position + new Vector3(direction?2:-2, 0, 0), Vector3.down, 2.0f))
			    {
					// Without line of sight it still advances toward the player, but it halts once
					// within 2 units.
					if(!Physics.Raycast(this.thisTransform.position, this.direction ? Vector3.right : Vector3.left, 2.0f) && this.distance > 2.0f)
					{
						this.thisRigidbody.velocity = new Vector3(this.direction?3:-3, this.thisRigidbody.velocity.y);
	            		this.enemySpriteAnimator.Play(enemyName);
					}
					else
						this.enemySpriteAnimator.Play(enemyName + "Idle");
			    }
				else
					this.enemySpriteAnimator.Play(enemyName + "Idle");
			}
		}
	}
	
	public override IEnumerator Attack()
	{	
		float shotPos = 0.0f;
		float bulletAngle = 0.0f;
		float bulletVelocity = 0.0f;		
		while(true)
		{
			if(this.shooting && this.isAlive)
			{
				if(this.direction)
				{
					shotPos = 0.5f;
					bulletAngle = 0.0f;
					bulletVelocity = 16.0f;
				}
				else
				{
					shotPos = -0.5f;
					bulletAngle = 180.0f;
					bulletVelocity = -16.0f;
				}
				GameObject bullet = Instantiate(this.enemyBullet, new Vector3(thisTransform.position.x + shotPos, thisTransform.position.y + 0.5f, 0.0f), Quaternion.Euler(0, 180.0f, bulletAngle)) as GameObject;
				bullet.GetComponent<EnemyBullet>().bulletDamage = this.CalcDamageToPlayer();
				bullet.rigidbody.velocity = new Vector3(bulletVelocity, 0.0f, 0.0f);	
				this.shooting = false;
			}
			// The 1-second wait caps firing at one shot per second, however often the flag is set.
			yield return new WaitForSeconds(1.0f);
		}
		
	}	
}
