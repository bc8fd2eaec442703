/*
 * A flying enemy that stops closing in once within minDistance and fires spread shots from a
 * looping coroutine. Every attackSpeed seconds the loop copies the current contact damage onto the
 * bullet prefab. If the target is near and visible, it then spawns bullets pushed up, down and in
 * three directions on the facing side.
 */
using UnityEngine;
using System.Collections;

public class EnemyFlyingShootingCircle : EnemyFlying 
{   
    public GameObject bullet;

    public AudioSource shootAudioSource;

    public float attackSpeed;
    public Transform shootPosition;

    public float minDistance = 3;
    public float bulletVelocity = 500;

    protected override void Start()
    {
        base.Start();
        // The loop runs for as long as this object is active; a killed enemy fires no more.
        StartCoroutine(ShootingCoroutine());
    }    

    public override void OnEnemyUpdate()
    {
        isAgroed = true;

        if (isAlive)
        {
            transform.localScale = new Vector3(direction ? -1 : 1, 1, 1);            
            // Inside minDistance the enemy stops adding force but the shooting loop keeps going,
            // so it hangs near the target and fires.
            if (target != null && distance>minDistance)
            {
                dir = (targetTransform.position - thisTransform.position);
                dir = dir.normalized;
                rigidbody.AddForce(dir * speed * Time.deltaTime);
            }
        }
    }

    IEnumerator ShootingCoroutine()
    {
        Vector3 shootDirLeftUp = new Vector3(-1, 1, 0);
        Vector3 shootDirLeftDown = new Vector3(-1, -1, 0);

        Vector3 shootDirRightUp = new Vector3(1, 1, 0);
        Vector3 shootDirRightDown = new Vector3(1, -1, 0);

        RaycastHit hitInfo;
        while (true)
        {
            // Set on the prefab itself, so every bullet instantiated from it afterward copies the
            // damage as it stands now.
            bullet.GetComponent<EnemyBullet>().bulletDamage = CalcDamageToPlayer();
            // Fires only while alive, within 10 units and only with a clear line: the first collider
            // on the line must be the target itself.
            if (distance < 10f && isAlive)
                if (Physics.Linecast(thisTransform.position, targetTransform.position, out hitInfo))
                    if (hitInfo.collider.transform == targetTransform)
                    {
                        GameObject shot = Instantiate(bullet, shootPosition.position,Quaternion.identity) as GameObject;
                        // Each direction is normalized before scaling, so diagonal shots get the
                        // same bulletVelocity force as straight ones.
                        shot.rigidbody.AddForce(Vector3.Normalize(Vector3.up) * bulletVelocity);

                        shot = Instantiate(bullet, shootPosition.position, Quaternion.identity) as GameObject;
                        shot.rigidbody.AddForce(Vector3.Normalize(Vector3.down) * bulletVelocity);

                        // When direction is false the side volley goes left; when true it goes
                        // right, matching the scale flip in OnEnemyUpdate.
                        if (!direction)
                        {
                            shot = Instantiate(bullet, shootPosition.position, Quaternion.identity) as GameObject;
                            shot.rigidbody.AddForce(Vector3.Normalize(Vector3.left) * bulletVelocity);
                            
                            shot = Instantiate(bullet, shootPosition.position, Quaternion.identity) as GameObject;
                            shot.rigidbody.AddForce(Vector3.Normalize(shootDirLeftUp) * bulletVelocity);

                            shot = Instantiate(bullet, shootPosition.position, Quaternion.identity) as GameObject;
                            shot.rigidbody.AddForce(Vector3.Normalize(shootDirLeftDown) * bulletVelocity);
                        }
                        else
                        {
                            shot = Instantiate(bullet, shootPosition.position, Quaternion.identity) as GameObject;
                            shot.rigidbody.AddForce(Vector3.Normalize(Vector3.right) * bulletVelocity);

                            shot = Instantiate(bullet, shootPosition.position, Quaternion.identity) as GameObject;
                            shot.rigidbody.AddForce(Vector3.Normalize(shootDirRightUp) * bulletVelocity);

                            shot = Instantiate(bullet, shootPosition.position, Quaternion.identity) as GameObject;
                            shot.rigidbody.AddForce(Vector3.Normalize(shootDirRightDown) * bulletVelocity);
                        }
                        shootAudioSource.Play();
                    }

            // Waits attackSpeed seconds whether or not anything was fired, so the volley rate
            // stays fixed.
            yield return new WaitForSeconds(attackSpeed);
        }
    }
}
