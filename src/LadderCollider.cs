using UnityEngine;

/// <summary>
/// The climbable part of a ladder: a character overlapping it that holds up (or down in the air) climbs.
/// </summary>
public class LadderCollider : Ladder {
}
