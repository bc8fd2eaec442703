// Stand-in for the Unity engine's Camera: Camera.main and an orthographic ScreenPointToRay.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		// The Camera on the active scene object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.ActiveComponents<Camera>())
					if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			float x = p.x + (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
			float y = p.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize;
			return new Ray(new Vector3(x, y, p.z), Vector3.forward);
		}
	}
}
