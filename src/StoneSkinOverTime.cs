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
        // Falls back to the plain default on expiry; less health left is kept.
        if (GameManager.Instance.HitPoints > PlayerGameData.Instance.defaultHitPoints)
            GameManager.Instance.HitPoints = PlayerGameData.Instance.defaultHitPoints;
    }
}
