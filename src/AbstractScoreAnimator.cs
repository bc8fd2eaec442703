using UnityEngine;

/// <summary>
/// Rolls a number up on the object's text mesh over animationTime seconds, then shows the final
/// value once.
/// </summary>
public abstract class AbstractScoreAnimator : MonoBehaviour
{
    public tk2dTextMesh textMesh;
    public string prefixText;
    public float animationTime;
    public float currentAnimationTime;

    private bool isCompleted;

    void Awake()
    {
        textMesh = GetComponent<tk2dTextMesh>();
    }

    void Update()
    {
        if (isCompleted)
            return;

        currentAnimationTime += Time.deltaTime;

        if (currentAnimationTime < animationTime)
        {
            ActionInAnimationFrame();
        }
        else
        {
            isCompleted = true;
            ActionAfterAnimationCompleted();
        }
    }

    public abstract void ActionInAnimationFrame();

    public abstract void ActionAfterAnimationCompleted();
}
