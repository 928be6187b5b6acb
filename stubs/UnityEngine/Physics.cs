// Stand-in for the Unity engine: colliders tested by their world bounds, rigidbodies moved by velocity and forces
// and gravity (no collision response), the ray and overlap queries, and trigger/collision messages each fixed step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public enum QueryTriggerInteraction
	{
		UseGlobal,
		Ignore,
		Collide
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool isTrigger;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		internal Bounds LocalBox(Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				b.Encapsulate(transform.TransformPoint(corner));
			}
			return b;
		}

		internal bool Live
		{
			get { return !destroyed && m_Enabled && gameObject.activeInHierarchy; }
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}

		/// <summary>
		/// This stub returns the nearest point on the axis-aligned world bounds, whereas Unity
		/// finds the nearest point on the collider's actual shape, so rotated boxes, spheres and
		/// capsules give different points here.
		/// </summary>
		public Vector3 ClosestPoint(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}

		internal virtual bool RayHit(Ray ray, out float distance, out Vector3 normal)
		{
			Bounds b = bounds;
			normal = -ray.direction;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out distance))
			{
				distance = 0f;
				return false;
			}
			Vector3 p = ray.GetPoint(distance) - b.center;
			Vector3 e = b.extents;
			float dx = Mathf.Abs(Mathf.Abs(p.x) - e.x), dy = Mathf.Abs(Mathf.Abs(p.y) - e.y), dz = Mathf.Abs(Mathf.Abs(p.z) - e.z);
			if (dx <= dy && dx <= dz)
				normal = new Vector3(Mathf.Sign(p.x), 0, 0);
			else if (dy <= dz)
				normal = new Vector3(0, Mathf.Sign(p.y), 0);
			else
				normal = new Vector3(0, 0, Mathf.Sign(p.z));
			return true;
		}

		internal virtual bool TouchesSphere(Vector3 c, float r)
		{
			return bounds.SqrDistance(c) <= r * r;
		}

		internal bool Touches(Collider other)
		{
			SphereCollider s = other as SphereCollider;
			if (s != null)
				return TouchesSphere(s.WorldCenter, s.WorldRadius);
			s = this as SphereCollider;
			if (s != null)
				return other.TouchesSphere(s.WorldCenter, s.WorldRadius);
			return bounds.Intersects(other.bounds);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return LocalBox(center, size); }
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCenter
		{
			get { return transform.TransformPoint(center); }
		}

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			}
		}

		public override Bounds bounds
		{
			get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); }
		}

		internal override bool TouchesSphere(Vector3 c, float r)
		{
			return (c - WorldCenter).sqrMagnitude <= (r + WorldRadius) * (r + WorldRadius);
		}

		internal override bool RayHit(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 oc = ray.origin - WorldCenter;
			float r = WorldRadius;
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
			float disc = b * b - c;
			distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
			normal = (ray.GetPoint(distance) - WorldCenter).normalized;
			return c > 0f && disc >= 0f && distance >= 0f;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		public override Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.one * radius * 2f;
				size[direction] = Mathf.Max(height, radius * 2f);
				return LocalBox(center, size);
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public override Bounds bounds
		{
			get
			{
				Bounds local = sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				return LocalBox(local.center, local.size);
			}
		}
	}

	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;

		/// <summary>
		/// Grounded here means a downward ray from the wheel centre, of length radius plus
		/// suspensionDistance, meets a collider on another body; Unity derives it from its
		/// suspension simulation instead.
		/// </summary>
		public bool isGrounded
		{
			get
			{
				Vector3 c = transform.TransformPoint(center);
				return Physics.RaycastAll(c, -transform.up, radius + suspensionDistance).Any(h => h.collider.attachedRigidbody != attachedRigidbody);
			}
		}

		public override Bounds bounds
		{
			get { return LocalBox(center, Vector3.one * radius * 2f); }
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		/// <summary>
		/// freezeRotation and centerOfMass are stored but Step never reads them, and nothing here
		/// rotates a body, while Unity uses both in its rotational simulation.
		/// </summary>
		public bool freezeRotation;
		public Vector3 centerOfMass;
		Vector3 m_Velocity;
		[NonSerialized] Vector3 force;
		[NonSerialized] Vector3? moveTo;

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void AddForce(Vector3 f)
		{
			AddForce(f, ForceMode.Force);
		}

		public void AddForce(float x, float y, float z)
		{
			AddForce(new Vector3(x, y, z), ForceMode.Force);
		}

		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Force: force += f / mass; break;
				case ForceMode.Acceleration: force += f; break;
				case ForceMode.Impulse: m_Velocity += f / mass; break;
				case ForceMode.VelocityChange: m_Velocity += f; break;
			}
		}

		public void MovePosition(Vector3 p)
		{
			moveTo = p;
		}

		internal void Step(float dt)
		{
			if (moveTo.HasValue)
				transform.position = moveTo.Value;
			moveTo = null;
			if (isKinematic)
				return;
			m_Velocity += (useGravity ? force + Physics.gravity : force) * dt;
			force = Vector3.zero;
			m_Velocity *= Mathf.Clamp01(1f - drag * dt);
			transform.position += m_Velocity * dt;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }

		/// <summary>
		/// Always the collider's transform here, whereas Unity's RaycastHit.transform gives the
		/// attached rigidbody's transform when the collider has one.
		/// </summary>
		public Transform transform
		{
			get { return collider == null ? null : collider.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return collider == null ? null : collider.attachedRigidbody; }
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }

		/// <summary>
		/// Always the hit collider's own object here, whereas Unity's Collision.gameObject and
		/// transform give the rigidbody's object when the collider has an attached rigidbody.
		/// </summary>
		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}

		public Transform transform
		{
			get { return collider.transform; }
		}

		public Rigidbody rigidbody
		{
			get { return collider.attachedRigidbody; }
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static bool queriesHitTriggers = true;
		/// <summary>
		/// Fixed at this value and not settable here, unlike Unity's Physics.gravity, which is a
		/// public property that code can change.
		/// </summary>
		internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<Tuple<Collider, Collider>> triggers = new HashSet<Tuple<Collider, Collider>>();
		static HashSet<Tuple<Collider, Collider>> collisions = new HashSet<Tuple<Collider, Collider>>();

		static Physics()
		{
			Engine.onReset += () =>
			{
				triggers.Clear();
				collisions.Clear();
				queriesHitTriggers = true;
			};
		}

		static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction q)
		{
			bool hitTriggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if (col != null && col.Live && (hitTriggers || !col.isTrigger))
						yield return col;
				}
			}
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask, queryTriggerInteraction))
			{
				float d;
				Vector3 n;
				if (c.RayHit(ray, out d, out n) && d <= maxDistance)
					hits.Add(new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Colliders(layerMask, queryTriggerInteraction).Where(c => c.TouchesSphere(position, radius)).ToArray();
		}

		internal static void Step()
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Rigidbody rb in go.GetComponents<Rigidbody>())
						rb.Step(Time.fixedDeltaTime);
			Collider[] all = Colliders(AllLayers, QueryTriggerInteraction.Collide).ToArray();
			HashSet<Tuple<Collider, Collider>> nowTriggers = new HashSet<Tuple<Collider, Collider>>();
			HashSet<Tuple<Collider, Collider>> nowCollisions = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || (ra != null && ra == rb) || !a.Touches(b))
						continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					if (a.isTrigger || b.isTrigger)
						nowTriggers.Add(pair);
					else if ((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))
						nowCollisions.Add(pair);
				}
			foreach (Tuple<Collider, Collider> p in nowTriggers)
				Notify(p, triggers.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", false);
			foreach (Tuple<Collider, Collider> p in triggers.Where(t => !nowTriggers.Contains(t) && t.Item1.Live && t.Item2.Live).ToList())
				Notify(p, "OnTriggerExit", false);
			foreach (Tuple<Collider, Collider> p in nowCollisions)
				Notify(p, collisions.Contains(p) ? "OnCollisionStay" : "OnCollisionEnter", true);
			foreach (Tuple<Collider, Collider> p in collisions.Where(t => !nowCollisions.Contains(t) && t.Item1.Live && t.Item2.Live).ToList())
				Notify(p, "OnCollisionExit", true);
			triggers = nowTriggers;
			collisions = nowCollisions;
		}

		static void Notify(Tuple<Collider, Collider> pair, string message, bool collision)
		{
			Deliver(pair.Item1, pair.Item2, message, collision);
			Deliver(pair.Item2, pair.Item1, message, collision);
		}

		static void Deliver(Collider self, Collider other, string message, bool collision)
		{
			if (!self.Live || !other.Live)
				return;
			object arg = other;
			if (collision)
			{
				Rigidbody ra = self.attachedRigidbody, rb = other.attachedRigidbody;
				Vector3 v = (rb == null ? Vector3.zero : rb.velocity) - (ra == null ? Vector3.zero : ra.velocity);
				arg = new Collision { collider = other, relativeVelocity = v };
			}
			Engine.Send(self.gameObject, message, arg);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				Engine.Send(body.gameObject, message, arg);
		}
	}
}
