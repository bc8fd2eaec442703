/*
 * Runs one scene's player session as a singleton component. When the scene starts it loads saved
 * stats, equipment and inventory from PlayerGameData, then keeps score, health, lives, level and
 * coins in properties whose setters refresh the tk2d labels, the experience bar and the low-health
 * fog, and post achievements. Damage flows through GetHit into Die, which either respawns the
 * player at the current checkpoint after a one-second fall or saves the best score and fades to
 * the GameOver scene. Pickups enter through AddInventoryItem, which stacks icons, refreshes timed
 * items, or sends wearables to EquipNewItem or the exchange window. Awake creates
 * gameCenterWrapper, which the Level and Coins setters call, so Start's assignments depend on
 * Awake having run.
 */
using UnityEngine;
using System.Collections; //IEnumerator
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    #region singleton implementation
    /// <summary>
    /// Set by Awake to this component; the getter below fills it by scene search only while it is
    /// still null.
    /// </summary>
    private static GameManager instance = null;

    /// <summary>
    /// A GameManager destroyed with its scene compares equal to null under Unity's overloaded
    /// equality, so the getter searches again instead of returning the dead reference.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }
            return instance;
        }
    } 
    #endregion

    public GameObject player;
    public GameObject startupPlayerData;    //to save data between levels
    public GameObject activeCheckpoint;
    public GameObject inactiveCheckpoint;
    public GameObject levelUpEffect;
    public GameObject deathEffect;
    public GameObject questCompletedEffect;
    public GameObject questFailedEffect;
    public GameObject bonusTakenEffect;
    public GameObject playerHitEffect;
    private AudioClip hurtSound;
    private AudioClip deathSound;
    private AudioClip lvlUpSound;

    /// <summary>
    /// Set true by AddInventoryItem when a permanent pickup named Key is added; nothing in this
    /// class sets it back to false.
    /// </summary>
    public bool hasKey = false;

    //Gameobjects etc.
    public tk2dTextMesh playerScore;
    public tk2dTextMesh playerHealth;
    public tk2dTextMesh playerLives;
    public tk2dTextMesh playerLevel;
    public tk2dTextMesh playerCoins;
    /// <summary>
    /// Both counts are filled by GetEnemies from the objects tagged enemy at that moment, with
    /// enemyCurCount starting equal to the total.
    /// </summary>
    public int enemyTotalCount;
    public int enemyCurCount;
    /// <summary>
    /// Points needed per level: the Score setter levels up when score divided by Level reaches this
    /// value, and the experience bar shows score modulo this value.
    /// </summary>
    public int levelUpScore = 50000;

    /// <summary>
    /// Icons for held items in display order; AddInventoryItem appends to it and
    /// UpdateInventoryPositions lays the icons out by index.
    /// </summary>
    public List<GameObject> inventory;
    public GameObject popupMessage;
    public GameObject popupMessage2;
    public GameObject upperLeftCorner;
    public GameObject headCloth;
    public GameObject leg1Cloth;
    public GameObject leg2Cloth;
    public GameObject bodyCloth;
    public GameObject hand1Cloth;
    public GameObject hand2Cloth;
    public GameObject exchangeWindow;
    
    //dat strings
    public string headClothPrefabName;
    public string bodyClothPrefabName;
    public string handClothPrefabName;
    public string legClothPrefabName;
    
    private int score;
    public int Score
    {
        get { return score; }
        set
        {
            score = value;
            playerScore.text = string.Format("{0}", score.ToString());
            //calculate position and scale for exp bar
            if (curExp != null)
            {
                // Bar width is the progress within the current band of levelUpScore points, scaled
                // to one fifth of maxExp's width. Example with levelUpScore 50000 and maxExp 1000
                // wide: score 75000 leaves 25000, times 200, divided by 50000 gives 100.
                curExp.dimensions = new Vector2((score % levelUpScore) * (maxExp.dimensions.x / 5) / levelUpScore, curExp.dimensions.y);
                // A floor of 40 keeps the sliced sprite visible at the start of each band, so
                // score 1000 in the example above, which computes to 4, is drawn 40 wide.
                if (curExp.dimensions.x < 40) curExp.dimensions = new Vector2(40f, curExp.dimensions.y);
                // Anchors the bar's left edge to maxExp's left edge by placing its centre half its
                // rendered width to the right of maxExp's minimum x.
                curExp.transform.position = new Vector3(maxExp.GetComponent<MeshRenderer>().bounds.min.x + curExp.GetComponent<MeshRenderer>().bounds.size.x / 2, curExp.transform.position.y, curExp.transform.position.z);
            }

            // Level-up uses the running total divided by the current level, so with levelUpScore
            // 50000, level 1 rises at 50000 and level 2 at 100000. StartCoroutine runs PowerUP up
            // to its first yield at once, so Level is already incremented when this setter
            // returns, and one assignment raises at most one level. The Level != 0 test guards the
            // division.
            if (Level != 0 && score / Level >= levelUpScore)
            {
                StartCoroutine(PowerUP());
            }
        }
    }

    /// <summary>
    /// Shown only while health is below half of PlayerGameData's defaultHitPoints; the HitPoints
    /// setter turns it on and sets its fade.
    /// </summary>
    public tk2dSprite lowHpFog;
    public float ipadCameraSize = 6f;
    public tk2dSprite onHitSpriteAlerter;

    private int hitPoints = 100;
    public int HitPoints
    {
        get { return hitPoints; }
        set                
        { 
            hitPoints = value;
            // Fog alpha is the missing fraction of health minus 0.5, so it runs from near 0 just
            // under the halfway point to 0.5 at zero health. With a default of 100, 20 hit points
            // gives 0.8 - 0.5 = 0.3.
            if (lowHpFog != null && hitPoints < PlayerGameData.Instance.defaultHitPoints/2)
            {
                lowHpFog.gameObject.SetActive(true);
                lowHpFog.color = new Color(1f, 1f, 1f, ((float)PlayerGameData.Instance.defaultHitPoints-hitPoints) / PlayerGameData.Instance.defaultHitPoints-0.5f);
            }
            else if (lowHpFog != null)
            {
                lowHpFog.gameObject.SetActive(false);
            }
            // The label refreshes on every assignment, including GetHit's clamp to 0 and
            // OnDieCoroutine's refill.
            playerHealth.text = string.Format("{0}", hitPoints.ToString()); 
        }
    }
    /// <summary>
    /// Die reads this before choosing between a respawn and the game-over sequence, and
    /// OnDieCoroutine decrements it after each respawn.
    /// </summary>
    private int lives = 3;
    public int Lives 
    { 
        get { return lives; }
        set 
        { 
            lives = value;
            playerLives.text = string.Format("{0}", lives.ToString());
        }
    }

    private int level = 1;

    public int Level
    {
        get { return level; }

        set
        {
            level = value;
            // Achievements for reaching level 2 or 5 are posted only while build index 2 is the
            // loaded scene; in other scenes this setter just updates the label.
            if (Application.loadedLevel == 2)
            {
                if (level == 2)
                {
                    gameCenterWrapper.PostAchievement("First_steps", 100);
                    Debug.Log("First steps");
                }
                else if (level == 5)
                {
                    gameCenterWrapper.PostAchievement("NWCQUIGON", 100);
                    Debug.Log("NWCQUIGON");
                }
            }
            playerLevel.text = string.Format("Level: {0}", level.ToString());
        }
    }

    private int coins = 0;

    public int Coins
    {
        get { return coins; }
        set
        {
            coins = value;
            // The achievement is posted once coins reach 100, also when one add jumps past it.
            if (coins >= 100)
            {
                Debug.Log("NWCWATTO");
                gameCenterWrapper.PostAchievement("NWCWATTO", 100);
            }
            playerCoins.text = string.Format("{0}", coins.ToString());
        }
    }

    /// <summary>
    /// Taken from the player in Start; GetPlayerArmor and EquipNewItem use it to replace the bullet
    /// under pw.currentBullet.
    /// </summary>
    private PlayerWeapons pw;
    /// <summary>
    /// The respawn point. In this class only SpawnPlayer and UpdateCheckpoint set it, and
    /// OnDieCoroutine and UpdateCheckpoint read it without a null check.
    /// </summary>
    private GameObject currentCheckpoint;
    /// <summary>
    /// Vertical spacing between stacked inventory icons.
    /// </summary>
    private float iconSize = 1.5f;

    public ActiveBonuses activeBonuses;

    public tk2dSlicedSprite maxExp;
    public tk2dSlicedSprite curExp;
    public tk2dTextMesh questDescriptionMesh;
    public tk2dTextMesh questDurationMesh;
    public tk2dTextMesh questProgressMesh;

    public GameObject questText;

    /// <summary>
    /// Seconds after a non-fatal hit during which GetHit applies no damage; curImmunityTime counts
    /// up to it and isImmune marks the window.
    /// </summary>
    public float immunityTime = 0.3f;
    private float curImmunityTime = 0f;
    private bool isImmune = false;

    public MyGameCenterWrapper gameCenterWrapper;
    public ObjectPoolManager objectPoolManager;

    void Awake()
    {
        // Created before Start, whose Level and Coins assignments reach it through those setters.
        gameCenterWrapper = new MyGameCenterWrapper();
        // The instance is set here to the scene component. Read before Awake, the getter finds the
        // scene's component; a scene without one gives null.
        instance = this;

        // With a LevelBuilder on the same object, the level is built by its coroutine. Otherwise
        // the player is placed at the origin and a checkpoint is created there, which gives
        // OnDieCoroutine a respawn point.
        LevelBuilder lb = GetComponent<LevelBuilder>();
        if (lb != null)
        {
            StartCoroutine(lb.BuildLevel());
        }
        else
        {
            SpawnPlayer(Vector3.zero);
        }
    }

    /// <summary>
    /// Prefab for the game-over fade; OnPermaDeathCoroutine overwrites this field with the clone it
    /// creates.
    /// </summary>
    public GameObject blackSprite;
    
    void Start()
    {
        // check if the game is running on the iPad, which has a different screen dimensions ratio
        float h = Screen.currentResolution.height;
        float w = Screen.currentResolution.width;
        // The ratio is height over width. A 768 by 1024 resolution gives 0.75 and switches to
        // ipadCameraSize, while 1080 by 1920 gives about 0.56 and keeps the scene's camera size.
        if (h / w >= 0.7f && h / w <= 0.8f)
        {
            camera.orthographicSize = ipadCameraSize;
        }

        // Level is assigned before Score, so the level-up test in the Score setter divides by the
        // saved level. A saved level 3 with 120000 points gives 40000 and no level-up, whereas
        // dividing by the default 1 would start PowerUP.
        HitPoints = PlayerGameData.Instance.hitPoints;
        Level = PlayerGameData.Instance.level;
        Score = PlayerGameData.Instance.score;
        Lives = PlayerGameData.Instance.lives;
        Coins = PlayerGameData.Instance.coins;

        // pw must be set before GetPlayerArmor, which uses it when the saved chest item carries a
        // bullet.
        pw = player.GetComponent<PlayerWeapons>();

        // A fresh list on each scene start; the items saved in PlayerGameData are added to it half
        // a second later by AddInventoryItemsCoroutine.
        inventory = new List<GameObject>();

        CheckLevel();

        // Saved inventory is restored only in the scene named Level.
        if (PlayerGameData.Instance.currentSceneName == "Level")
        {
            StartCoroutine(AddInventoryItemsCoroutine());
        }
        GetPlayerArmor();

        hurtSound = Resources.Load("Audio/HurtSound") as AudioClip;
        deathSound = Resources.Load("Audio/DeathSound") as AudioClip;
        lvlUpSound = Resources.Load("Audio/LvlUpSound") as AudioClip;

        if (curExp != null) startExpPosition = curExp.transform.position;

        DisplayQuestData();

        // The snapshot texture held by PlayerGameData survives only into the LevelCompleted and
        // GameOver scenes; any other scene destroys it and clears the reference.
        if (PlayerGameData.Instance.texImage && !(Application.loadedLevelName == "LevelCompleted"
         || Application.loadedLevelName == "GameOver"))
        {
            Destroy(PlayerGameData.Instance.texImage);
            PlayerGameData.Instance.texImage = null;
        }

        // damageTaken restarts at 0 on each entry to the Level scene, and GetHit adds to it.
        if (Application.loadedLevelName == "Level")
        {
            PlayerGameData.Instance.damageTaken = 0;
        }
        //limit framarate, so the game will work the same way on each device
        Application.targetFrameRate = 60;        
    }

    /// <summary>
    /// Replays every saved item through AddInventoryItem, so each one spawns the bonus effect, goes
    /// through the name checks and is laid out as a new icon.
    /// </summary>
    public IEnumerator AddInventoryItemsCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        foreach (GameObject item in PlayerGameData.Instance.inventory)
        {
            AddInventoryItem(item);
        }
    }

    /// <summary>
    /// Shows or hides the quest panel according to isQuestActive. Remaining time is truncated to
    /// whole seconds, so a 60-second quest with 12.7 seconds elapsed shows TIME: 47 sec.
    /// </summary>
    public void DisplayQuestData()
    {
        if (questText != null)
        {
            questText.SetActive(PlayerGameData.Instance.isQuestActive);
            if (PlayerGameData.Instance.isQuestActive)
            {
                questDescriptionMesh.text = PlayerGameData.Instance.questDescription;
                questDurationMesh.text = "TIME: " + ((int)(PlayerGameData.Instance.questDuration - PlayerGameData.Instance.questTimeElapsed)).ToString() + " sec";
                questProgressMesh.text = PlayerGameData.Instance.questMonstersCurrentProgress.ToString() + "/" + PlayerGameData.Instance.questMonstersToKill.ToString();

                // Only an active quest starts the countdown, and the countdown is what hides the
                // panel again.
                StartCoroutine(QuestDurationCountdown());
            }
        }
    }

    IEnumerator QuestDurationCountdown()
    {
        // Loops in half-second steps until time runs out or the quest stops being active;
        // CheckQuestObjective ends the quest when the kill target is met.
        while (PlayerGameData.Instance.questTimeElapsed <= PlayerGameData.Instance.questDuration && PlayerGameData.Instance.isQuestActive)
        {
            questDurationMesh.text = "TIME: " + ((int)(PlayerGameData.Instance.questDuration - PlayerGameData.Instance.questTimeElapsed)).ToString() + " sec";
            // Elapsed time is kept in PlayerGameData rather than here; each pass adds 0.5 plus the
            // current frame's delta time.
            PlayerGameData.Instance.questTimeElapsed += Time.deltaTime + 0.5f;
            yield return new WaitForSeconds(0.5f);
        }

        PlayerGameData.Instance.isQuestActive = false;
        // The result popup is placed relative to this GameManager's transform, one unit higher and
        // one unit lower in z.
        PopupMessageScript curPopupMes = ((GameObject)Instantiate(popupMessage2, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, gameObject.transform.position.z - 1), Quaternion.identity)).GetComponent<PopupMessageScript>();

        // Time is tested first, so a quest whose last kill came after time ran out still reports
        // failure.
        if (PlayerGameData.Instance.questTimeElapsed >= PlayerGameData.Instance.questDuration)
        {
            curPopupMes.SetMessageData("QUEST FAILED!");

            if (questFailedEffect != null)
            {
                GameObject newQuestFailedEffect = Instantiate(questFailedEffect, player.transform.position, Quaternion.identity) as GameObject;
            }
        }
        else 
        {
            curPopupMes.SetMessageData("QUEST COMPLETED!");
            if (questCompletedEffect != null)
            {
                GameObject newQuestCompletedEffect = Instantiate(questCompletedEffect, player.transform.position, Quaternion.identity) as GameObject;
            }

        }
        // isQuestActive is false by now, so this hides the quest panel.
        questText.SetActive(PlayerGameData.Instance.isQuestActive);
    }

    /// <summary>
    /// Counts one kill toward the active quest when enemyName contains questMonsterName as a
    /// substring, and returns whether the kill counted. Die passes Player, so the player's own
    /// deaths count whenever that name contains the quest monster's name.
    /// </summary>
    public bool CheckQuestObjective(string enemyName)
    {
        if (PlayerGameData.Instance.isQuestActive && enemyName.Contains(PlayerGameData.Instance.questMonsterName))
        {
            PlayerGameData.Instance.questMonstersCurrentProgress++;
            Instance.questProgressMesh.text = PlayerGameData.Instance.questMonstersCurrentProgress.ToString() + "/" + PlayerGameData.Instance.questMonstersToKill.ToString();

            // On reaching the target, the reward coins and 10000 points go through the properties,
            // so the labels update and the score can trigger a level-up. Clearing isQuestActive
            // also ends QuestDurationCountdown on its next pass, which then shows the completed
            // message.
            if (PlayerGameData.Instance.questMonstersCurrentProgress >= PlayerGameData.Instance.questMonstersToKill)
            {
                Instance.Coins += PlayerGameData.Instance.questReward;
                Instance.IncreaseScore(10000);
                PlayerGameData.Instance.isQuestActive = false;
                player.audio.clip = lvlUpSound;
                player.audio.loop = false;
                player.audio.Play();

                // Progress for this achievement is read back and raised by 10 for each completed
                // quest.
                Instance.gameCenterWrapper.PostAchievement("Bounty_Hunter", GameCenterManager.getAchievementProgress("Bounty_Hunter") + 10);
                Singletone<GooglePlayManager>.instance.incrementAchievement("achievement_bounty_hunter", 1);
                Debug.Log("Bounty_Hunter");
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the saved outfit at scene start. It loads each wearable from Resources under
    /// Wearable/Head or Wearable/Chest by its saved name and clones that prefab's pickableItem.
    /// Each clone copies the placeholder's position, rotation, parent and local scale, then the
    /// placeholder is destroyed and its field points at the clone.
    /// </summary>
    public void GetPlayerArmor()
    {
        string headSetName = string.Empty;
        string bodySetName = string.Empty;
        if (PlayerGameData.Instance.headItem != string.Empty)
        {
            GameObject prefab = (Resources.Load("Wearable/Head/" + PlayerGameData.Instance.headItem) as GameObject).GetComponent<WearablePickableObject>().pickableItem;
            GameObject newObject = Instantiate(prefab, headCloth.transform.position, headCloth.transform.rotation) as GameObject;
            newObject.transform.parent = headCloth.transform.parent;
            newObject.transform.localScale = headCloth.transform.localScale;
            Destroy(headCloth);
            headCloth = newObject;
            headCloth.GetComponent<WearableItem>().SetNewItemLevel(PlayerGameData.Instance.headItemLevel);
            headSetName = headCloth.GetComponent<WearableItem>().setName;
        }

        if (PlayerGameData.Instance.chestItem != string.Empty)
        {
            GameObject prefab = (Resources.Load("Wearable/Chest/" + PlayerGameData.Instance.chestItem) as GameObject).GetComponent<WearablePickableObject>().pickableItem;
            GameObject newObject = Instantiate(prefab, bodyCloth.transform.position, bodyCloth.transform.rotation) as GameObject;
            newObject.transform.parent = bodyCloth.transform.parent;
            newObject.transform.localScale = bodyCloth.transform.localScale;
            Destroy(bodyCloth);
            bodyCloth = newObject;
            bodyCloth.GetComponent<WearableItem>().SetNewItemLevel(PlayerGameData.Instance.chestItemLevel);

            // The chest item also supplies glove and leg prefabs. Each is cloned twice, once per
            // hand or leg, and the second hand is mirrored with FlipX.
            prefab = bodyCloth.GetComponent<WearableItem>().gloves;
            newObject = Instantiate(prefab, hand1Cloth.transform.position, hand1Cloth.transform.rotation) as GameObject;
            newObject.transform.parent = hand1Cloth.transform.parent;
            newObject.transform.localScale = hand1Cloth.transform.localScale;
            newObject.SetActive(true);
            Destroy(hand1Cloth);
            hand1Cloth = newObject;

            newObject = Instantiate(prefab, hand2Cloth.transform.position, hand2Cloth.transform.rotation) as GameObject;
            newObject.transform.parent = hand2Cloth.transform.parent;
            newObject.transform.localScale = hand2Cloth.transform.localScale;
            newObject.GetComponent<tk2dSprite>().FlipX = true;
            newObject.SetActive(true);
            Destroy(hand2Cloth);
            hand2Cloth = newObject;

            prefab = bodyCloth.GetComponent<WearableItem>().legs;
            newObject = Instantiate(prefab, leg1Cloth.transform.position, leg1Cloth.transform.rotation) as GameObject;
            newObject.transform.parent = leg1Cloth.transform.parent;
            newObject.transform.localScale = leg1Cloth.transform.localScale;
            newObject.SetActive(true);
            Destroy(leg1Cloth);
            leg1Cloth = newObject;

            newObject = Instantiate(prefab, leg2Cloth.transform.position, leg2Cloth.transform.rotation) as GameObject;
            newObject.transform.parent = leg2Cloth.transform.parent;
            newObject.transform.localScale = leg2Cloth.transform.localScale;
            newObject.SetActive(true);
            Destroy(leg2Cloth);
            leg2Cloth = newObject;

            bodySetName = bodyCloth.GetComponent<WearableItem>().setName;

            // Any exception while replacing the bullet is caught and logged, so loading the outfit
            // still reaches the set-bonus check.
            try
            {

                if (bodyCloth.GetComponent<WearableItem>().bullet != null)
                {
                    // Only the first child of currentBullet is destroyed before the new bullet is
                    // parented there; after that UpdateBulletsPool is started.
                    if (pw.currentBullet.transform.childCount > 0)
                    {
                        Destroy(pw.currentBullet.transform.GetChild(0).gameObject);
                    }
                    GameObject b = Instantiate(bodyCloth.GetComponent<WearableItem>().bullet, pw.currentBullet.transform.position, Quaternion.identity) as GameObject;
                    b.transform.parent = pw.currentBullet.transform;
                    b.SetActive(true);
                    StartCoroutine(pw.UpdateBulletsPool());
                }
            }
            catch
            {
                Debug.Log("Bullet equip error");
            }

        }

        // Set names are filled only for the slots loaded above, and the bonus is equipped when the
        // two match.
        if (bodySetName == headSetName)
        {
            bodyCloth.GetComponent<WearableItem>().EquipBonus();
        }
    }

    /// <summary>
    /// Counts the objects tagged enemy at call time and resets enemyCurCount to that total.
    /// </summary>
    public void GetEnemies()
    {
        enemyTotalCount = GameObject.FindGameObjectsWithTag("enemy").Length;
        enemyCurCount = enemyTotalCount;
    }

    /// <summary>
    /// Moves the player and places an active checkpoint at that spot, which becomes the respawn
    /// point for OnDieCoroutine.
    /// </summary>
    public void SpawnPlayer(Vector3 pos)
    {
        player.transform.position = pos;
        currentCheckpoint = Instantiate(activeCheckpoint, player.transform.position, Quaternion.identity) as GameObject;
    }

    /// <summary>
    /// With Lives above 0 the player respawns, and OnDieCoroutine takes one life a second later; at
    /// 0 the game ends. Starting with 3 lives, the first three deaths respawn and the fourth is
    /// permanent.
    /// </summary>
    public void Die(GameObject player)
    {
        if (deathEffect != null)
        {
            GameObject newDeathEffect = Instantiate(deathEffect, this.player.transform.position, Quaternion.identity) as GameObject;
        }

        if (CheckQuestObjective("Player"))
        {
			Debug.Log("IN_BANANA_GOD_WE_TRUST");
			Singletone<GooglePlayManager>.instance.reportAchievement("achievement_in_banana_god_we_trust");           
			Instance.gameCenterWrapper.PostAchievement("IN_BANANA_GOD_WE_TRUST", 100);
        }
        this.player.audio.clip = deathSound;
        this.player.audio.loop = false;
        this.player.audio.Play();
        if (Lives <= 0) { StartCoroutine(OnPermaDeathCoroutine()); }
        else {
            StartCoroutine(OnDieCoroutine());

            gameCenterWrapper.PostAchievement("Today_is_a_good_day_to_die", 100);
            Debug.Log("Today is a good day to die");

            gameCenterWrapper.PostAchievement("The_Masochism_Tango", GameCenterManager.getAchievementProgress("The_Masochism_Tango") + 10);
            Debug.Log("The Masochism Tango");
        }
    }

    /// <summary>
    /// Ends the run. It records a new best score in PlayerPrefs, starts a snapshot and reports the
    /// score to both leaderboards, then throws the player upward under physics with the controller
    /// and collider off.
    /// </summary>
    public IEnumerator OnPermaDeathCoroutine()
    {
        if (PlayerGameData.Instance.bestScore < Instance.Score)
        {
            PlayerGameData.Instance.bestScore = Instance.Score;
            PlayerPrefs.SetInt("bestScore", PlayerGameData.Instance.bestScore);
            PlayerPrefs.Save();
        }
        PlayerGameData.Instance.StartCoroutine(PlayerGameData.Instance.TakeSnapshot(0.1f));
		gameCenterWrapper.PostAchievement("Better_luck_next_time", 100);
        GameCenterManager.reportScore(Instance.Score, "rhlb01");
        Singletone<GooglePlayManager>.instance.submitScore("leaderboard_easy" ,Instance.Score);
        Debug.Log("Better luck next time");
    	player.GetComponent<RaycastCharacterController>().controllerActive = false;
        player.rigidbody.useGravity = true;
        player.rigidbody.isKinematic = false;
        player.rigidbody.velocity = new Vector3(0f , 15f, 0f);
        player.collider.enabled = false;
        player.transform.Rotate(new Vector3(0f, 0f, 1f), 90f);
        player.transform.position = player.transform.position - new Vector3(0f, 0f, 1f);
        player.collider.enabled = false;
        yield return new WaitForSeconds(1f);
        // The score and the next stage number are stored before PlayerGameData.Reset runs.
        PlayerGameData.Instance.scoreBeforeTheDeath = score;
        PlayerGameData.Instance.stageBeforeTheDeath =  PlayerGameData.Instance.stageNumber + 1;
        PlayerGameData.Instance.Reset();
        yield return new WaitForSeconds(0f);
        //start black screen
        blackSprite = Instantiate(blackSprite) as GameObject;
        blackSprite.transform.position = camera.transform.position + new Vector3(0f, 0f, 1f);
        blackSprite.transform.parent = camera.transform;
        tk2dSprite blackSpriteSprite = blackSprite.GetComponent<tk2dSprite>();
        blackSpriteSprite.color = new Color(0f, 0f, 0f, 0f);
        yield return new WaitForSeconds(0f);

        // Alpha rises by each frame's delta time, so the fade to opaque takes about one second
        // before GameOver loads; WaitForSeconds(0) yields for one frame.
        while (blackSpriteSprite.color.a < 1f)
        {
    		blackSpriteSprite.color = new Color(0f, 0f, 0f, blackSpriteSprite.color.a + Time.deltaTime);
            yield return new WaitForSeconds(0f);
        }
       
        Application.LoadLevel("GameOver");

    }

    /// <summary>
    /// Plays the same fall as a permanent death for one second. Then it restores kinematic control,
    /// takes one life, refills health and puts the player upright at currentCheckpoint.
    /// </summary>
    public IEnumerator OnDieCoroutine()
    {
    	player.GetComponent<RaycastCharacterController>().controllerActive = false;
    	player.rigidbody.useGravity = true;
    	player.rigidbody.isKinematic = false;
    	player.rigidbody.velocity = new Vector3(0f , 15f, 0f);
    	player.transform.Rotate(new Vector3(0f, 0f, 1f), 90f);
    	player.transform.position = player.transform.position - new Vector3(0f, 0f, 3f);
        player.collider.isTrigger = false;
        yield return new WaitForSeconds(1f);
    	player.GetComponent<RaycastCharacterController>().controllerActive = true;
        player.rigidbody.useGravity = false;
        player.rigidbody.isKinematic = true;
    	player.collider.enabled = true;
        Lives--;

        // Refilling health lifts HitPoints above 0 again, so GetHit resumes applying damage.
        HitPoints = PlayerGameData.Instance.defaultHitPoints;  

        player.transform.position = currentCheckpoint.transform.position;
        player.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Makes newCheckpoint the active one. The old checkpoint gets its collider back and the
    /// inactive animation; the new one's collider is disabled, so it cannot register contact while
    /// it is active. Passing the current checkpoint leaves it active with its collider off.
    /// </summary>
    public void UpdateCheckpoint(GameObject newCheckpoint)
    {
        tk2dSpriteAnimator spriteAnimator = currentCheckpoint.GetComponent<tk2dSpriteAnimator>();
        currentCheckpoint.collider.enabled = true;
        spriteAnimator.Play("SparkleInactive");
        currentCheckpoint = newCheckpoint;
        spriteAnimator = currentCheckpoint.GetComponent<tk2dSpriteAnimator>();
        spriteAnimator.Play("SparkleActive");
        currentCheckpoint.collider.enabled = false;
    }

    private Vector3 startExpPosition;
    public void IncreaseScore(int count)
    {
        Score += count;
    }

    public void IncreaseCoins (int count)
    {
        Coins += count;
    }

    /// <summary>
    /// The pooled hit effect plays on every call, even during immunity; sound, popup and damage
    /// happen only outside the immunity window.
    /// </summary>
    public void GetHit(int count)
    {
        objectPoolManager.bulletHits.PeekObj(player.transform.position, Quaternion.identity);
        if (!isImmune)
        {
            player.audio.clip = hurtSound;
            player.audio.loop = false;
            player.audio.Play();


            PopupMessageScript curPopupMes = ((GameObject)Instantiate(popupMessage, new Vector3(player.transform.position.x, player.transform.position.y + 1, player.transform.position.z), Quaternion.identity)).GetComponent<PopupMessageScript>();
            curPopupMes.SetMessageData(string.Format("-"+count.ToString()), Color.red);

            // While health is 0 after a death, hits still play the sound and popup but change
            // nothing until OnDieCoroutine refills health.
            if (HitPoints > 0)
            {	
            	HitPoints -= count;
            	// damageTaken adds the full hit. For example, 15 hit points hit for 20 adds 20 to
            	// damageTaken and then clamps health to 0.
            	PlayerGameData.Instance.damageTaken += count;
	            if (HitPoints <= 0)
	            {
	            	HitPoints = 0;
	                Die(player);
	            }
	            else
	            {
                    // A hit that leaves the player alive starts the immunity window and the alert
                    // fade; a fatal hit starts neither.
                    StartCoroutine(ImmunityTimerCountdown());
	                StartCoroutine(OnHitSpriteAnimation());
	            }
            }
    	}
    }

    /// <summary>
    /// Fades the alert sprite from full alpha by each frame's delta time for half a second, so it
    /// ends near alpha 0.5 and is then hidden.
    /// </summary>
    private IEnumerator OnHitSpriteAnimation()
    {
        float animTime = 0f;
        onHitSpriteAlerter.gameObject.SetActive(true);
        onHitSpriteAlerter.color = new Color(1f, 1f, 1f, 1f);
        while (animTime < 0.5f)
        { 
            animTime+=Time.deltaTime;
            onHitSpriteAlerter.color = new Color(1f, 1f, 1f, 1f - animTime);
            yield return new WaitForSeconds(0f);
        }

        onHitSpriteAlerter.gameObject.SetActive(false);
    }

    /// <summary>
    /// Level++ runs before the first yield, inside the StartCoroutine call in the Score setter, so
    /// the new level is in place before that setter returns.
    /// </summary>
    IEnumerator PowerUP()
    {
        if (levelUpEffect != null)
        {
            GameObject newLevelUpEffect = Instantiate(levelUpEffect, player.transform.position + new Vector3(0, 0, -1), Quaternion.identity) as GameObject;
        }
        
        player.audio.clip = lvlUpSound;
        player.audio.loop = false;
        player.audio.Play();
        Level++;
        
        PopupMessageScript curPopupMes = ((GameObject)Instantiate(popupMessage, new Vector3(player.transform.position.x, player.transform.position.y + 1, player.transform.position.z), Quaternion.identity)).GetComponent<PopupMessageScript>();
        curPopupMes.SetMessageData("LEVEL UP!", Color.green);
        curPopupMes.lifeTime = 2f;

        yield return new WaitForSeconds(2f);
    }

    private void CheckLevel()
    {
        if (Level == 2)
        {
        }
        else if (level >= 3)
        {
           
        }
    }

    /// <summary>
    /// Routes a pickup by its PickableObject type. The bonus effect spawns before any duplicate
    /// check, so it also plays for items that are then dropped or merged.
    /// </summary>
    public void AddInventoryItem(GameObject item)
    {
        if (bonusTakenEffect != null)
        {
            GameObject newBonusTakenEffect = Instantiate(bonusTakenEffect, player.transform.position, Quaternion.identity) as GameObject;
        }
    	PickableObject po = item.GetComponent<PickableObject>();

    	if (po.pickableType == PickableObject.PickableType.PERMANENT)
    	{
    		// Permanent items are unique by name once any (Clone) suffix is removed; a second copy
    		// is dropped.
    		foreach (GameObject go in inventory)
    		{
            	if (go.name.Replace("(Clone)", string.Empty) == item.name.Replace("(Clone)", string.Empty))
            	{
            		return;
            	}
    		}
    		// The icon is a copy without rigidbody or collider, named without the suffix so later
    		// name comparisons and the Key check match.
    		GameObject newPickableObject = Instantiate(item, Vector3.zero, Quaternion.identity) as GameObject;
            Destroy(newPickableObject.GetComponent<Rigidbody>());
            Destroy(newPickableObject.GetComponent<Collider>());
    		newPickableObject.name = item.name.Replace("(Clone)", string.Empty);
    		newPickableObject.transform.parent = upperLeftCorner.transform;
    		// Icons stack downward from upperLeftCorner by iconSize per item already held. With
    		// two items listed, the third goes 6 + 1.5 * 2 = 9 units below the corner.
    		newPickableObject.transform.position = new Vector3(upperLeftCorner.transform.position.x + 1.5f, upperLeftCorner.transform.position.y - 6f - iconSize * inventory.Count, -7f);
			newPickableObject.SetActive(true);
            inventory.Add(newPickableObject);
            if (newPickableObject.name == "Key")
            {
                hasKey = true;
            }
    	}
    	
    	else if (po.pickableType == PickableObject.PickableType.DISAPPEAR_OVER_TIME)
    	{
            // Picking up a timed item already held restarts its timer by setting TimeElapsed to 0
            // instead of adding a second icon.
            foreach (GameObject go in inventory)
            {
                if (go.name.Replace("(Clone)", string.Empty) == item.name.Replace("(Clone)", string.Empty))
                {
                    AbstractOverTimePickableActionBehaviour ao = go.GetComponent<AbstractOverTimePickableActionBehaviour>();
                    ao.TimeElapsed = 0f;
                    return;
                }
            }
            GameObject newPickableObject = Instantiate(item, Vector3.zero, Quaternion.identity) as GameObject;
            Destroy(newPickableObject.GetComponent<Rigidbody>());
            Destroy(newPickableObject.GetComponent<Collider>());
            newPickableObject.name = item.name.Replace("(Clone)", string.Empty);
            newPickableObject.transform.parent = upperLeftCorner.transform;
            newPickableObject.transform.position = new Vector3(upperLeftCorner.transform.position.x + 1.5f, upperLeftCorner.transform.position.y - 6f - iconSize * inventory.Count, upperLeftCorner.transform.position.z - 7f);
            newPickableObject.SetActive(true);
            inventory.Add(newPickableObject);
            AbstractOverTimePickableActionBehaviour aot = newPickableObject.GetComponent<AbstractOverTimePickableActionBehaviour>();
            aot.timer.name = aot.timer.name.Replace("(Clone)", string.Empty);
            aot.timer.SetActive(true);
            // The new icon takes TimeElapsed from the picked object, so an item restored from a
            // previous scene keeps its elapsed time when the countdown begins.
            aot.TimeElapsed = item.GetComponent<AbstractOverTimePickableActionBehaviour>().TimeElapsed;
            aot.BeginCountdown();
    	}
    	else if (po.pickableType == PickableObject.PickableType.WEARABLE)
    	{
    		// Wearables are not added to the list; the pickup object itself is passed on to the
    		// exchange menu or to EquipNewItem.
    		WearablePickableObject wpo = item.GetComponent<WearablePickableObject>();
    		GameObject prefab = wpo.pickableItem;
    		WearableItem wi = prefab.GetComponent<WearableItem>();
    		// The prefab is renamed to its itemName, and clones made from it carry that name plus
    		// a (Clone) suffix.
    		prefab.name = wi.itemName;
    		GameObject current = null;
            // HAT maps to the head slot and ARMOR to the body slot.
            switch (wi.wearableType)
            {
                case WearableItem.WearableType.HAT:
                    current = headCloth;
                    break;
                case WearableItem.WearableType.ARMOR:
                    current = bodyCloth;
                    break;
                default:
                    break;
            }

            // Random.Range with int bounds excludes the upper bound, so the level lands between
            // max(1, Level - 1) and Level. At Level 4 it is 3 or 4; at Level 1 it is always 1.
            int itemLevel = (Level < 2) ? 1 : Level - 1;
            po.gameObject.GetComponentInChildren<WearableItem>().SetNewItemLevel(Random.Range(itemLevel, Level+1));            
            
    		// A slot still holding the scene object with its starting name is filled directly.
    		// Otherwise the game pauses with timeScale 0, and the exchange menu is filled with the
    		// pickup and the current item.
    		if (current.name != "BodyCloth" && current.name != "HandCloth" && current.name != "HeadCloth" && current.name != "LegCloth")
    		{
    			exchangeWindow.SetActive(true);
    			Time.timeScale = 0f;
                exchangeWindow.GetComponent<ExchangeMenu>().FillMenu(po.gameObject, current);
    		}
    		else
    		{
    			EquipNewItem(po.gameObject);
    		}
    	}
    }

    /// <summary>
    /// Restacks the icons by list index with the same layout as AddInventoryItem, and keeps each
    /// timed item's timer one icon width (lossyScale.x) to its right.
    /// </summary>
    public void UpdateInventoryPositions()
    {
        for (int i = 0; i < inventory.Count; i++)
        {
            inventory[i].transform.position = new Vector3(upperLeftCorner.transform.position.x + 1.5f, upperLeftCorner.transform.position.y - 6f - iconSize * i, -7f);
            if (inventory[i].GetComponent<AbstractOverTimePickableActionBehaviour>() != null)
            {
                inventory[i].GetComponent<AbstractOverTimePickableActionBehaviour>().timer.transform.position = new Vector3(inventory[i].transform.position.x + inventory[i].transform.lossyScale.x, inventory[i].transform.position.y, inventory[i].transform.position.z);
            }

        }

    }

    void OnLevelWasLoaded(int level)
    {
        Debug.Log("LevelLoaded");
    }

    /// <summary>
    /// GetHit starts this only while isImmune is false, and the first step sets it true inside
    /// StartCoroutine, so one timer at a time uses curImmunityTime. The timer is reset to 0 at the
    /// end, ready for the next hit.
    /// </summary>
    private IEnumerator ImmunityTimerCountdown()
    {
        isImmune = true;
        while (curImmunityTime < immunityTime)
        {
            curImmunityTime += Time.deltaTime;
            yield return new WaitForSeconds(0f);
        }
        isImmune = false;
        curImmunityTime = 0;
        yield return new WaitForSeconds(0f);

    }

    /// <summary>
    /// Equips a picked-up wearable. The body's set bonus is removed first because the pieces
    /// change, then evaluated again at the end from the new head and body set names.
    /// </summary>
    public void EquipNewItem(GameObject po)    
    {
        GameObject prefab = po.GetComponent<WearablePickableObject>().pickableItem;
        WearableItem wi = prefab.GetComponent<WearableItem>();
        prefab.name = wi.itemName;

        bodyCloth.GetComponent<WearableItem>().UnEquipBonus();

        switch (wi.wearableType)
        {
            case WearableItem.WearableType.HAT:
                Singletone<GooglePlayManager>.instance.reportAchievement("achievement_let_me_put_that_on_my_head");
                Instance.gameCenterWrapper.PostAchievement("Let_me_put_that_on_my_head", 100);
                Debug.Log("Let me put that on my head");


                GameObject newHeadCloth = Instantiate(prefab, headCloth.transform.position, headCloth.transform.rotation) as GameObject;
                // The saved name drops the (Clone) suffix, so GetPlayerArmor can load it by that
                // name from Resources the next time it runs.
                PlayerGameData.Instance.headItem = po.gameObject.name.Replace("(Clone)", string.Empty);
                newHeadCloth.transform.parent = headCloth.transform.parent;
                newHeadCloth.transform.localScale = headCloth.transform.localScale;
                // The old item is unequipped before the new one is equipped and before the old
                // object is destroyed.
                headCloth.GetComponent<WearableItem>().Unequip();
                PlayerGameData.Instance.headItemLevel = newHeadCloth.GetComponent<WearableItem>().itemLevel;
                newHeadCloth.GetComponent<WearableItem>().Equip();
                Destroy(headCloth);
                headCloth = newHeadCloth;
                break;
            case WearableItem.WearableType.ARMOR:

                Singletone<GooglePlayManager>.instance.reportAchievement("achievement_brand_new_dress");
				Instance.gameCenterWrapper.PostAchievement("Brand_new_dress", 100);
				Debug.Log("Brand_new_dress");            

                GameObject newBodyCloth = Instantiate(prefab, bodyCloth.transform.position, bodyCloth.transform.rotation) as GameObject;
                PlayerGameData.Instance.chestItem = po.gameObject.name.Replace("(Clone)", string.Empty);
                newBodyCloth.transform.parent = bodyCloth.transform.parent;
                newBodyCloth.transform.localScale = bodyCloth.transform.localScale;
                bodyCloth.GetComponent<WearableItem>().Unequip();
                // Armor also replaces both hands and both legs from the new body item's gloves and
                // legs prefabs, and handItem and legItem are stored with the same chest name.
                PlayerGameData.Instance.chestItemLevel = newBodyCloth.GetComponent<WearableItem>().itemLevel;
                newBodyCloth.GetComponent<WearableItem>().Equip();
                Destroy(bodyCloth);
                bodyCloth = newBodyCloth;

                GameObject hand1 = Instantiate(newBodyCloth.GetComponent<WearableItem>().gloves, hand1Cloth.transform.position, hand1Cloth.transform.rotation) as GameObject;
                hand1.SetActive(true);
                PlayerGameData.Instance.handItem = po.gameObject.name.Replace("(Clone)", string.Empty);
                hand1.transform.parent = hand1Cloth.transform.parent;
                hand1.transform.localScale = hand1Cloth.transform.localScale;
               
                Destroy(hand1Cloth);
                hand1Cloth = hand1;

                GameObject hand2 = Instantiate(newBodyCloth.GetComponent<WearableItem>().gloves, hand2Cloth.transform.position, hand2Cloth.transform.rotation) as GameObject;
                hand2.SetActive(true);
                hand2.transform.parent = hand2Cloth.transform.parent;
                hand2.transform.localScale = hand2Cloth.transform.localScale;
                hand2.GetComponent<tk2dSprite>().FlipX = true;
                Destroy(hand2Cloth);
                hand2Cloth = hand2;

                GameObject leg1 = Instantiate(newBodyCloth.GetComponent<WearableItem>().legs, leg1Cloth.transform.position, leg1Cloth.transform.rotation) as GameObject;
                leg1.SetActive(true);
                PlayerGameData.Instance.legItem = po.gameObject.name.Replace("(Clone)", string.Empty);
                leg1.transform.parent = leg1Cloth.transform.parent;
                leg1.transform.localScale = leg1Cloth.transform.localScale;
               
                Destroy(leg1Cloth);
                leg1Cloth = leg1;

                GameObject leg2 = Instantiate(newBodyCloth.GetComponent<WearableItem>().legs, leg2Cloth.transform.position, leg2Cloth.transform.rotation) as GameObject;
                leg2.SetActive(true);
                leg2.transform.parent = leg2Cloth.transform.parent;
                leg2.transform.localScale = leg2Cloth.transform.localScale;
                
                Destroy(leg2Cloth);
                leg2Cloth = leg2;

                // A bullet on the new armor replaces the first child of pw.currentBullet and
                // restarts the bullet pool update, as in GetPlayerArmor.
                if (newBodyCloth.GetComponent<WearableItem>().bullet != null)
                {
                    if (pw.currentBullet.transform.childCount > 0)
                    {
                        Destroy(pw.currentBullet.transform.GetChild(0).gameObject);
                    }
                    GameObject newBullet = Instantiate(newBodyCloth.GetComponent<WearableItem>().bullet, pw.currentBullet.transform.position, Quaternion.identity) as GameObject;
                    newBullet.transform.parent = pw.currentBullet.transform;
                    newBullet.SetActive(true);
                    StartCoroutine(pw.UpdateBulletsPool());
                }                
                break;
            default:
                break;
        }
        // The names "BODY" and "HEAD" mark the default items. Both slots being
        // non-default triggers the fully loaded achievement.
        if (bodyCloth.GetComponent<WearableItem>().itemName != "BODY" && headCloth.GetComponent<WearableItem>().itemName != "HEAD")
        {
            Singletone<GooglePlayManager>.instance.reportAchievement("achievement_fully_loaded");
			Instance.gameCenterWrapper.PostAchievement("Fully_loaded", 100);
			Debug.Log("Fully loaded");
        }

        Singletone<GooglePlayManager>.instance.incrementAchievement("achievement_collectionaire", 1);
		// Collectionaire progress rises by 4 on every equip, whatever the slot.
		Instance.gameCenterWrapper.PostAchievement("Collectionaire", GameCenterManager.getAchievementProgress("Collectionaire") + 4);
		Debug.Log("Collectionaire");

        string headSetName = string.Empty, bodySetName = string.Empty;
        
        bodySetName = bodyCloth.GetComponent<WearableItem>().setName;
        headSetName = headCloth.GetComponent<WearableItem>().setName;

        // Set names are compared after the swap. Equal names equip the bonus and show a popup, and
        // several set names also post a matching achievement.
        if (bodySetName == headSetName)
        {
            bodyCloth.GetComponent<WearableItem>().EquipBonus();

            PopupMessageScript curPopupMes = ((GameObject)Instantiate(popupMessage, new Vector3(player.transform.position.x, player.transform.position.y + 1, player.transform.position.z), Quaternion.identity)).GetComponent<PopupMessageScript>();
            curPopupMes.SetMessageData(bodySetName + " SET BONUS ACTIVATED", Color.green);
            curPopupMes.lifeTime = 2f;


            if (bodySetName == "ADVENTURER")
            {
                Singletone<GooglePlayManager>.instance.reportAchievement("achievement_harrison_jones");
                Instance.gameCenterWrapper.PostAchievement("Harrison_Jones", 100);
                Debug.Log("Harrison_Jones");
            }
            else if (bodySetName == "ASSASSIN")
            {
                Singletone<GooglePlayManager>.instance.reportAchievement("achievement_cliffhanger");
                Instance.gameCenterWrapper.PostAchievement("Cliffhanger", 100);
                Debug.Log("Cliffhanger");
            }
            else if (bodySetName == "DRAGONSLAYER")
            {
                Singletone<GooglePlayManager>.instance.reportAchievement("achievement_no_more_arrows_in_the_knee");
                Instance.gameCenterWrapper.PostAchievement("No_more_arrows_in_the_knee", 100);
                Debug.Log("No_more_arrows_in_the_knee");
            }
            else if (bodySetName == "KNIGHT")
            {
                Singletone<GooglePlayManager>.instance.reportAchievement("achievement_the_knight_of_the_day");
                Instance.gameCenterWrapper.PostAchievement("Say_my_name", 100);
                Debug.Log("Say_my_name");
            }
            else if (bodySetName == "MILITARY")
            {                
                Singletone<GooglePlayManager>.instance.reportAchievement("achievement_smell_of_napalm");
                Instance.gameCenterWrapper.PostAchievement("Smell_Of_Napalm", 100);
                Debug.Log("Smell_Of_Napalm");
            }
            else if (bodySetName == "SKELETON")
            {
                Singletone<GooglePlayManager>.instance.reportAchievement("achievement_deadly_regeneration");
                Instance.gameCenterWrapper.PostAchievement("Deadly_regeneration", 100);
                Debug.Log("Deadly_regeneration");
            }
            else if (bodySetName == "WIZARD")
            {               
                Singletone<GooglePlayManager>.instance.reportAchievement("achievement_there_is_no_place_like_home");
                Instance.gameCenterWrapper.PostAchievement("There_is_no_place_like_home", 100);
                Debug.Log("There_is_no_place_like_home");
            }

        }
        else
        {
            // A mismatch removes the bonus, which was also removed at the start of this method.
            bodyCloth.GetComponent<WearableItem>().UnEquipBonus();
        }
    }
}
