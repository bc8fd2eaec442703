using UnityEngine;

public class SwiftnessOverTime : AbstractOverTimePickableActionBehaviour {

    private float dragOnStartup;
    private MovementDetails md;
    public float dragOnBonus = 6f;

    /// <summary>
    /// Remembers the drag in effect at start so expiry can put it back.
    /// </summary>
    public override void OnBeginAction()
    {
        md = GameManager.Instance.player.GetComponent<RaycastCharacterController>().movement;
        dragOnStartup = md.drag;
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
        // Restores the value captured at begin, which may itself be a bonus value if a set was
        // worn then.
        md.drag = dragOnStartup;
    }
}
