// Stand-in for the Unity engine (UnityEngine), which can't be had here: plain physics (rigidbodies, box/sphere colliders as world boxes, contacts, raycasts).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
	}

	/// <summary>Axis-aligned box.</summary>
	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>World box from the collider's centre and size, the transform's position and lossyScale; rotation is ignored.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 abs = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				return new Bounds(transform.position + Vector3.Scale(LocalCenter, s), WorldSize(abs));
			}
		}

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 WorldSize(Vector3 absScale) { return Vector3.zero; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 WorldSize(Vector3 absScale) { return Vector3.Scale(size, absScale); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Vector3 LocalCenter { get { return center; } }

		/// <summary>The radius scales with the largest scale component.</summary>
		internal override Vector3 WorldSize(Vector3 absScale)
		{
			float d = 2 * radius * Math.Max(absScale.x, Math.Max(absScale.y, absScale.z));
			return new Vector3(d, d, d);
		}
	}

	public struct ContactPoint
	{
		internal Vector3 m_Normal;

		public Vector3 normal { get { return m_Normal; } }
	}

	/// <summary>A contact as seen by one side: the members describe the other side.</summary>
	public class Collision
	{
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts;

		public Transform transform { get { return m_Collider.transform; } }
		public GameObject gameObject { get { return m_Collider.gameObject; } }
		public Collider collider { get { return m_Collider; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal float m_Distance;

		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		const float ContactEpsilon = 1e-3f;

		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static readonly int[] s_Ignored = new int[32];
		static HashSet<Pair> s_Contacts = new HashSet<Pair>();

		struct Pair : IEquatable<Pair>
		{
			public Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(Pair o) { return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a)); }
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
				throw new ArgumentException("layer numbers must be between 0 and 31");
			if (ignore)
			{
				s_Ignored[layer1] |= 1 << layer2;
				s_Ignored[layer2] |= 1 << layer1;
			}
			else
			{
				s_Ignored[layer1] &= ~(1 << layer2);
				s_Ignored[layer2] &= ~(1 << layer1);
			}
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_Ignored[layer1] & (1 << layer2)) != 0; }

		static bool Alive(Component c) { return c != null && c.gameObject != null && c.gameObject.activeInHierarchy; }

		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in GameObject.LiveActive())
				foreach (Collider c in go.GetComponents<Collider>())
					if (c.enabled)
						list.Add(c);
			return list;
		}

		/// <summary>One physics step: move bodies, report contacts, push bodies out of static colliders.</summary>
		internal static void Step(float dt)
		{
			foreach (GameObject go in GameObject.LiveActive())
				foreach (Rigidbody rb in go.GetComponents<Rigidbody>())
					Integrate(rb, dt);

			List<Collider> cols = LiveColliders();
			List<Pair> current = new List<Pair>();
			for (int i = 0; i < cols.Count; i++)
			{
				Bounds bi = cols[i].bounds;
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					if (ReferenceEquals(a.gameObject, b.gameObject) || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
						continue;
					// For non-trigger pairs this stub reports contact as soon as either side has a
					// Rigidbody, kinematic or not. Unity reports no collision between a kinematic
					// body and a collider without a rigidbody.
					if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null)
						continue;
					if (Touching(bi, b.bounds))
						current.Add(new Pair(a, b));
				}
			}

			// Only OnTriggerEnter, OnCollisionEnter and OnCollisionStay are sent. Pairs that stop
			// touching get no OnTriggerExit or OnCollisionExit, and triggers get no OnTriggerStay,
			// unlike Unity, which sends all of these.
			HashSet<Pair> previous = s_Contacts;
			s_Contacts = new HashSet<Pair>(current);
			foreach (Pair p in current)
			{
				bool isNew = !previous.Contains(p);
				if (p.a.isTrigger || p.b.isTrigger)
				{
					if (isNew)
					{
						Send(p.a, "OnTriggerEnter", p.b);
						Send(p.b, "OnTriggerEnter", p.a);
					}
				}
				else
				{
					string message = isNew ? "OnCollisionEnter" : "OnCollisionStay";
					Send(p.a, message, MakeCollision(p.a, p.b));
					Send(p.b, message, MakeCollision(p.b, p.a));
				}
			}

			foreach (Pair p in current)
			{
				if (p.a.isTrigger || p.b.isTrigger || !Alive(p.a) || !Alive(p.b) || !p.a.enabled || !p.b.enabled)
					continue;
				Rigidbody ra = p.a.GetComponent<Rigidbody>(), rb = p.b.GetComponent<Rigidbody>();
				// Only a body against a collider without a rigidbody is pushed out, so two
				// overlapping rigidbodies stay overlapped. Unity resolves contacts between
				// rigidbodies as well.
				if (ra != null && rb == null)
					PushOut(ra, p.a, p.b);
				else if (rb != null && ra == null)
					PushOut(rb, p.b, p.a);
			}
		}

		static void Integrate(Rigidbody rb, float dt)
		{
			if (rb.isKinematic)
				return;
			if (rb.useGravity)
				rb.velocity += gravity * dt;
			Vector3 pos = rb.transform.position;
			for (int axis = 0; axis < 3; axis++)
				if (!Frozen(rb, axis))
					pos[axis] += rb.velocity[axis] * dt;
			rb.transform.position = pos;
		}

		static bool Frozen(Rigidbody rb, int axis)
		{
			return ((int)rb.constraints & ((int)RigidbodyConstraints.FreezePositionX << axis)) != 0;
		}

		static bool Touching(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			for (int axis = 0; axis < 3; axis++)
				if (amin[axis] > bmax[axis] + ContactEpsilon || bmin[axis] > amax[axis] + ContactEpsilon)
					return false;
			return true;
		}

		/// <summary>Axis of least penetration, the overlap along it and the sign pointing from b towards a.</summary>
		static int LeastPenetration(Bounds a, Bounds b, out float overlap, out float sign)
		{
			int best = 0;
			overlap = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = Math.Min(a.max[axis], b.max[axis]) - Math.Max(a.min[axis], b.min[axis]);
				if (o < overlap)
				{
					overlap = o;
					best = axis;
				}
			}
			sign = a.center[best] >= b.center[best] ? 1f : -1f;
			return best;
		}

		static Collision MakeCollision(Collider self, Collider other)
		{
			Bounds a = self.bounds, b = other.bounds;
			float overlap, sign;
			int axis = LeastPenetration(a, b, out overlap, out sign);
			ContactPoint cp = new ContactPoint();
			Vector3 normal = Vector3.zero;
			normal[axis] = sign;
			cp.m_Normal = normal;
			Collision c = new Collision();
			c.m_Collider = other;
			// Gives a single contact that carries only an axis-aligned normal, unlike Unity, which
			// reports the actual contact points with their positions.
			c.m_Contacts = new ContactPoint[] { cp };
			return c;
		}

		static void Send(Collider receiver, string message, object arg)
		{
			if (receiver == null || receiver.gameObject == null)
				return;
			receiver.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static void PushOut(Rigidbody body, Collider moving, Collider fixedOne)
		{
			if (body.isKinematic)
				return;
			float overlap, sign;
			int axis = LeastPenetration(moving.bounds, fixedOne.bounds, out overlap, out sign);
			if (overlap <= 0)
				return;
			if (!Frozen(body, axis))
			{
				Vector3 pos = body.transform.position;
				pos[axis] += sign * overlap;
				body.transform.position = pos;
			}
			Vector3 v = body.velocity;
			if (v[axis] * sign < 0)
			{
				v[axis] = 0;
				body.velocity = v;
			}
		}

		/// <summary>Nearest enabled collider box (triggers too) on a layer in layerMask; boxes holding the origin are skipped.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			Vector3 o = ray.origin, d = ray.direction;
			if (d == Vector3.zero)
				return false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				// Every collider, spheres included, is tested as its world box. A ray can
				// therefore hit a sphere collider's box corner where Unity, which intersects the
				// sphere itself, would miss.
				Bounds b = c.bounds;
				Vector3 min = b.min, max = b.max;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				int hitAxis = -1;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					if (Math.Abs(d[axis]) < 1e-8f)
					{
						miss = o[axis] < min[axis] || o[axis] > max[axis];
						continue;
					}
					float t1 = (min[axis] - o[axis]) / d[axis], t2 = (max[axis] - o[axis]) / d[axis];
					if (t1 > t2)
					{
						float t = t1;
						t1 = t2;
						t2 = t;
					}
					if (t1 > tmin)
					{
						tmin = t1;
						hitAxis = axis;
					}
					tmax = Math.Min(tmax, t2);
					miss = tmin > tmax;
				}
				if (miss || hitAxis < 0 || tmin < 0 || tmin > distance || (found && tmin >= hitInfo.m_Distance))
					continue;
				hitInfo.m_Collider = c;
				hitInfo.m_Distance = tmin;
				found = true;
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			if (d == Vector3.zero)
			{
				hitInfo = new RaycastHit();
				return false;
			}
			return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
		}
	}
}
