using UnityEngine;

/// <summary>
/// Plain destructible: enemies, bosses, chests and decorations, with the base behaviour as is.
/// </summary>
public class DestructableObject : AbstractDestructableObject
{
}
