/*
 * Aims each bullet at the target instead of firing it straight ahead, and sets a 2-second attack
 * time.
 */
using UnityEngine;

public class EnemyGroundShootingDirected : EnemyGroundShootingNew {

	public float bulletForce = 500f;

	// Use this for initialization
	protected override void Start () {
		base.Start();
		this.attackTime = 2f;
	}
	
	public override void Shoot()
	{
		GameObject bullet = Instantiate(this.enemyBullet, new Vector3(thisTransform.position.x, thisTransform.position.y + 0.2f, -0.5f), Quaternion.identity) as GameObject;
		bullet.GetComponent<EnemyBullet>().bulletDamage = this.CalcDamageToPlayer();
		// Normalising the direction first makes the push equal to bulletForce (500 by default) at
		// any distance.
		bullet.rigidbody.AddForce(Vector3.Normalize(targetTransform.position - thisTransform.position) * bulletForce);
		bullet.transform.localScale = new Vector3(this.direction ? 1 : -1, 1, 1);
		bullet.GetComponent<EnemyBullet>().bulletDamage = this.CalcDamageToPlayer();
	}
}
