/*
 * Opens achievements in Game Center and, after connecting, in Google Play.
 */
using UnityEngine;

public class GPSAchievments : AbstractMenuItemScript
{
    public override void Action()
    {
        GameCenterManager.showAchievements();
        Singletone<GooglePlayConnection>.instance.connect();
        Singletone<GooglePlayManager>.instance.showAchivmentsUI();

    }
}
