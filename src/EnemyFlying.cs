/*
 * A flying enemy that pushes its Rigidbody toward its target on every update and hurts the player
 * on trigger contact. Start adds a looping walk sound on top of the base setup.
 */
using UnityEngine;

public class EnemyFlying : EnemyAsbtract 
{
    protected Vector3 dir = new Vector3(0,0,0);
    protected Rigidbody thisRigidbody;
    protected float frameRate = 6;

    public float speed = 250;

    protected override void Start()
    {
        base.Start();        
        
        audio.clip = walkAudio;        
        audio.loop = true;        
        audio.Play();
    }
    
    /// <summary>
    /// The force is scaled by Time.deltaTime: with speed 250 at 60 fps, each call adds about 4
    /// along the unit direction toward the target.
    /// </summary>
    public override void OnEnemyUpdate()
    {
        isAgroed = true;
        
        if (isAlive)
        {               
            transform.localScale = new Vector3(direction ? -1 : 1, 1, 1);
            
            if (target!=null)
            {                
                dir = (targetTransform.position - thisTransform.position);
                dir = dir.normalized;
                rigidbody.AddForce(dir * speed * Time.deltaTime);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == GameManager.Instance.player)
        {
            GameManager.Instance.GetHit(CalcDamageToPlayer());

            RaycastCharacterController hero = other.GetComponent<RaycastCharacterController>();

            if (hero != null)
            {
                // Knocks the player 5 up and 5 sideways, away from this enemy. Mathf.Sign returns
                // 1 for 0, so a player straight overhead is pushed right.
                hero.Velocity = new Vector2(Mathf.Sign(targetTransform.position.x - thisTransform.position.x) * 5, 5);
            }            
        }
    }
}
