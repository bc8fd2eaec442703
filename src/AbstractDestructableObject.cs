/*
 * Gives a hittable scene object health, bullet damage and a loot roll on death. Start sets health
 * to maxHealth and hooks OnKillAction to the kill event. Each collision or trigger with a
 * "bullet"-tagged collider subtracts GetDamage, shows a popup, reddens the sprites and raises
 * OnHitActionEvent, and at zero or less health starts Kill. Kill awards score, plays the death
 * sound and raises OnKillActionEvent, so OnKillAction reports the quest objective and spawns
 * drops; two seconds later the object is deactivated. Start, both hit handlers, Kill and
 * OnKillAction are virtual so subclasses can extend them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public abstract class AbstractDestructableObject : MonoBehaviour
{                
    public delegate void OnKillActionEventDelegate();
    /// <summary>
    /// Raised from Kill after the score and death sound. Start subscribes OnKillAction to it, so no
    /// drops happen unless Start ran first.
    /// </summary>
    public event OnKillActionEventDelegate OnKillActionEvent;
    
    public delegate void OnHitActionEventDelegate();
    /// <summary>
    /// Raised after every bullet hit, once health and sprite tint are updated and before the kill
    /// check.
    /// </summary>
    public event OnHitActionEventDelegate OnHitActionEvent;

    /// <summary>
    /// Prefab pools for the three drop tiers in OnKillAction. Every prefab needs a Rigidbody,
    /// because its velocity is set right after spawning.
    /// </summary>
    public List<GameObject> normalItems;
    public List<GameObject> rareItems;
    public List<GameObject> epicItems;

    public GameObject key;

    public GameObject destructionEffect;
    public GameObject hitEffect;

    public AudioClip hurtSound;
    public AudioClip deathSound;
    
    /// <summary>
    /// Start overwrites this with maxHealth.
    /// </summary>
    protected int health = 0;
    public int maxHealth = 6;

    public List<tk2dSprite> enemySprite;

    public int scoreValue;     
    
    public GameObject popupMessage;
    
    
    /// <summary>
    /// An item drops only when the roll is strictly greater than its threshold. Rare rolls 1..99,
    /// so 75 gives 24 chances in 99. Normal and epic roll 0..99, so epic's 95 gives 4 in 100, and a
    /// normal chance of 0 gives 99 in 100. These apply only when the matching count is 1.
    /// </summary>
    public int rarelDropChance = 75;
    public int normalDropChance;
    public int epicDropChance = 95;
    
    /// <summary>
    /// Any count other than 1 skips the chance roll and spawns Random.Range(0, count) items, which
    /// is 0 to count-1. The default 6 gives 0 to 5 normal items, and a count of 0 gives none.
    /// </summary>
    public int normalItemsCount = 6;
    public int rareItemsCount = 1;
    public int epicItemsCount = 1;

    public int objectArmor = 0;


    /// <summary>
    /// Player damage, multiplied by attackBonus while that bonus is active, minus objectArmor, with
    /// a floor of 1. Damage 3 against armor 5 gives 1 rather than zero or a negative hit. In the
    /// bonus branch the result is truncated to int after the comparison.
    /// </summary>
    public int GetDamage()
    {
        if (GameManager.Instance.activeBonuses.isAttackBonusActive)
        {
            return (int)((PlayerGameData.Instance.damage * GameManager.Instance.activeBonuses.attackBonus - objectArmor) > 0 ? PlayerGameData.Instance.damage * GameManager.Instance.activeBonuses.attackBonus - objectArmor : 1);        
        }
        else
        {
            return (PlayerGameData.Instance.damage - objectArmor) > 0 ? PlayerGameData.Instance.damage - objectArmor : 1;
        }
    }
    
    protected virtual void Start()
    {         
        // The object's own sprite is appended to any sprites set in the inspector, so tinting
        // covers both.
        tk2dSprite enemySprite_ = gameObject.GetComponent<tk2dSprite>();

        if (enemySprite_!=null)
        {
            enemySprite.Add(enemySprite_);                                                         
        }
        
        health = maxHealth;
        OnKillActionEvent += OnKillAction;

        if (audio != null)
        {
            // Mutes this object's AudioSource when sound is off; the setting is read only once,
            // here.
            audio.volume = PlayerGameData.Instance.isSoundOn ? 1 : 0;
        }
    }
    
    protected virtual void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "bullet")   
        {
            if (hitEffect != null)
            {
                Instantiate(hitEffect, transform.position, Quaternion.identity);                
            }
            
            // Health may go below zero; only the <= 0 check below cares.
            health -= GetDamage();
            
            PopupMessageScript messScript = 
                (Instantiate(popupMessage, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y+1, gameObject.transform.position.z-1), Quaternion.identity) as GameObject).GetComponent<PopupMessageScript>();
            
            // Objects tagged "pickableObjects" always show "-1" in the popup, whatever was
            // subtracted.
            if (tag!="pickableObjects")
                messScript.SetMessageData("-"+GetDamage());
            else
                messScript.SetMessageData("-" + 1);

            // The tint fades from white toward red as health drops: maxHealth 6 at health 4 gives
            // 1 - 2/6 ≈ 0.67 for green and blue. The float cast keeps the division from truncating
            // to 0.
            float spriteColor = 1.0f - ((float)(maxHealth - health) / maxHealth);            

            if (enemySprite!=null)
                foreach (tk2dSprite sprite in enemySprite)
                {
                    sprite.color = new Color(1, spriteColor, spriteColor, 1);
                }
            if (OnHitActionEvent != null)
                OnHitActionEvent();
            
            // Kill disables the collider before its first yield, and that part runs inside
            // StartCoroutine, so later bullets can't start it again.
            if (health <= 0)
                StartCoroutine(Kill());                        
        }    
    }
    
    /// <summary>
    /// Same handling as OnCollisionEnter, for trigger colliders.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider other)
    {        
        if (other.tag == "bullet")      
        {
            if (hitEffect != null)
            {
                Instantiate(hitEffect, transform.position, Quaternion.identity);
            }

            health -= GetDamage();

            PopupMessageScript messScript =
                (Instantiate(popupMessage, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, gameObject.transform.position.z - 1), Quaternion.identity) as GameObject).GetComponent<PopupMessageScript>();

            if (tag != "pickableObjects")
                messScript.SetMessageData("-" + GetDamage());
            else
                messScript.SetMessageData("-1");
            
            float spriteColor = 1.0f - ((float)(maxHealth - health) / maxHealth);

            foreach (tk2dSprite sprite in enemySprite)
            {
                sprite.color = new Color(1, spriteColor, spriteColor, 1);
            }
            if (OnHitActionEvent != null)
                OnHitActionEvent();
        
            if (health <= 0)
                StartCoroutine(Kill());
        }
    }
    

    /// <summary>
    /// Coroutine run when health reaches zero. Objects with a Rigidbody are tossed upward under
    /// gravity; the others have their mesh hidden. Both then wait two seconds before deactivation.
    /// </summary>
    public virtual IEnumerator Kill()
    {        
       if (destructionEffect != null)
       {
           // From here on the field holds the spawned instance, not the prefab.
           destructionEffect = Instantiate(destructionEffect, transform.position, Quaternion.identity) as GameObject;
       }
       
       // A boss's animator reads isAlive each frame: false stops it and leads to its death.
       if (GetComponent<Animator>() != null)
           GetComponent<Animator>().SetBool("isAlive", false);
       GameManager.Instance.IncreaseScore(scoreValue);
       // Replaces whatever clip the source held (EnemyFlying's looping walk sound, for instance)
       // and turns looping off.
       audio.clip = deathSound;
       audio.loop = false;
       audio.Play();
       
       if (OnKillActionEvent != null)
           OnKillActionEvent();
        
       if (rigidbody != null)
       {
           rigidbody.useGravity = true;
           rigidbody.velocity = new Vector3(0,10,0);
           gameObject.collider.enabled = false;           
           yield return new WaitForSeconds(2.0f);           
       }        
       else
       {
           gameObject.collider.enabled = false;
           GetComponent<MeshRenderer>().enabled = false;           
           
           yield return new WaitForSeconds(2.0f);
       }

       // The object is deactivated, not destroyed.
       gameObject.SetActive(false);       
    }   

    /// <summary>
    /// Reports the quest objective by object name, or as "decorations" for objects tagged
    /// "backgrounds". It then rolls each drop tier and the key. Every drop spawns at this x and y,
    /// with z forced to 1, and gets an upward velocity.
    /// </summary>
    public virtual void OnKillAction()
    {
        if (gameObject.tag!="backgrounds")
            GameManager.Instance.CheckQuestObjective(gameObject.name);
        else
        {
            GameManager.Instance.CheckQuestObjective("decorations");
        }

        GameObject dropItem;        
        int rndmValue;        
        
        Vector3 spawnPoint = new Vector3(transform.position.x, transform.position.y, 1);        
        
        if (normalItems.Count > 0)
        {
            if (normalItemsCount == 1)
            {
                rndmValue = Random.Range(0, 100);
                if (rndmValue > normalDropChance)
                {
                    dropItem = Instantiate(normalItems[Random.Range(0,normalItems.Count)], spawnPoint, Quaternion.identity) as GameObject;                    
                    dropItem.rigidbody.velocity = new Vector3(0, 1, 0);
                }
            }
            else
            {
                // Each item's upward speed equals its index, so the first gets 0 and the rest
                // spread out vertically.
                for (int i = 0, count = Random.Range(0, normalItemsCount); i < count; ++i)
                {
                    dropItem = Instantiate(normalItems[Random.Range(0, normalItems.Count)], spawnPoint, Quaternion.identity) as GameObject;
                    dropItem.rigidbody.velocity = new Vector3(0, i, 0);
                }
            }
        }

        if (rareItems.Count > 0)
        {
            if (rareItemsCount == 1)
            {
                rndmValue = Random.Range(1, 100);
                if (rndmValue > rarelDropChance)
                {
                    dropItem = Instantiate(rareItems[Random.Range(0,rareItems.Count)], spawnPoint, Quaternion.identity) as GameObject;
                    
                    dropItem.rigidbody.velocity = new Vector3(0, 1, 0);
                }
            }
            else
            {
                for (int i = 0, count = Random.Range(0, rareItemsCount); i < count; ++i)
                {
                    dropItem = Instantiate(rareItems[Random.Range(0, rareItems.Count)], spawnPoint, Quaternion.identity) as GameObject;                                        
                    dropItem.rigidbody.velocity = new Vector3(0, 1, 0);
                }
            }
        }

        if (epicItems.Count > 0)
        {
            if (epicItemsCount == 1)
            {
                rndmValue = Random.Range(0, 100);
                if (rndmValue > epicDropChance)
                {
                    int itemIndex = Random.Range(0, epicItems.Count);
                    
                    // A level-up drop is rolled away while lives are left; the key roll below still runs.
                    if (!epicItems[itemIndex].name.Contains("LevelUpDrop") || GameManager.Instance.Lives <= 0)
                    {
                        dropItem = Instantiate(epicItems[itemIndex], spawnPoint, Quaternion.identity) as GameObject;                    
                        
                        dropItem.rigidbody.velocity = new Vector3(0, 2, 0);
                    }
                }
            }
            else
            {
                for (int i = 0, count = Random.Range(0, epicItemsCount); i < count; ++i)
                {
                    int itemIndex = Random.Range(0, epicItems.Count);
                    
                    // In this loop a level-up drop is skipped while Lives is above 1, so it can
                    // drop at 1 life or fewer.
                    if (epicItems[itemIndex].name.Contains("LevelUpDrop") && GameManager.Instance.Lives > 1)
                    {
                        continue;
                    }
                    
                    dropItem = Instantiate(epicItems[itemIndex], spawnPoint, Quaternion.identity) as GameObject;                    
                    
                    dropItem.rigidbody.velocity = new Vector3(0, 2, 0);
                }
            }
        }        
        
        if (key!=null)
        {        
            // The key drops only when no key is held and enemyCurCount is below a quarter of
            // enemyTotalCount, using integer division. A total of 20 gives 5; a total of 3 gives
            // 0, so the test never passes.
            if (GameManager.Instance.enemyCurCount < GameManager.Instance.enemyTotalCount / 4 && !GameManager.Instance.hasKey)
            {
                // Unless stageNumber is above 12, this also needs stageNumber+1 not to be a
                // multiple of stageNumberMultiplier. With a multiplier of 5, stage 4 gets no key
                // and stage 5 does.
                if ((PlayerGameData.Instance.stageNumber+1) % PlayerGameData.Instance.stageNumberMultiplier != 0 || PlayerGameData.Instance.stageNumber>12)
                {
                    dropItem = Instantiate(key, spawnPoint, Quaternion.identity) as GameObject;
                    
                    dropItem.rigidbody.velocity = new Vector3(0, 3, 0);

                    if (PlayerGameData.Instance.texImage == null)
                    {
                        // Runs on the PlayerGameData object, so the snapshot isn't stopped when
                        // this object is deactivated. It only starts while texImage is still null.
                        PlayerGameData.Instance.StartCoroutine(PlayerGameData.Instance.TakeSnapshot(0.5f));                                        
                    }
                }
            }
        }
    }    
}
