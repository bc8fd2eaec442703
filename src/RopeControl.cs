using UnityEngine;

/// <summary>
/// Shared settings of rope platforms. No rope in the game reads any yet.
/// </summary>
public class RopeControl : MonoBehaviour {
}
