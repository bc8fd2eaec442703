// Stand-in for the Unity engine's renderers: an enabled flag and a world box, nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;

		public virtual Bounds bounds { get { return Bounds.World(transform, Vector3.zero, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer
	{
		// Box of the mesh in local space, set by the host; a unit box around the pivot when unset.
		public Bounds? localBounds;

		public override Bounds bounds
		{
			get
			{
				if (localBounds.HasValue) return Bounds.World(transform, localBounds.Value.center, localBounds.Value.size);
				return Bounds.World(transform, Vector3.zero, Vector3.one);
			}
		}
	}
}
