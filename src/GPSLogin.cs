using UnityEngine;

public class GPSLogin : AbstractMenuItemScript
{
    public override void Action()
    {

    }
}
