/*
 * Picks one quest at random for the current stage when the quest window wakes, shows its text, and
 * on accept copies it into the shared player data. Awake builds the pool with FillQuests and fills
 * the three window text meshes. Action writes the quest fields into PlayerGameData, asks
 * GameManager to display them, spawns a confirmation popup and marks the QuestGiverScript as
 * taken, so the giver stops reacting to the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class AcceptQuestScript : AbstractPauseMenuButton {

	public GameObject questWindow;
	public GameObject popupMessage;
	
	public GameObject acceptEffect;
	
	public QuestGiverScript questGiver;
	
	public tk2dTextMesh questDescriptionWindowMesh;
	public tk2dTextMesh questRewardWindowMesh;
	public tk2dTextMesh questDurationWindowMesh;
	
	public Animation questGiverAnimation;
	
	List<Quest> quests;
	Quest selectedQuest;
	
	// Use this for initialization
	protected override void Awake() 
	{
		base.Awake();
		FillQuests();
		
		// Random.Range with int bounds excludes the upper bound, so any index in the pool can be
		// chosen, and FillQuests always adds three quests, so the pool is never empty. Example:
		// stage 5 gives six quests and an index from 0 to 5.
		selectedQuest = quests[Random.Range(0, quests.Count)];
		
		questDescriptionWindowMesh.text = selectedQuest.questDescription;
		// Duration is a float, so 90 prints as "90" before the unit text.
		questRewardWindowMesh.text = selectedQuest.questReward.ToString() + " COINS";
		questDurationWindowMesh.text = selectedQuest.questDuration.ToString() + " SECONDS";
	}
	
	public override void Action() 
	{
		if (acceptEffect != null) 
		{
			Instantiate(acceptEffect, transform.position, Quaternion.identity);
		}
		
		// Progress and elapsed time are set to 0 so a new quest never inherits counts from an
		// earlier one.
		PlayerGameData.Instance.isQuestActive = true;
		PlayerGameData.Instance.questDuration = selectedQuest.questDuration;
		PlayerGameData.Instance.questMonsterName = selectedQuest.questMonsterName;
		PlayerGameData.Instance.questMonstersToKill = selectedQuest.questMonstersToKill;
		PlayerGameData.Instance.questDescription = selectedQuest.questDescription;
		PlayerGameData.Instance.questMonstersCurrentProgress = 0;
		PlayerGameData.Instance.questReward = selectedQuest.questReward;
		PlayerGameData.Instance.questTimeElapsed = 0;
		
		questGiverAnimation.Play("IdleQuestGiverAnimation");
		GameManager.Instance.DisplayQuestData();
		
		// The popup appears one unit above the button and one unit lower on z.
		GameObject obj = Instantiate(popupMessage, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, gameObject.transform.position.z - 1) , Quaternion.identity) as GameObject;
		PopupMessageScript script = obj.GetComponent<PopupMessageScript>();
		script.SetMessageData("QUEST ACCEPTED");
		
		// Once this is set, the giver's facing and fade handlers all skip their work, because each
		// of them checks wasAlreadyTaken.
		questGiver.wasAlreadyTaken = true;
		questWindow.SetActive(false);
	}
	
	public void FillQuests()
	{
		// The pool is rebuilt on every call: three common quests plus a set chosen by stageNumber.
		// Stages up to 3 add two, 4 to 7 and 8 to 11 add three each, and stages above 11 add six,
		// giving 5, 6, 6 or 9 quests.
		quests = new List<Quest>();
		
		quests.Add(new Quest{questDescription = "FIND HIDDEN ROOM", questDuration = 90, questMonsterName = "Hidden Room" , questMonstersToKill = 1, questReward = 100});
		quests.Add(new Quest{questDescription = "KILL 3 BATS", questDuration = 90, questMonsterName = "Bat" , questMonstersToKill = 3, questReward = 100});
		quests.Add(new Quest{questDescription = "DESTROY 30 OBJECTS", questDuration = 90, questMonsterName = "decorations" , questMonstersToKill = 30, questReward = 75});
		
		if (PlayerGameData.Instance.stageNumber <= 3)
		{
			quests.Add(new Quest{questDescription = "KILL 3 BERSERKERS", questDuration = 90, questMonsterName = "MeleeEnemy1" , questMonstersToKill = 3, questReward = 75});
			quests.Add(new Quest{questDescription = "KILL 3 ORC ARCHERS", questDuration = 90, questMonsterName = "ShootingEnemy1" , questMonstersToKill = 3, questReward = 75});
		}
		if (PlayerGameData.Instance.stageNumber > 3 && PlayerGameData.Instance.stageNumber <= 7)
		{
			
			quests.Add(new Quest{questDescription = "KILL 3 SKELETON KNIGHTS", questDuration = 90, questMonsterName = "MeleeEnemy2" , questMonstersToKill = 3, questReward = 75});
			quests.Add(new Quest{questDescription = "KILL 3 SKELETON MAGES", questDuration = 90, questMonsterName = "ShootingEnemy2" , questMonstersToKill = 3, questReward = 75});
			quests.Add(new Quest{questDescription = "KILL THE YETTI", questDuration = 90, questMonsterName = "YettiEnemy" , questMonstersToKill = 1, questReward = 100});
			
		}
		if (PlayerGameData.Instance.stageNumber > 7 && PlayerGameData.Instance.stageNumber <= 11)
		{
			quests.Add(new Quest{questDescription = "KILL 3 MUMMYS", questDuration = 90, questMonsterName = "MeleeEnemy3" , questMonstersToKill = 3, questReward = 100});
			quests.Add(new Quest{questDescription = "KILL 3 MAGES", questDuration = 90, questMonsterName = "ShootingEnemy3" , questMonstersToKill = 3, questReward = 100});
			quests.Add(new Quest{questDescription = "KILL THE RAZORHEAD", questDuration = 90, questMonsterName = "RazorEnemy" , questMonstersToKill = 1, questReward = 120});
		}
		if (PlayerGameData.Instance.stageNumber > 11)
		{
			quests.Add(new Quest{questDescription = "KILL 3 MUMMYS", questDuration = 90, questMonsterName = "MeleeEnemy3" , questMonstersToKill = 3, questReward = 100});
			quests.Add(new Quest{questDescription = "KILL 3 MAGES", questDuration = 90, questMonsterName = "ShootingEnemy3" , questMonstersToKill = 3, questReward = 100});
			quests.Add(new Quest{questDescription = "KILL THE RAZORHEAD", questDuration = 90, questMonsterName = "RazorEnemy" , questMonstersToKill = 1, questReward = 120});
			quests.Add(new Quest{questDescription = "KILL THE YETTI", questDuration = 90, questMonsterName = "YettiEnemy" , questMonstersToKill = 1, questReward = 120});
			quests.Add(new Quest{questDescription = "KILL THE SKULL", questDuration = 90, questMonsterName = "SkullEnemy" , questMonstersToKill = 1, questReward = 120});
			// This quest names the player as its target and is the only one with a 20 second
			// limit.
			quests.Add(new Quest{questDescription = "KILL YOURSELF. FAST", questDuration = 20, questMonsterName = "Player" , questMonstersToKill = 1, questReward = 150});
		}
	}

}

/// <summary>
/// Plain data for one quest, whose fields are copied one by one into PlayerGameData when it is
/// accepted.
/// </summary>
public class Quest
{
	public string questMonsterName;
	public float questDuration;
	public string questDescription;
	public int questMonstersToKill;
	public int questReward;
}
