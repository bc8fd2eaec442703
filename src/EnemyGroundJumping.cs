/*
 * A ground enemy that hops toward the player and strikes at close range. OnEnemyUpdate acts only
 * while there is a clear line from its box centre to the target. While there is, it builds up
 * counter, turns to face the target, jumps once counter passes jumpSpeed, walks when grounded and
 * far away, and sets attacking when close. The Attack coroutine deals damage on its own timer and
 * clears attacking, so every hit needs an update to set the flag again.
 */
using UnityEngine;
using System.Collections;

public class EnemyGroundJumping : EnemyAsbtract
{
    public float jumpSpeed = 2;   

    public float attackSpeed = 1;
    private bool attacking = false;

    private RaycastHit rh;

    private BoxCollider bc;

    private Rigidbody thisRigidbody;

    protected override void Start()
    {
        base.Start();
        thisRigidbody = rigidbody;
        
        SetLevel(enemyLevel);
        
        // OnEnemyUpdate offsets its rays from this collider's centre, so the object needs a
        // BoxCollider.
        bc = GetComponent<BoxCollider>();
    }   
    
    public override void OnEnemyUpdate()
    {
        isAgroed = true;
        
        if (isAlive)
        {
            Debug.DrawLine(thisTransform.position + bc.center, targetTransform.position, Color.green);
            
            // Without line of sight, counter keeps its value and the idle animation plays.
            if (Physics.Linecast(thisTransform.position + bc.center, targetTransform.position, out rh) && rh.collider.transform == targetTransform)
                {
                    counter += Time.deltaTime;

                    // The enemy only turns to face the target before the jump timer runs out and
                    // while touched is set.
                    if (counter < jumpSpeed && touched)
                    {
                        direction = targetTransform.position.x > thisTransform.position.x ? true : false;
                        transform.localScale = new Vector3(direction ? -1 : 1, 1, 1);
                    } 

                    // It jumps only from 3 units or more away, and only if three things hold:
                    // there is ground within 2 units below a point 2 units short of the target on
                    // this enemy's side, there is no obstacle within 2 units ahead, and counter
                    // has passed jumpSpeed.
                    if (counter > jumpSpeed && distance >= 3)
                    {
                        if (Physics.Raycast(targetTransform.position + new Vector3(direction ? -2 : 2, 0, 0), Vector3.down, 2))
                        {
                            if (!Physics.Raycast(thisTransform.position, direction ? Vector3.right : Vector3.left, 2))
                            {
                                playerDist = (targetTransform.position.x - thisTransform.position.x);
                                counter = 0;
                                touched = false;
                                // Horizontal speed grows with the gap: a target 4 units to the
                                // right gives 6 across and 8 up. Resetting counter makes the next
                                // jump wait jumpSpeed again. Clearing touched pauses turning and
                                // walking until it is set again.
                                thisRigidbody.velocity = new Vector3(playerDist * 1.5f, 8, thisRigidbody.velocity.z);
                                enemySpriteAnimator.Play(enemyName + "Jump");
                            }
                        }
                    }

                    // Walking and attacking need touched and ground within 1 unit below a point 1
                    // unit ahead of the box centre, so no walking velocity is set when there is no
                    // ground ahead.
                    if (Physics.Raycast(thisTransform.position + bc.center + new Vector3(direction ? 1 : -1, 0, 0), Vector3.down, 1) && touched)           
                    {
                        direction = targetTransform.position.x > thisTransform.position.x ? true : false;
                        enemySprite.FlipX = direction;
                        if (distance > 1.7f)
                        {
                            // Walks at a fixed 5 toward the target and keeps the current vertical
                            // and depth velocity.
                            thisRigidbody.velocity = new Vector3(Mathf.Sign(targetTransform.position.x - thisTransform.position.x) * 5, thisRigidbody.velocity.y, thisRigidbody.velocity.z);
                            enemySpriteAnimator.Play(enemyName + "Jump");
                            attacking = false;
                        }
                        else
                            if (distance <= 1.7f && ydistance < 1)                        
                            {
                                Debug.DrawRay(thisTransform.position + new Vector3(direction ? 2 : -2, 0, 0), Vector3.down, Color.red);
                                Debug.DrawRay(thisTransform.position, direction ? Vector3.right : Vector3.left, Color.green);
                                attacking = true;
                                //если зашел возле монстра наносим урон 
                                thisRigidbody.velocity = new Vector3(0, thisRigidbody.velocity.y, thisRigidbody.velocity.z);
                                enemySpriteAnimator.Play(enemyName + "Attack");                               
                            }
                    }                                         
                }
                else
                    enemySpriteAnimator.Play(enemyName + "Idle");
        }
    }   

    /// <summary>
    /// Checks every attackSpeed seconds. A hit lands only if the update set attacking, distance is
    /// within 1.7, ydistance is under 0.5 (tighter than the 1 that started the attack), and counter
    /// is at least attackSpeed. After a jump resets counter, no damage is dealt until attackSpeed
    /// seconds of line of sight have passed.
    /// </summary>
    public override IEnumerator Attack()
    {
        while (true)
        {
            yield return new WaitForSeconds(attackSpeed); 
                        if (attacking && isAlive)
                        {
                            if (distance <= 1.7f && ydistance < 0.5f && counter >= attackSpeed)
                            {
                                GameManager.Instance.GetHit(CalcDamageToPlayer());
                                RaycastCharacterController hero = GameManager.Instance.player.GetComponent<RaycastCharacterController>();
                                if (hero != null)
                                    hero.Velocity = new Vector2(GameManager.Instance.player.transform.position.x - thisTransform.position.x > 0 ? 5 : -5, 5);
                            }                         
                            // Cleared whether or not the hit landed, so the next check needs a
                            // fresh attack from OnEnemyUpdate.
                            attacking = false;
                        }
        }
    }
}
