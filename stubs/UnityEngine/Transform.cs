// Stand-in for the Unity engine's Transform: local position, rotation and scale under a parent.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[System.NonSerialized] internal Transform parentRef;
		[System.NonSerialized] internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentRef; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				bool wasActive = gameObject.activeInHierarchy, wasInScene = gameObject.InScene;
				if (parentRef != null) parentRef.children.Remove(this);
				parentRef = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
				if (gameObject.InScene && gameObject.activeInHierarchy && !(wasActive && wasInScene)) Engine.ActivateTree(gameObject);
				else if (wasInScene && wasActive && gameObject.InScene && !gameObject.activeInHierarchy) Engine.DeactivateTree(gameObject);
			}
		}
		public void SetParent(Transform p) { parent = p; }
		public Transform root { get { return parentRef == null ? this : parentRef.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Enumerates a copy of the child list taken when the loop starts, so children added or
		/// removed during the loop are neither seen nor skipped; Unity's own enumerator instead
		/// reads the live child list by index as it goes.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 position
		{
			get { return parentRef == null ? localPosition : parentRef.TransformPoint(localPosition); }
			set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentRef == null ? localRotation : parentRef.rotation * localRotation; }
			set
			{
				// The engine keeps rotations of unit length: what is set is normalized, a zero quaternion is no turn.
				float m = Mathf.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
				value = m < 1e-5f ? Quaternion.identity : new Quaternion(value.x / m, value.y / m, value.z / m, value.w / m);
				localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
			}
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentRef == null ? localScale : Vector3.Scale(parentRef.lossyScale, localScale); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentRef == null ? local : parentRef.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentRef != null) p = parentRef.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
		public void Translate(Vector3 v) { position += rotation * v; }
		public void Translate(Vector3 v, Space space) { position += space == Space.Self ? rotation * v : v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		internal void CollectTree(List<GameObject> list)
		{
			list.Add(gameObject);
			foreach (Transform c in children) c.CollectTree(list);
		}
	}
}
