// Stand-in for the Unity engine's Rigidbody: velocity state moved by Physics.Step.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1f;
		public float drag;

		public void AddForce(Vector3 force)
		{
			velocity += force * 0.02f / mass;
		}
	}
}
