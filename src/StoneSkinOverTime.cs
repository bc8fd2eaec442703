public class StoneSkinOverTime : AbstractOverTimePickableActionBehaviour {

    private MovementDetails md;
    public int healthOnBonus = 50;

	public override void OnBeginAction()
    {
        // Sets hit points outright from the default rather than adding, so any damage taken before
        // the bonus is erased.
        GameManager.Instance.HitPoints = PlayerGameData.Instance.defaultHitPoints + healthOnBonus;
	}
    
    public override void OnElapsedAction()
    {
        // Resets to the plain default on expiry, even if the player had less health left.
        GameManager.Instance.HitPoints = PlayerGameData.Instance.defaultHitPoints;
    }
}
