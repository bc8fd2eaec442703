/*
 * Opens the leaderboard in Game Center and, after connecting, in Google Play, each under its own
 * ID.
 */
using UnityEngine;

public class GPSLeaderboards : AbstractMenuItemScript
{
    public override void Action()
    {
        GameCenterManager.showLeaderBoard("rhlb01");
        Singletone<GooglePlayConnection>.instance.connect();
        Singletone<GooglePlayManager>.instance.showLeaderBoard("leaderboard_easy");
    }
}
