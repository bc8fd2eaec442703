using System.Collections;
using UnityEngine;

/// <summary>
/// Abstract Enemy
/// </summary>
public abstract class EnemyAsbtract : MonoBehaviour, IEnemy
{
    public GameObject target;
    public string enemyName;
	public float activationDistanceX = 8;
	public float activationDistanceY = 8;
	public float enemyDamage;
	public float baseDamage =10;
	public bool isAlive = true;

    internal tk2dSpriteAnimator enemySpriteAnimator;

    internal bool direction;

    protected bool touched = true;
	protected float counter;
    protected float colorCounter;
	protected float distance;
	protected float ydistance;
    protected float playerDist;

    public AudioClip shootAudio;
    public AudioClip walkAudio;

	protected tk2dSprite enemySprite;
	protected bool isAgroed;

	protected int enemyLevel;

    protected Transform thisTransform;
    protected Transform targetTransform;
    protected float distanceToPlayer;
    protected RaycastCharacterController playerController;
    private RaycastHit hitInfo;

    protected virtual void Start()
    {
        thisTransform = gameObject.transform;

        target = GameObject.FindGameObjectWithTag("Player");

        targetTransform = target.transform;

        enemySpriteAnimator = gameObject.GetComponent<tk2dSpriteAnimator>();

        enemySprite = gameObject.GetComponent<tk2dSprite>();

        AbstractDestructableObject enemyScript = gameObject.GetComponent<AbstractDestructableObject>();

        // This requires an AbstractDestructableObject on the same object, otherwise this line
        // throws.
        enemyScript.OnHitActionEvent += OnHitAction;

        audio.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;

        hitInfo = new RaycastHit();

        playerController = GameManager.Instance.player.GetComponent<RaycastCharacterController>();
    }

    private void Awake()
    {
        // Awake runs before Start, so an override of Attack must not use fields set in Start
        // before its first yield.
        StartCoroutine(Attack());
        // Subscribed before the destructible's own OnKillAction (in its Start), so the dying enemy
        // is counted off before the key roll.
        gameObject.GetComponent<AbstractDestructableObject>().OnKillActionEvent += OnKillAction;
    }

    // Update is called once per frame
    private void Update () 
    {
        distanceToPlayer = Vector3.Distance(thisTransform.position, targetTransform.position);

        // Once aggroed, the enemy keeps updating at any distance. Nothing sets isAgroed back to
        // false.
        if (distanceToPlayer < 10 || isAgroed)
        {
            if (!isAgroed)
            {
                Debug.DrawLine(thisTransform.position, targetTransform.position);

                // The ray is cast at the player's depth. The enemy aggroes only when the first
                // collider hit is the player's, so walls block sight.
                if (Physics.Linecast(new Vector3(thisTransform.position.x, thisTransform.position.y, targetTransform.position.z), targetTransform.position, out hitInfo) && hitInfo.collider.transform == targetTransform)
                {
                    isAgroed = true;
                }
                else
                {
                    // Until the player is seen, OnEnemyUpdate is not called.
                    return;
                }
            }
            distance = Mathf.Abs(targetTransform.position.x - thisTransform.position.x);
            ydistance = Mathf.Abs(targetTransform.position.y - thisTransform.position.y);
            // True means the player is to the right.
            direction = targetTransform.position.x > thisTransform.position.x ? true : false;
            OnEnemyUpdate();
        }
    }

	private IEnumerator DistanceChecker()
	{
        while (true)
        {
            if (distanceToPlayer < 10)
            {
                distance = Mathf.Abs(targetTransform.position.x - thisTransform.position.x);
                ydistance = Mathf.Abs(targetTransform.position.y - thisTransform.position.y);
                direction = targetTransform.position.x > thisTransform.position.x ? true : false;
            }
            yield return new WaitForSeconds(0.5f);
        }
	}

    private void OnCollisionEnter(Collision other)
    {
        touched = true;
    }

    /// <summary>
    /// Udpates each frame specific for each enemy
    /// </summary>
    public abstract void OnEnemyUpdate();

    public virtual IEnumerator Attack()
    {
        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Called when the enemy is hit.
    /// </summary>
    public virtual void OnHitAction()
    {
        isAgroed = true;
    }

    /// <summary>
    /// Called when the enemy is killed.
    /// </summary>
    public virtual void OnKillAction()
    {
        isAlive = false;
        GameManager.Instance.enemyCurCount--;
        PlayerGameData.Instance.kills++;
    }

    /// <summary>
    /// Jumped on from above: killed through the destructible component, and the player bounces up.
    /// </summary>
    public void KillFromAbove(HitBox other, Collider me)
    {
        if (!isAlive)
            return;
        AbstractDestructableObject enemyScript = gameObject.GetComponent<AbstractDestructableObject>();
        enemyScript.StartCoroutine(enemyScript.Kill());
        playerController.Velocity = new Vector2(playerController.Velocity.x, 10);
    }

    /// <summary>
    /// Sets the enemy level.
    /// </summary>
    /// <param name="level">Level.</param>
    public virtual void SetLevel(int level)
    {
        enemyLevel = level;
    }

    /// <summary>
    /// Return damage dealt to the player
    /// </summary>
    public virtual int CalcDamageToPlayer()
    {
        float damage = 1;

        if(GameManager.Instance.activeBonuses.isArmorBonusActive)
        {
            // The armour bonus multiplies defence. With baseDamage 10, defence 3 and armorBonus 2,
            // damage is 4; without the bonus it is 7.
            damage = baseDamage - PlayerGameData.Instance.defence * GameManager.Instance.activeBonuses.armorBonus;
        }
        else
        {
            damage = baseDamage - PlayerGameData.Instance.defence;
        }

        // The result is truncated and never below 1, so 5.5 becomes 5.
        return damage >= 1 ? (int)damage : 1;
    }

    /// <summary>
    /// Called when a collider enters the trigger; pushes the player away.
    /// </summary>
    /// <param name="other">Entering collider.</param>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (playerController != null)
            {
                // The player is pushed 6 units per second horizontally away from the enemy,
                // keeping vertical velocity.
                playerController.Velocity = new Vector2(Mathf.Sign(targetTransform.position.x - thisTransform.position.x) * 6, playerController.Velocity.y);
            }
        }
    }
}
