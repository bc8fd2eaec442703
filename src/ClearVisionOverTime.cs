/*
 * Hides the scene object named Fog while this timed effect runs and shows it again when it
 * elapses. It skips the restore while the worn head and body items both carry this effect's set
 * name.
 */
using UnityEngine;

public class ClearVisionOverTime : AbstractOverTimePickableActionBehaviour
{
    private GameObject Fog;

    public override void OnBeginAction()
    {
        // The reference is kept because GameObject.Find only returns active objects, so the hidden
        // fog could not be found again later.
        Fog = GameObject.Find("Fog");

        if (Fog != null)
        {
            Fog.SetActive(false);
        }
    }

    public override void OnElapsedAction()
    {
        if (GameManager.Instance.bodyCloth.GetComponent<WearableItem>().setName == GameManager.Instance.headCloth.GetComponent<WearableItem>().setName && GameManager.Instance.headCloth.GetComponent<WearableItem>().setName == this.setName)
        {
            return;
        }

        if (Fog != null)
        {
            Fog.SetActive(true);
        }
    }
}
