/*
 * Ends a stage. It copies the run's hit points, lives, score, level and coins into PlayerGameData,
 * advances the stage number, carries over the inventory, saves, reports the score to both
 * leaderboards, updates the stored best score and loads the LevelCompleted scene.
 */
using UnityEngine;

public class GotoNextLevelButtonScript : AbstractPauseMenuButton
{
    public override void Action()
    {
        // The end-of-level trigger sets the time scale to 0, so it is set back to 1 before the
        // next scene runs.
        Time.timeScale = 1;

        PlayerGameData.Instance.hitPoints = GameManager.Instance.HitPoints;
        PlayerGameData.Instance.lives = GameManager.Instance.Lives;
        PlayerGameData.Instance.score = GameManager.Instance.Score;
        PlayerGameData.Instance.level = GameManager.Instance.Level;
        PlayerGameData.Instance.coins = GameManager.Instance.Coins;
        PlayerGameData.Instance.gameOn = true;
        PlayerGameData.Instance.stageNumber++;

        // The carried inventory is rebuilt from scratch so items are not duplicated. Each item
        // except the one named Key is cloned, given the original name in place of the clone name,
        // deactivated and kept across scene loads.
        PlayerGameData.Instance.inventory.Clear();
        foreach (var item in GameManager.Instance.inventory)
        {
            if (item.name != "Key")
            {
                PlayerGameData.Instance.inventory.Add(Instantiate(item) as GameObject);
                PlayerGameData.Instance.inventory[PlayerGameData.Instance.inventory.Count - 1].name = item.name;
                PlayerGameData.Instance.inventory[PlayerGameData.Instance.inventory.Count - 1].SetActive(false);
                DontDestroyOnLoad(PlayerGameData.Instance.inventory[PlayerGameData.Instance.inventory.Count - 1]);

                AbstractOverTimePickableActionBehaviour curBehaviour = item.GetComponent<AbstractOverTimePickableActionBehaviour>();

                if (curBehaviour != null)
                {
                    AbstractOverTimePickableActionBehaviour playerDataBehaviour = PlayerGameData.Instance.inventory[PlayerGameData.Instance.inventory.Count - 1].GetComponent<AbstractOverTimePickableActionBehaviour>();
                    // Timed pickups also get a cloned timer with the same name and elapsed time,
                    // hidden and kept across loads in the same way.
                    playerDataBehaviour.timer = Instantiate(curBehaviour.timer) as GameObject;
                    playerDataBehaviour.timer.name = curBehaviour.timer.name;
                    playerDataBehaviour.TimeElapsed = curBehaviour.TimeElapsed;
                    playerDataBehaviour.timer.SetActive(false);
                    DontDestroyOnLoad(playerDataBehaviour.timer);
                }
            }
            else
            {
                Debug.Log("Key removed!");
            }
        }

        PlayerGameData.Instance.UpdateInventoryData();
        PlayerGameData.Instance.SaveData();

        GameCenterManager.reportScore(GameManager.Instance.Score, "rhlb01");
        Singletone<GooglePlayManager>.instance.submitScore("leaderboard_easy", GameManager.Instance.Score);

        // The stored best score is overwritten only when this run beats it, and it is kept in
        // PlayerPrefs under bestScore.
        if (PlayerGameData.Instance.bestScore < GameManager.Instance.Score)
        {
            PlayerGameData.Instance.bestScore = GameManager.Instance.Score;
            PlayerPrefs.SetInt("bestScore", PlayerGameData.Instance.bestScore);
            PlayerPrefs.Save();
        }
        Application.LoadLevel("LevelCompleted");
        Debug.Log("After");
        PlayerGameData.Instance.LoadData();
    }
}
