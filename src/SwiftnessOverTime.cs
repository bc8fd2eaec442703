using UnityEngine;

public class SwiftnessOverTime : AbstractOverTimePickableActionBehaviour {

    private float dragOnStartup;
    private MovementDetails md;
    public float dragOnBonus = 6f;

    /// <summary>
    /// Restore value comes from the startup copy of the player, as the speed set's does, so a set
    /// worn at start cannot leave drag stuck at the bonus.
    /// </summary>
    public override void OnBeginAction()
    {
        md = GameManager.Instance.player.GetComponent<RaycastCharacterController>().movement;
        dragOnStartup = GameManager.Instance.startupPlayerData.GetComponent<RaycastCharacterController>().movement.drag;
        md.drag = dragOnBonus;
       }
    
    public override void OnElapsedAction()
    {
        // If head and body both belong to this set, the wearable set bonus also owns the drag, so
        // the timed effect leaves it in place.
        if (GameManager.Instance.bodyCloth.GetComponent<WearableItem>().setName == GameManager.Instance.headCloth.GetComponent<WearableItem>().setName
            && GameManager.Instance.headCloth.GetComponent<WearableItem>().setName == setName)
        {
            return;
        }
        // Restores the player's startup drag.
        md.drag = dragOnStartup;
    }
}
