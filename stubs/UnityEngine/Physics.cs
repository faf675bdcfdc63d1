// Stand-in for the Unity engine's physics, not the engine: bodies move by their velocity with no
// gravity or drag, spheres are tested against boxes and spheres, contacts send the engine's
// messages, and rays are tested against boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		public bool isTrigger;
		public PhysicMaterial material;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal Vector3 WorldCenter => transform.TransformPoint(center);
		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>A point or direction in the box's own axes, from its centre.</summary>
		internal Vector3 Local(Vector3 p, bool direction = false)
		{
			return Quaternion.Inverse(transform.rotation) * (direction ? p : p - transform.TransformPoint(center));
		}
		internal Vector3 Half => Vector3.Scale(size, transform.lossyScale) / 2;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		bool kinematic;
		Vector3 force;

		/// <summary>A kinematic body stays put.</summary>
		public bool isKinematic
		{
			get => kinematic;
			set
			{
				kinematic = value;
				if (value) velocity = force = Vector3.zero;
			}
		}

		public void AddForce(Vector3 f)
		{
			if (!kinematic) force += f;
		}

		internal void Move(float step)
		{
			velocity += force * step / mass;
			force = Vector3.zero;
			transform.position += velocity * step;
		}
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		const float contactOffset = 0.01f;

		/// <summary>For each body, the colliders it touches and whether each pair is a trigger pair.</summary>
		internal static readonly Dictionary<Rigidbody, Dictionary<Collider, bool>> contacts = new Dictionary<Rigidbody, Dictionary<Collider, bool>>();

		static IEnumerable<T> Active<T>() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

		internal static void Simulate(float step)
		{
			List<Collider> colliders = Active<Collider>().Where(c => c.enabled).ToList();
			foreach (Rigidbody body in Active<Rigidbody>().Where(b => !b.isKinematic))
			{
				body.Move(step);
				Collider[] all = body.GetComponentsInChildren<Collider>(true);
				Collider[] own = all.Where(colliders.Contains).ToArray();
				Dictionary<Collider, bool> before = contacts.TryGetValue(body, out var b) ? b : new Dictionary<Collider, bool>();
				var now = new Dictionary<Collider, bool>();
				foreach (Collider other in colliders.Where(c => !all.Contains(c)))
				{
					Collider[] touching = own.Where(c => Touch(c, other)).ToArray();
					if (touching.Length == 0) continue;
					bool trigger = now[other] = other.isTrigger || touching.All(c => c.isTrigger);
					// Trigger pairs only get OnTriggerEnter here. Unity also sends OnTriggerStay
					// while they touch and OnTriggerExit when they part, and it sends collision
					// messages to the other object too, which this stub does not.
					if (trigger && !before.ContainsKey(other))
					{
						Engine.SendMessage(body.gameObject, "OnTriggerEnter", other);
						Engine.SendMessage(other.gameObject, "OnTriggerEnter", touching[0]);
					}
					else if (!trigger)
						Engine.SendMessage(body.gameObject, before.ContainsKey(other) ? "OnCollisionStay" : "OnCollisionEnter", new Collision { collider = other });
				}
				foreach (var pair in before.Where(p => !p.Value && !now.ContainsKey(p.Key)))
					Engine.SendMessage(body.gameObject, "OnCollisionExit", new Collision { collider = pair.Key });
				contacts[body] = now;
			}
		}

		static bool Touch(Collider a, Collider b)
		{
			if (!(a is SphereCollider s)) return false;
			if (b is SphereCollider t)
				return Vector3.Distance(s.WorldCenter, t.WorldCenter) <= s.WorldRadius + t.WorldRadius + contactOffset;
			if (!(b is BoxCollider box)) return false;
			Vector3 p = box.Local(s.WorldCenter), h = box.Half;
			var closest = new Vector3(Math.Clamp(p.x, -h.x, h.x), Math.Clamp(p.y, -h.y, h.y), Math.Clamp(p.z, -h.z, h.z));
			return Vector3.Distance(p, closest) <= s.WorldRadius + contactOffset;
		}

		/// <summary>The boxes of the masked layers that the ray meets within maxDistance, with the distance.</summary>
		static IEnumerable<(BoxCollider box, float distance)> Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			foreach (BoxCollider box in Active<BoxCollider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
			{
				Vector3 o = box.Local(origin), d = box.Local(direction, true), h = box.Half;
				// near starts at 0, so a ray that begins inside a box hits it at distance 0,
				// unlike Unity, whose raycasts miss colliders they start inside.
				float near = 0, far = maxDistance;
				foreach (var (oi, di, hi) in new[] { (o.x, d.x, h.x), (o.y, d.y, h.y), (o.z, d.z, h.z) })
				{
					if (Math.Abs(di) < 1e-8f)
					{
						if (Math.Abs(oi) > hi) far = -1;
						continue;
					}
					float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far) yield return (box, near);
			}
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			return Hits(start, (end - start).normalized, Vector3.Distance(start, end), layerMask).Any();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			var hit = Hits(origin, direction.normalized, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
			hitInfo = new RaycastHit { collider = hit.box };
			return hit.box != null;
		}
	}
}
