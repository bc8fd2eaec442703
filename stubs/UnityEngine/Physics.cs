// Stand-in for the Unity engine's physics: world boxes, raycasts, a simple rigidbody step and contact messages.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size { get { return extents * 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		// World box enclosing a local box (center, size) turned by the transform (position, rotation, lossyScale).
		internal static Bounds World(Transform t, Vector3 localCenter, Vector3 localSize)
		{
			Vector3 pos = t.position;
			Quaternion rot = t.rotation;
			Vector3 scale = t.lossyScale;
			Bounds b = new Bounds();
			if (rot.x == 0 && rot.y == 0 && rot.z == 0)
			{
				b.center = pos + Vector3.Scale(scale, localCenter);
				Vector3 e = Vector3.Scale(scale, localSize * 0.5f);
				b.extents = new Vector3(Mathf.Abs(e.x), Mathf.Abs(e.y), Mathf.Abs(e.z));
				return b;
			}
			Vector3 half = localSize * 0.5f;
			Vector3 lo = Vector3.zero, hi = Vector3.zero;
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = localCenter + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
				Vector3 w = pos + rot * Vector3.Scale(scale, c);
				if (i == 0) { lo = w; hi = w; }
				else { lo = Vector3.Min(lo, w); hi = Vector3.Max(hi, w); }
			}
			b.center = (lo + hi) * 0.5f;
			b.extents = (hi - lo) * 0.5f;
			return b;
		}

	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		/// <summary>
		/// Gravity is fixed in this stub, unlike Unity, where Physics.gravity is a property that
		/// can be set.
		/// </summary>
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		const float touchEpsilon = 0.001f;
		const float blockEpsilon = 0.0001f;

		// Unordered pair of colliders compared by reference.
		class Pair
		{
			public readonly Collider a, b;
			public readonly bool trigger;
			public Pair(Collider a, Collider b, bool trigger) { this.a = a; this.b = b; this.trigger = trigger; }
			public override bool Equals(object o)
			{
				Pair p = o as Pair;
				if (ReferenceEquals(p, null)) return false;
				return (ReferenceEquals(a, p.a) && ReferenceEquals(b, p.b)) || (ReferenceEquals(a, p.b) && ReferenceEquals(b, p.a));
			}
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		static readonly HashSet<Pair> ignored = new HashSet<Pair>();
		static HashSet<Pair> touching = new HashSet<Pair>();

		public static void Reset()
		{
			ignored.Clear();
			touching.Clear();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			Pair p = new Pair(collider1, collider2, false);
			if (ignore) ignored.Add(p);
			else ignored.Remove(p);
		}

		static bool IsIgnored(Collider a, Collider b) { return ignored.Count > 0 && ignored.Contains(new Pair(a, b, false)); }

		// ---- queries ----

		static List<Collider> Hittable()
		{
			List<Collider> list = Engine.ActiveComponents<Collider>();
			list.RemoveAll(c => !c.enabled);
			return list;
		}

		static bool StrictlyInside(Bounds b, Vector3 p)
		{
			Vector3 lo = b.min, hi = b.max;
			return p.x > lo.x && p.x < hi.x && p.y > lo.y && p.y < hi.y && p.z > lo.z && p.z < hi.z;
		}

		// Distance along a unit direction to where the ray enters the box; false when it misses it.
		static bool Enter(Bounds b, Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			Vector3 lo = b.min, hi = b.max;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			normal = Vector3.zero;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tEnter)
				{
					tEnter = t1;
					normal = Vector3.zero;
					normal[i] = d[i] > 0 ? -1 : 1;
				}
				if (t2 < tExit) tExit = t2;
			}
			if (tEnter < 0 || tEnter > tExit) return false;
			t = tEnter;
			return true;
		}

		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in Hittable())
			{
				// Queries test each collider's world axis-aligned box, not its shape. A sphere,
				// capsule or rotated box can therefore be hit where Unity's raycast against the
				// real shape would miss.
				Bounds b = c.bounds;
				if (StrictlyInside(b, origin)) continue;
				float t;
				Vector3 n;
				if (!Enter(b, origin, d, out t, out n) || t > best) continue;
				if (found && t == best) continue;
				found = true;
				best = t;
				hitInfo.collider = c;
				hitInfo.distance = t;
				hitInfo.point = origin + d * t;
				hitInfo.normal = n;
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			RaycastHit hit;
			return Cast(origin, direction, out hit, distance);
		}

		// The layerMask overloads take the mask and treat every collider as hittable.
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Cast(origin, direction, out hit, distance);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Cast(origin, direction, out hitInfo, distance);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, out hitInfo, distance);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity);
		}

		public static bool Linecast(Vector3 start, Vector3 end)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			Vector3 d = end - start;
			return Cast(start, d, out hitInfo, d.magnitude);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in Hittable())
			{
				Bounds b = c.bounds;
				// This is also box-based: the sphere is tested against the collider's axis-aligned
				// bounds, while Unity tests the collider's actual shape.
				Vector3 closest = Vector3.Max(b.min, Vector3.Min(b.max, position));
				if ((closest - position).sqrMagnitude <= radius * radius) result.Add(c);
			}
			return result.ToArray();
		}

		// ---- frame step ----

		// A world box as six floats: min x, y, z, max x, y, z.
		static void Put(float[] f, int i, Bounds b)
		{
			Vector3 lo = b.min, hi = b.max;
			int k = i * 6;
			f[k] = lo.x; f[k + 1] = lo.y; f[k + 2] = lo.z;
			f[k + 3] = hi.x; f[k + 4] = hi.y; f[k + 5] = hi.z;
		}

		// Boxes i and j overlap, grown by eps (a negative eps asks for a real overlap deeper than -eps).
		static bool Overlap(float[] f, int i, float[] g, int j, float eps)
		{
			int a = i * 6, b = j * 6;
			return f[a] <= g[b + 3] + eps && g[b] <= f[a + 3] + eps
				&& f[a + 1] <= g[b + 4] + eps && g[b + 1] <= f[a + 4] + eps
				&& f[a + 2] <= g[b + 5] + eps && g[b + 2] <= f[a + 5] + eps;
		}

		// One fixed step; nothing happens while time stands still (timeScale 0), as in the engine.
		public static void Step(float dt)
		{
			if (dt <= 0) return;
			List<Collider> all = Hittable();
			int n = all.Count;
			Collider[] cs = all.ToArray();
			Rigidbody[] owners = new Rigidbody[n];
			float[] boxes = new float[n * 6];
			List<int> solids = new List<int>();
			for (int i = 0; i < n; i++)
			{
				owners[i] = cs[i].attachedRigidbody;
				Put(boxes, i, cs[i].bounds);
				// Only colliders without a rigidbody block motion in this stub. Unity also
				// resolves dynamic bodies against each other and applies rotation, friction and
				// bounce, none of which this step does.
				if (owners[i] == null && !cs[i].isTrigger) solids.Add(i);
			}

			float[] ob = new float[6];
			foreach (Rigidbody rb in Engine.ActiveComponents<Rigidbody>())
			{
				if (rb == null || rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				if (rb.drag > 0) rb.velocity *= Mathf.Max(0f, 1f - rb.drag * dt);
				Transform t = rb.transform;
				Vector3 d = rb.velocity * dt;
				List<int> own = new List<int>();
				for (int i = 0; i < n; i++)
					if (!cs[i].isTrigger && ReferenceEquals(owners[i], rb)) own.Add(i);

				// Solids near the path of the body this frame.
				List<int> near = new List<int>();
				float[] swept = new float[6];
				foreach (int o in own)
				{
					int k = o * 6;
					for (int a = 0; a < 3; a++)
					{
						float lo = boxes[k + a] - Mathf.Abs(d[a]) - 1f, hi = boxes[k + 3 + a] + Mathf.Abs(d[a]) + 1f;
						swept[a] = o == own[0] ? lo : Mathf.Min(swept[a], lo);
						swept[a + 3] = o == own[0] ? hi : Mathf.Max(swept[a + 3], hi);
					}
				}
				if (own.Count > 0)
					foreach (int s in solids)
						if (Overlap(swept, 0, boxes, s, 0)) near.Add(s);

				for (int axis = 0; axis < 3; axis++)
				{
					float move = rb.velocity[axis] * dt;
					if (move == 0) continue;
					HashSet<int> before = new HashSet<int>();
					foreach (int o in own)
					{
						Put(ob, 0, cs[o].bounds);
						foreach (int s in near)
							if (Overlap(ob, 0, boxes, s, -blockEpsilon)) before.Add(s);
					}
					Vector3 p = t.position;
					p[axis] += move;
					t.position = p;
					float shift = 0;
					bool blocked = false;
					foreach (int o in own)
					{
						Put(ob, 0, cs[o].bounds);
						foreach (int s in near)
						{
							if (!Overlap(ob, 0, boxes, s, -blockEpsilon) || before.Contains(s) || IsIgnored(cs[o], cs[s])) continue;
							float need = move > 0 ? boxes[s * 6 + axis] - ob[3 + axis] : boxes[s * 6 + 3 + axis] - ob[axis];
							if (!blocked || (move > 0 ? need < shift : need > shift)) shift = need;
							blocked = true;
						}
					}
					if (blocked)
					{
						p = t.position;
						p[axis] += shift;
						t.position = p;
						Vector3 v = rb.velocity;
						v[axis] = 0;
						rb.velocity = v;
					}
				}
			}

			// Contacts: pairs with a rigidbody on at least one side (boxes after the moves).
			for (int i = 0; i < n; i++)
				if (owners[i] != null) Put(boxes, i, cs[i].bounds);
			HashSet<Pair> now = new HashSet<Pair>();
			for (int i = 0; i < n; i++)
			{
				if (owners[i] == null) continue;
				Collider a = cs[i];
				for (int j = 0; j < n; j++)
				{
					if (owners[j] != null && j <= i) continue;
					if (!Overlap(boxes, i, boxes, j, touchEpsilon)) continue;
					Collider b = cs[j];
					if (ReferenceEquals(owners[i], owners[j])) continue;
					if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
					if (IsIgnored(a, b)) continue;
					// A kinematic body touching a collider with no rigidbody still forms a
					// collision pair here. Unity sends no collision messages for that combination,
					// though trigger messages still occur.
					now.Add(new Pair(a, b, a.isTrigger || b.isTrigger));
				}
			}

			HashSet<Pair> old = touching;
			touching = now;
			foreach (Pair p in now)
			{
				if (old.Contains(p)) continue;
				// A side that an earlier message of this step deactivated has left the scene: its pairs get nothing.
				if (!p.a.gameObject.activeInHierarchy || !p.b.gameObject.activeInHierarchy) continue;
				if (p.trigger)
				{
					Deliver(p.a, "OnTriggerEnter", p.b, p.b);
					Deliver(p.b, "OnTriggerEnter", p.a, p.a);
				}
				else
				{
					if (p.a != null && p.b != null) Deliver(p.a, "OnCollisionEnter", p.b, MakeCollision(p.a, p.b));
					if (p.a != null && p.b != null) Deliver(p.b, "OnCollisionEnter", p.a, MakeCollision(p.b, p.a));
				}
			}
			// Only OnCollisionEnter, OnTriggerEnter and OnTriggerExit are ever sent here; Unity
			// also sends OnCollisionStay, OnCollisionExit and OnTriggerStay.
			foreach (Pair p in old)
			{
				if (now.Contains(p) || !p.trigger) continue;
				Deliver(p.a, "OnTriggerExit", p.b, p.b);
				Deliver(p.b, "OnTriggerExit", p.a, p.a);
			}
		}

		static Collision MakeCollision(Collider self, Collider other)
		{
			Collision c = new Collision();
			c.collider = other;
			c.rigidbody = other.attachedRigidbody;
			Rigidbody mine = self.attachedRigidbody;
			c.relativeVelocity = (c.rigidbody != null ? c.rigidbody.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero);
			return c;
		}

		// Sends to the collider's object and, when different, to its rigidbody's object; nothing once either side is destroyed.
		static void Deliver(Collider target, string message, Collider other, object arg)
		{
			if (target == null || other == null) return;
			Rigidbody rb = target.attachedRigidbody;
			GameObject rbObject = rb != null ? rb.gameObject : null;
			target.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (rbObject != null && !ReferenceEquals(rbObject, target.gameObject) && target != null && other != null)
				rbObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
