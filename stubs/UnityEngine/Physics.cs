// Stand-in for Unity 4's physics, written for this project from its callers: boxes in x and y
// (z is ignored), character controllers, rigidbodies, a rope joint, triggers and rays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal struct Box
	{
		public float minX, maxX, minY, maxY;
	}

	// Its box is at transform.position, size x localScale.
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = Vector3.one;

		internal Box Bounds()
		{
			Vector3 p = transform.position;
			Vector3 s = transform.localScale;
			float w = Math.Abs(size.x * s.x) / 2f, h = Math.Abs(size.y * s.y) / 2f;
			return new Box { minX = p.x - w, maxX = p.x + w, minY = p.y - h, maxY = p.y + h };
		}

		// The nearest object, itself or above, holding a Rigidbody or a CharacterController.
		internal GameObject Body()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() || t.GetComponent<CharacterController>()) return t.gameObject;
			return null;
		}
	}

	public class CharacterController : Collider
	{
		public CollisionFlags collisionFlags { get; private set; }
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

		// Moves along x, then along y, stopping at the face of a solid collider of another body.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled) return CollisionFlags.None;
			// This stub stops dead at each face. Unlike Unity's CharacterController, it has no
			// step offset, slope limit, skin width or sliding along walls.
			collisionFlags = Physics.Sweep(this, transform, motion, null);
			return collisionFlags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		[NonSerialized] internal List<Collider> touching = new List<Collider>();

		/// <summary>
		/// The velocity changes at once, as if one 0.02-second physics step of continuous force had
		/// passed. Unity applies the force at the next physics step.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force / mass * 0.02f; }
	}

	// A rope: its body stays no further from the connected body than when connected.
	public class SpringJoint : Component
	{
		Rigidbody connected;
		float length;

		public Rigidbody connectedBody
		{
			get { return connected; }
			set
			{
				connected = value;
				if (value) length = (transform.position - value.transform.position).magnitude;
			}
		}

		internal void Hold(Rigidbody body)
		{
			Vector3 anchor = connected.transform.position;
			Vector3 d = transform.position - anchor;
			float m = d.magnitude;
			// This acts as a rigid maximum distance only. Unity's SpringJoint pulls the bodies
			// back with a spring and damper and lets them stretch past the rest length.
			if (m <= length) return;
			Vector3 n = d / m;
			transform.position = anchor + n * length;
			float outward = Vector3.Dot(body.velocity, n);
			if (outward > 0) body.velocity -= n * outward;
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		const float Eps = 1e-4f;
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<long> ignored = new HashSet<long>();
		static readonly HashSet<int> ignoredLayers = new HashSet<int>();
		static Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		public static void IgnoreCollision(Collider a, Collider b)
		{
			ignored.Add(Key(a, b));
		}

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignoredLayers.Add(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}

		static bool Ignored(Collider a, Collider b)
		{
			int l1 = a.gameObject.layer, l2 = b.gameObject.layer;
			return ignored.Contains(Key(a, b))
				|| ignoredLayers.Contains(Math.Min(l1, l2) * 32 + Math.Max(l1, l2));
		}

		static long Key(Collider a, Collider b)
		{
			return (long)Math.Min(a.id, b.id) << 32 | (uint)Math.Max(a.id, b.id);
		}

		internal static void Clear()
		{
			ignored.Clear();
			pairs.Clear();
		}

		static bool Overlap(Box a, Box b)
		{
			return a.minX < b.maxX - Eps && a.maxX > b.minX + Eps && a.minY < b.maxY - Eps && a.maxY > b.minY + Eps;
		}

		internal static CollisionFlags Sweep(Collider self, Transform mover, Vector3 motion, List<Collider> hits)
		{
			GameObject body = self.Body();
			List<Collider> solids = Engine.Colliders().FindAll(c => !c.isTrigger && c.Body() != body && !Ignored(self, c));
			CollisionFlags flags = CollisionFlags.None;
			Collider hit = null;

			// A box that a collider's face cuts is pushed back out to that face.
			float dx = motion.x;
			Box b = self.Bounds();
			float cx = (b.minX + b.maxX) / 2;
			foreach (Collider o in solids)
			{
				Box ob = o.Bounds();
				if (!(b.minY < ob.maxY - Eps && b.maxY > ob.minY + Eps)) continue;
				if (dx > 0 && cx <= ob.minX && b.maxX + dx > ob.minX) { dx = ob.minX - b.maxX; hit = o; }
				if (dx < 0 && cx >= ob.maxX && b.minX + dx < ob.maxX) { dx = ob.maxX - b.minX; hit = o; }
			}
			mover.position += new Vector3(dx, 0, 0);
			if (hit != null) { flags |= CollisionFlags.Sides; if (hits != null) hits.Add(hit); }

			hit = null;
			float dy = motion.y;
			b = self.Bounds();
			float cy = (b.minY + b.maxY) / 2;
			foreach (Collider o in solids)
			{
				Box ob = o.Bounds();
				if (!(b.minX < ob.maxX - Eps && b.maxX > ob.minX + Eps)) continue;
				if (dy > 0 && cy <= ob.minY && b.maxY + dy > ob.minY) { dy = ob.minY - b.maxY; hit = o; }
				if (dy < 0 && cy >= ob.maxY && b.minY + dy < ob.maxY) { dy = ob.maxY - b.minY; hit = o; }
			}
			mover.position += new Vector3(0, dy, 0);
			if (hit != null)
			{
				flags |= motion.y > 0 ? CollisionFlags.Above : CollisionFlags.Below;
				if (hits != null) hits.Add(hit);
			}
			return flags;
		}

		internal static void Step()
		{
			float dt = Time.deltaTime;
			if (dt > 0)
			{
				foreach (Component c in Engine.FindComponents(typeof(Rigidbody)))
				{
					Rigidbody rb = (Rigidbody)c;
					if (rb.isKinematic || rb.destroyed) continue;
					if (rb.useGravity) rb.velocity += gravity * dt;
					Collider own = Engine.Colliders().Find(o => !o.isTrigger && o.Body() == rb.gameObject);
					List<Collider> hits = new List<Collider>();
					if (own == null)
					{
						rb.transform.position += rb.velocity * dt;
					}
					else
					{
						// A blocked axis simply loses its velocity, with no bounce or friction.
						// Unity resolves the contact using the colliders' physic materials.
						CollisionFlags flags = Sweep(own, rb.transform, rb.velocity * dt, hits);
						if ((flags & CollisionFlags.Sides) != 0) rb.velocity.x = 0;
						if ((flags & (CollisionFlags.Above | CollisionFlags.Below)) != 0) rb.velocity.y = 0;
					}
					SpringJoint joint = rb.GetComponent<SpringJoint>();
					if (joint && joint.connectedBody) joint.Hold(rb);
					// A collider that did not stop the body in the last frame starts a collision.
					foreach (Collider hit in hits)
					{
						// Only OnCollisionEnter is sent, and its Collision carries just the
						// collider and object. Unity also sends OnCollisionStay and
						// OnCollisionExit and reports contact points and relative velocity.
						if (rb.touching.Contains(hit)) continue;
						Engine.Send(rb.gameObject, "OnCollisionEnter", new Collision { collider = hit, gameObject = hit.gameObject });
						if (own && hit) Engine.Send(hit.gameObject, "OnCollisionEnter", new Collision { collider = own, gameObject = own.gameObject });
					}
					rb.touching = hits;
				}
			}
			Triggers();
		}

		// OnTriggerEnter / OnTriggerExit for pairs of different bodies, one a trigger, one in a body.
		static void Triggers()
		{
			List<Collider> all = Engine.Colliders();
			List<GameObject> bodies = all.ConvertAll(c => c.Body());
			Dictionary<long, KeyValuePair<Collider, Collider>> now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
			{
				if (bodies[i] == null) continue;
				Box a = all[i].Bounds();
				for (int j = 0; j < all.Count; j++)
				{
					if (j == i || bodies[j] == bodies[i] || (bodies[j] != null && j < i)) continue;
					if (!all[i].isTrigger && !all[j].isTrigger) continue;
					if (!Overlap(a, all[j].Bounds())) continue;
					now[Key(all[i], all[j])] = new KeyValuePair<Collider, Collider>(all[i], all[j]);
				}
			}
			// Only enter and exit are reported. Unity also sends OnTriggerStay for each step in
			// which a pair keeps overlapping.
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in now)
				if (!pairs.ContainsKey(p.Key)) Tell(p.Value, "OnTriggerEnter");
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in pairs)
				if (!now.ContainsKey(p.Key)) Tell(p.Value, "OnTriggerExit");
			pairs = now;
		}

		static void Tell(KeyValuePair<Collider, Collider> p, string message)
		{
			if (Valid(p.Key) && Valid(p.Value)) Engine.Send(p.Key.gameObject, message, p.Value);
			if (Valid(p.Key) && Valid(p.Value)) Engine.Send(p.Value.gameObject, message, p.Key);
		}

		static bool Valid(Collider c)
		{
			return c && c.enabled && c.gameObject.activeInHierarchy;
		}

		// The nearest collider the ray enters, triggers too, not one that holds the origin.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			return Raycast(origin, direction, out hit, float.PositiveInfinity);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (Collider c in Engine.Colliders())
			{
				Box b = c.Bounds();
				if (origin.x >= b.minX && origin.x <= b.maxX && origin.y >= b.minY && origin.y <= b.maxY) continue;
				float enter = 0f, exit = float.PositiveInfinity;
				if (!Slab(origin.x, d.x, b.minX, b.maxX, ref enter, ref exit)) continue;
				if (!Slab(origin.y, d.y, b.minY, b.maxY, ref enter, ref exit)) continue;
				if (enter <= best)
				{
					best = enter;
					hit = new RaycastHit { collider = c };
				}
			}
			return hit.collider != null;
		}

		static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
		{
			if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Engine.Colliders().FindAll(c =>
			{
				if (((1 << c.gameObject.layer) & layerMask) == 0) return false;
				Box b = c.Bounds();
				float dx = Math.Max(Math.Max(b.minX - position.x, 0), position.x - b.maxX);
				float dy = Math.Max(Math.Max(b.minY - position.y, 0), position.y - b.maxY);
				return dx * dx + dy * dy <= radius * radius;
			}).ToArray();
		}
	}
}
