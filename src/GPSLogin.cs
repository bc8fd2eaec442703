/*
 * Menu action that only starts the Google Play connection.
 */
using UnityEngine;

public class GPSLogin : AbstractMenuItemScript
{
    public override void Action()
    {
        Singletone<GooglePlayConnection>.instance.connect();
    }
}
