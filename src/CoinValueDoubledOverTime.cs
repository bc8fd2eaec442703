/// <summary>
/// Turns on the shared gold bonus flag when the timed effect begins, so each Coin picked up
/// meanwhile multiplies its coin payout. When the effect elapses it clears the flag, unless the
/// worn head and body items both carry this effect's set name, in which case the bonus stays on.
/// </summary>
public class CoinValueDoubledOverTime : AbstractOverTimePickableActionBehaviour
{
    public override void OnBeginAction()
    {
        if (GameManager.Instance.activeBonuses != null)
        {
            GameManager.Instance.activeBonuses.isGoldBonusActive = true;
        }
    }

    public override void OnElapsedAction()
    {
        if (GameManager.Instance.bodyCloth.GetComponent<WearableItem>().setName == GameManager.Instance.headCloth.GetComponent<WearableItem>().setName && GameManager.Instance.headCloth.GetComponent<WearableItem>().setName == this.setName)
        {
            return;
        }
        if (GameManager.Instance.activeBonuses != null)
        {
            GameManager.Instance.activeBonuses.isGoldBonusActive = false;
        }
    }
}
