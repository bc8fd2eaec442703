// The game's own rope settings (missing from the project), written from its callers.
using UnityEngine;

/// <summary>
/// Shared settings of rope platforms. No rope in the game reads any yet.
/// </summary>
public class RopeControl : MonoBehaviour {
}
