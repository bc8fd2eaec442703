/*
 * Holds the player's progress, equipment, inventory, quest and settings in one object that
 * persists across scenes and is mirrored to PlayerPrefs. The first instance loads saved values in
 * Awake, survives scene loads and may start a rating reminder; any later copy destroys itself.
 * Callers change the public fields, call UpdateInventoryData to turn the GameObject inventory into
 * names and times, then call SaveData to write them. LoadData rebuilds the inventory from
 * Resources. The rating answer is written on its own when the popup closes.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class PlayerGameData : MonoBehaviour
{
	private static PlayerGameData instance = null;

	public bool hasKey;
	public int score;
	public List<GameObject> inventory;
	public bool gameOn;
	public int damage;
	public int defaultdamage;
	public int fireRate;
	public int bulletSpeed;
	public int bulletRange;
	public int levelUpScore = 1000;
	public int defence;
	public int kills;

	public string prevSceneName;
	public string currentSceneName;

	public int coins;

	public string headItem;
	public string chestItem;
	public string legItem;
	public string handItem;

	public int headItemLevel;
	public int chestItemLevel;
	public int legItemLevel;
	public int handItemLevel;

	/// <summary>
	/// Runs parallel to inventoryItemName: index i holds the elapsed time of item i, truncated to a
	/// whole number.
	/// </summary>
	public List<int> inventoryItemTime;
	/// <summary>
	/// Holds the item names for saving. Reset, UpdateInventoryData and LoadData leave an
	/// empty-string entry at the end, which marks where the stored list stops.
	/// </summary>
	public List<string> inventoryItemName;

	public AudioSource musicAudio;

	public int hitPoints = 100;
	public int lives = 3;
	public int level = 1;
	public bool isMusicOn = true;
	public bool isSoundOn = true;
	public int defaultHitPoints = 100;

	public int stageNumber = 1;
	public int stageNumberMultiplier = 4;
	public int scoreBeforeTheDeath;
	public int stageBeforeTheDeath;

	public int bestScore;
	public bool isQuestActive;
	public string questMonsterName ;
	public float questDuration = 0.0f;
	public float questTimeElapsed = 0.0f;
	public string questDescription;
	public int questMonstersToKill;
	public int questMonstersCurrentProgress;
	public int questReward;
	public Texture2D texImage;
	public int damageTaken;
	
	/// <summary>
	/// Rating state: 0 means not yet answered or remind later, 1 means rated, and -1 means declined
	/// or closed.
	/// </summary>
	public int wasAlreadyRated;
	
	/// <summary>
	/// When no instance exists, this creates a GameObject with this component. AddComponent runs
	/// Awake at once while instance is still null, so that Awake registers the new object.
	/// </summary>
	public static PlayerGameData Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameObject("PlayerGameData").AddComponent<PlayerGameData>();
			}
			return instance;
		}
	}

	void Awake()
	{
		inventory = new List<GameObject>();
		inventoryItemName = new List<string>();
		inventoryItemTime = new List<int>();
		// A second copy, such as one placed in a later scene, destroys itself so that only the
		// first stays.
		if(instance)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			// Seeds currentSceneName with the scene loaded when this object first wakes.
			OnLevelWasLoaded(0);
			LoadData ();
			// The reminder starts only when no answer is saved, so a saved 1 or -1 keeps it from
			// starting.
			if (wasAlreadyRated == 0)
			{
				StartCoroutine(RateGameReminder());
			}
			Debug.Log ("Rate coroutine started");
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	/// <summary>
	/// Handles the rating popup's completion event and stores the answer in wasAlreadyRated and
	/// PlayerPrefs at once, because SaveData does not write that key.
	/// </summary>
	void onRatePopUpClose(CEvent e)
	{
		// always remove the listeners when finished!
		(e.dispatcher as IOSRateUsPopUp).removeEventListener("complete", onRatePopUpClose);
		
		string buttonClicked = e.data.ToString();
		
		if (buttonClicked == "RATED")
		{
			// the user clicked the Rate Now button
			wasAlreadyRated = 1;
		}
		else if (buttonClicked == "REMIND")
		{
			// the user clicked the remind me later button
			wasAlreadyRated = 0;
			//Coroutine re-iterates the remind rate pop-up
		}
		else if (buttonClicked == "DECLINED")
		{
			// the user clicked the no thanks button			
			wasAlreadyRated = -1;
		}
		else
		{
			// the ESC key was pressed to close the popup
			wasAlreadyRated = -1;
		}
		PlayerPrefs.SetInt ("wasAlreadyRated", wasAlreadyRated);
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// Coroutine that captures the whole screen into texImage after the given delay.
	/// </summary>
	public IEnumerator TakeSnapshot(float time)
	{
		Debug.Log ("Entered Snapshot mthod");
		yield return new WaitForSeconds(time);
		// ReadPixels must run after rendering finishes, so the capture waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame();
		Debug.Log ("Taking Snapshot..");
		// A new texture is allocated on every call and replaces the old one in texImage, which is freed.
		if (texImage)
			Destroy(texImage);
		texImage = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		texImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);	
		texImage.Apply ();
		yield return new WaitForSeconds(0);
	}
	public IEnumerator RateGameReminder()
	{
		Debug.Log ("Rate coroutine beginning");
		float waitTimeBasic = 300;
		float waitTimeShort = 5;
		// Waits five minutes before the first popup, and again after each popup shown.
		float waitTime = waitTimeBasic;
		// The loop keeps going while the answer is still 0, so "REMIND" keeps it alive and the
		// other answers end it, also one given during the wait.
		while (wasAlreadyRated == 0)
		{
			yield return new WaitForSeconds(waitTime);
			//Do not show pop-up during menu, loading and credits screens
			if (wasAlreadyRated == 0 && Application.loadedLevel != 2 && Application.loadedLevel != 6)
			{
				IOSRateUsPopUp rate = IOSRateUsPopUp.Create( "Like this game?", "Please rate to support future updates!" );
				rate.addEventListener( "complete", onRatePopUpClose );
				waitTime = waitTimeBasic;
				Debug.Log ("Rate message here");
			}
			else
			{
				// On an excluded scene, it checks again after five seconds instead of another five
				// minutes.
				waitTime = waitTimeShort;
			}
			Debug.Log ("Coroutine blank event here at " + Time.timeSinceLevelLoad.ToString() );
		}
	}

	/// <summary>
	/// Restores new-game defaults and empties the inventory, leaving only the end marker in the
	/// save lists, then writes everything with SaveData.
	/// </summary>
	public void Reset()
	{
		levelUpScore = 1000;
		hasKey = false;
		score = 0;
		inventory.Clear();

		defaultHitPoints = 100;
		hitPoints = defaultHitPoints;

	
		lives = 3;
		level= 1;
		damage = 7;
		defaultdamage = damage;
		gameOn = false;
		stageNumber = 1;

		headItem = string.Empty;
		chestItem = string.Empty;
		legItem = string.Empty;
		handItem = string.Empty;

		kills = 0;
		defence = 0;
		headItemLevel = 0;
		chestItemLevel = 0;
		legItemLevel = 0;
		handItemLevel = 0;

		inventory = new List<GameObject>();
		inventoryItemName = new List<string>();
		inventoryItemTime = new List<int>();
		inventoryItemName.Add(string.Empty);
		inventoryItemTime.Add(0);

		isQuestActive = false;
		SaveData ();
	}

	/// <summary>
	/// Reads every saved field. A missing key reads as 0 or an empty string, so a first run gets
	/// those values, except the sound and music flags, which read as on.
	/// </summary>
	public void LoadData()
	{
		levelUpScore = PlayerPrefs.GetInt ("levelUpScore");
		score = PlayerPrefs.GetInt ("score");
		hitPoints = PlayerPrefs.GetInt ("hitPoints");
		lives = PlayerPrefs.GetInt ("lives");
		level = PlayerPrefs.GetInt ("level");
		hasKey = PlayerPrefs.GetInt ("hasKey") == 1 ? true : false;
		gameOn = PlayerPrefs.GetInt ("gameOn") == 1 ? true : false;
		// Sound and music are stored inverted, with 0 meaning on, so a missing key still means on.
		isSoundOn = PlayerPrefs.GetInt("isSoundOn") == 0 ? true : false;
		isMusicOn = PlayerPrefs.GetInt("isMusicOn") == 0 ? true : false;

		defaultHitPoints = PlayerPrefs.GetInt ("defaultHitPoints");
		damage = PlayerPrefs.GetInt ("damage");
		defaultdamage = damage;
		fireRate = PlayerPrefs.GetInt ("fireRate");
		bulletSpeed = PlayerPrefs.GetInt ("bulletSpeed");
		bulletRange = PlayerPrefs.GetInt ("bulletRange");
		coins = PlayerPrefs.GetInt ("coins");
		stageNumber = PlayerPrefs.GetInt ("stageNumber");

		headItem = PlayerPrefs.GetString("headItem");
		chestItem = PlayerPrefs.GetString("chestItem");
		legItem = PlayerPrefs.GetString("legItem");
		handItem = PlayerPrefs.GetString("handItem");
		
		kills = PlayerPrefs.GetInt ("kills");
		defence = PlayerPrefs.GetInt ("defence");
		headItemLevel = PlayerPrefs.GetInt ("headItemLevel");
		handItemLevel = PlayerPrefs.GetInt ("handItemLevel");
		chestItemLevel = PlayerPrefs.GetInt ("chestItemLevel");
		legItemLevel = PlayerPrefs.GetInt ("legItemLevel");

		inventoryItemName = new List<string>();
		inventoryItemTime = new List<int>();
		inventory = new List<GameObject>();
		// Reads inventoryItem0, inventoryItem1 and so on until it meets an empty name. The empty
		// entry stays in the name and time lists as the end marker but adds nothing to inventory.
		// For example, saved names "A", "B", "" give two prefabs loaded from Resources/Items.
		int i =0;
		while(true)
		{
			inventoryItemName.Add(PlayerPrefs.GetString("inventoryItem"+i.ToString()));
			inventoryItemTime.Add(PlayerPrefs.GetInt("inventoryItemTime"+i.ToString()));
			if(inventoryItemName[i]==string.Empty)
			{
				break;
			}
			inventory.Add(Resources.Load("Items/"+inventoryItemName[i]) as GameObject);
			// Each prefab must carry an AbstractOverTimePickableActionBehaviour, whose elapsed
			// time is restored from the saved value.
			inventory[i].GetComponent<AbstractOverTimePickableActionBehaviour>().TimeElapsed = inventoryItemTime[i];
			i++;
		}

		isQuestActive = PlayerPrefs.GetInt ("isQuestActive") == 1 ? true : false;
		questMonsterName = PlayerPrefs.GetString ("questMonsterName");
		questDescription = PlayerPrefs.GetString ("questDescription");
		questMonstersToKill = PlayerPrefs.GetInt ("questMonstersToKill");
		questMonstersCurrentProgress = PlayerPrefs.GetInt ("questMonstersCurrentProgress");
		questDuration = PlayerPrefs.GetFloat ("questDuration");
		questReward = PlayerPrefs.GetInt ("questReward");
		questTimeElapsed = PlayerPrefs.GetFloat ("questTimeElapsed");

		wasAlreadyRated = PlayerPrefs.GetInt("wasAlreadyRated");
		bestScore = PlayerPrefs.GetInt("bestScore");
	}

	/// <summary>
	/// Writes all fields and flushes PlayerPrefs. The inventory is written from inventoryItemName
	/// and inventoryItemTime, so UpdateInventoryData must run first for inventory changes to be
	/// stored.
	/// </summary>
	public void SaveData()
	{
		PlayerPrefs.SetInt ("levelUpScore", levelUpScore);
		PlayerPrefs.SetInt ("score", score);
		PlayerPrefs.SetInt ("hitPoints", hitPoints);
		PlayerPrefs.SetInt ("lives", lives);
		PlayerPrefs.SetInt ("level", level);
		PlayerPrefs.SetInt ("hasKey", hasKey ? 1 : 0);
		PlayerPrefs.SetInt ("isSoundOn", isSoundOn ? 0 : 1);
		PlayerPrefs.SetInt ("isMusicOn", isMusicOn ? 0: 1);
		PlayerPrefs.SetInt ("gameOn", gameOn ? 1 : 0);

		PlayerPrefs.SetInt ("defaultHitPoints", defaultHitPoints);
		PlayerPrefs.SetInt ("damage", damage);
		PlayerPrefs.SetInt ("fireRate", fireRate);
		PlayerPrefs.SetInt ("bulletSpeed", bulletSpeed);
		PlayerPrefs.SetInt ("bulletRange", bulletRange);
		PlayerPrefs.SetInt ("coins", coins);
		PlayerPrefs.SetInt ("stageNumber", stageNumber);
		PlayerPrefs.SetString("headItem", headItem);
		PlayerPrefs.SetString("chestItem", chestItem);
		PlayerPrefs.SetString("legItem", legItem);
		PlayerPrefs.SetString("handItem", handItem);

		PlayerPrefs.SetInt ("kills", kills);
		PlayerPrefs.SetInt ("defence", defence);
		PlayerPrefs.SetInt ("headItemLevel", headItemLevel);
		PlayerPrefs.SetInt ("handItemLevel", handItemLevel);
		PlayerPrefs.SetInt ("chestItemLevel", chestItemLevel);
		PlayerPrefs.SetInt ("legItemLevel", legItemLevel);

		// Entries past the end marker from an earlier, longer save stay in PlayerPrefs, but
		// LoadData stops at the marker and never reads them.
		for(int i=0;i<inventoryItemName.Count;i ++)
		{
			PlayerPrefs.SetString("inventoryItem"+i.ToString(), inventoryItemName[i]);
			PlayerPrefs.SetInt("inventoryItemTime"+i.ToString(), inventoryItemTime[i]);
		}

		PlayerPrefs.SetInt ("isQuestActive", isQuestActive ? 1 : 0);
		PlayerPrefs.SetString ("questMonsterName", questMonsterName);
		PlayerPrefs.SetString ("questDescription", questDescription);
		PlayerPrefs.SetInt ("questMonstersToKill", questMonstersToKill);
		PlayerPrefs.SetInt ("questReward", questReward);
		PlayerPrefs.SetInt ("questMonstersCurrentProgress", questMonstersCurrentProgress);
		PlayerPrefs.SetFloat ("questDuration", questDuration);
		PlayerPrefs.SetFloat ("questTimeElapsed", questTimeElapsed);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Unity calls this after each scene load; it keeps the previous and current scene names.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		prevSceneName = currentSceneName;
		currentSceneName = Application.loadedLevelName;
	}

	/// <summary>
	/// Rebuilds the save lists from the live inventory. Each entry holds the object's name, which
	/// LoadData uses as the path under Resources/Items, and its elapsed time cast to int. The empty
	/// end marker is added last.
	/// </summary>
	public void UpdateInventoryData()
	{
		inventoryItemName = new List<string>();
		inventoryItemTime = new List<int>();

		foreach(GameObject obj in inventory)
		{
			inventoryItemName.Add(obj.name);
			inventoryItemTime.Add((int)(obj.GetComponent<AbstractOverTimePickableActionBehaviour>().TimeElapsed));
		}
		inventoryItemName.Add(string.Empty);
		inventoryItemTime.Add(0);
	}

}
