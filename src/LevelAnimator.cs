/*
 * Counts the shown level up from zero in proportion to elapsed animation time, then sets the exact
 * level when the animation finishes.
 */
using UnityEngine;

public class LevelAnimator : AbstractScoreAnimator
{
    public override void ActionInAnimationFrame()
    {
        textMesh.text = prefixText + ((int)((currentAnimationTime / animationTime) * PlayerGameData.Instance.level)).ToString();
    }

    public override void ActionAfterAnimationCompleted()
    {
        textMesh.text = prefixText + PlayerGameData.Instance.level.ToString();
    }
}
