// Stand-in for 2D Toolkit sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dTiledSprite) and their sprite collection: state only.
using UnityEngine;

public class tk2dSpriteCollectionData : Object
{
}

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public bool FlipX;
	public tk2dSpriteCollectionData Collection;
	public int spriteId;

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		spriteId = newSpriteId;
	}

	// A unit sprite scaled by the object, centred on it.
	public Bounds GetUntrimmedBounds()
	{
		Vector3 s = transform.lossyScale;
		return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}
