// Stand-in for the game engine (not part of the game): bodies fall and fly on their velocity and
// stop on the first collider they move into; no rotation, friction, bounce or joints. Queries and
// contacts work on the colliders' world bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public sealed class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f, staticFriction = 0.6f, bouncyness;

		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public float mass = 1f, angularDrag = 0.05f, sleepVelocity = 0.14f, sleepAngularVelocity = 0.14f;
		public bool isKinematic, useGravity = true;

		/// <summary>A force over one physics step changes the velocity; nothing integrates it.</summary>
		public void AddForce(Vector3 force)
		{
			if (!isKinematic) velocity += force * (Time.fixedDeltaTime / mass);
		}

		/// <summary>Falls off with the distance from position; upwards lowers the centre for the direction only.</summary>
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwards)
		{
			float dist = Vector3.Distance(transform.position, position);
			if (dist > radius) return;
			Vector3 d = transform.position - position + Vector3.up * upwards;
			AddForce(d.normalized * force * (1f - dist / radius));
		}

		public void WakeUp() { }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial material;

		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) if (t.rigidbody) return t.rigidbody; return null; }
		}

		/// <summary>The local box that the collider covers.</summary>
		internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);

		/// <summary>The axis-aligned box around the collider in world space.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds b = LocalBounds;
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 w = transform.TransformPoint(corner);
					min = Vector3.Min(min, w);
					max = Vector3.Max(max, w);
				}
				return Bounds.FromMinMax(min, max);
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);

		internal static Bounds MeshBounds(GameObject go, Bounds otherwise)
		{
			MeshFilter mf = go.GetComponent<MeshFilter>();
			return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : otherwise;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 c, s;
		bool sized;

		/// <summary>The box starts as large as the object's mesh, as when the engine adds it.</summary>
		void Size()
		{
			if (sized) return;
			Bounds b = MeshBounds(gameObject, new Bounds(Vector3.zero, Vector3.one));
			c = b.center;
			s = b.size;
			sized = true;
		}

		public Vector3 center { get { Size(); return c; } set { Size(); c = value; } }
		public Vector3 size { get { Size(); return s; } set { Size(); s = value; } }

		internal override Bounds LocalBounds => new Bounds(center, size);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Bounds LocalBounds => new Bounds(center, Vector3.one * (2f * radius));
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : MeshBounds(gameObject, new Bounds(Vector3.zero, Vector3.zero));
	}

	public class CharacterController : Collider
	{
		public float height = 2f, radius = 0.5f;

		internal override Bounds LocalBounds => new Bounds(Vector3.zero, new Vector3(2f * radius, height, 2f * radius));

		/// <summary>Moves by motion and stops on top of a collider below the feet.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 from = transform.position;
			Vector3 to = from + motion;
			float feet = from.y - height / 2f;
			float newFeet = to.y - height / 2f;
			CollisionFlags flags = CollisionFlags.None;
			if (motion.y <= 0f)
			{
				float best = float.MinValue;
				foreach (Collider c in Physics.All())
				{
					if (c == this || c.isTrigger || c.transform.IsChildOf(transform)) continue;
					Bounds b = c.bounds;
					if (to.x < b.min.x || to.x > b.max.x || to.z < b.min.z || to.z > b.max.z) continue;
					float top = b.max.y;
					if (top <= feet + 0.01f && top >= newFeet - 0.01f && top > best) best = top;
				}
				if (best > float.MinValue) { to.y = best + height / 2f; flags = CollisionFlags.CollidedBelow; }
			}
			transform.position = to;
			return flags;
		}
	}

	public class ControllerColliderHit { }

	public class Collision
	{
		public Vector3 relativeVelocity;
		public Collider collider;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct JointSpring
	{
		public float spring, damper;
	}

	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
	}

	public class FixedJoint : Joint { }

	public class HingeJoint : Joint
	{
		public bool useSpring;
		public JointSpring spring;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static float minPenetrationForPenalty = 0.05f;

		internal static List<Collider> All() =>
			Driver.objects.Where(o => !o.destroyed).SelectMany(o => o.components.OfType<Collider>()).Where(c => !c.destroyed && c.enabled).ToList();

		const float Skin = 1e-3f;

		/// <summary>One physics step, highest body first: gravity, then the move up to the first collider
		/// met, where the body stops; Enter messages for a new contact and a trigger entered.</summary>
		internal static void Step(float dt)
		{
			List<Collider> all = All();
			foreach (Rigidbody body in Driver.objects.Where(o => !o.destroyed).Select(o => o.rigidbody)
				.Where(r => r != null && !r.isKinematic).OrderByDescending(r => r.transform.position.y).ToList())
			{
				if (body.destroyed || body.isKinematic) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				Vector3 move = body.velocity * dt;
				Collider own = body.gameObject.components.OfType<Collider>().FirstOrDefault(c => c.enabled && !c.isTrigger && !c.destroyed);
				if (own == null) { body.transform.position += move; continue; }
				Bounds from = own.bounds;
				float at = float.MaxValue;
				Collider hit = null;
				foreach (Collider c in all.Where(c => !c.isTrigger && c.attachedRigidbody != body))
				{
					float t = Entry(from, c.bounds, move);
					if (t < at) { at = t; hit = c; }
				}
				if (at > 1f) { at = 1f; hit = null; }
				body.transform.position += move * at;
				foreach (Collider c in all.Where(c => c.isTrigger && c.attachedRigidbody != body))
					if (!Overlap(from, c.bounds, 0f) && Overlap(own.bounds, c.bounds, 0f)) Message(body.gameObject, "OnTriggerEnter", c);
				if (hit == null) continue;
				Rigidbody other = hit.attachedRigidbody;
				Vector3 relative = body.velocity - (other != null && !other.isKinematic ? other.velocity : Vector3.zero);
				body.velocity = Vector3.zero;
				if (Overlap(from, hit.bounds, Skin)) continue;
				Message(body.gameObject, "OnCollisionEnter", new Collision { collider = hit, relativeVelocity = relative });
				Message(hit.gameObject, "OnCollisionEnter", new Collision { collider = own, relativeVelocity = relative });
			}
		}

		static void Message(GameObject go, string message, object arg)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Driver.Send(mb, message, arg);
		}

		/// <summary>Whether the boxes overlap, or come within margin of each other (a negative margin asks
		/// for an overlap deeper than it).</summary>
		static bool Overlap(Bounds a, Bounds b, float margin) =>
			a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin
			&& a.min.z < b.max.z + margin && b.min.z < a.max.z + margin;

		/// <summary>The share of move after which box a presses into box b: 0 when it touches b already,
		/// MaxValue when it never does, moves away, or is already deep inside b.</summary>
		static float Entry(Bounds a, Bounds b, Vector3 move)
		{
			float enter = float.MinValue, exit = float.MaxValue;
			for (int axis = 0; axis < 3; axis++)
			{
				float m = move[axis], ahead = b.min[axis] - a.max[axis], behind = a.min[axis] - b.max[axis];
				if (m == 0f)
				{
					if (ahead >= -Skin || behind >= -Skin) return float.MaxValue;
					continue;
				}
				float t1 = m > 0 ? ahead / m : -behind / m, t2 = m > 0 ? -behind / m : ahead / m;
				enter = Math.Max(enter, t1);
				exit = Math.Min(exit, t2);
			}
			if (enter >= exit || exit <= 0f) return float.MaxValue;
			if (enter >= 0f) return enter;
			return Overlap(a, b, -Skin) ? float.MaxValue : 0f;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) =>
			All().Where(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();

		/// <summary>The nearest collider that the ray enters; a ray that starts inside one passes through it.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in All())
			{
				Bounds b = c.bounds;
				if (b.Contains(ray.origin)) continue;
				float tmin = 0f, tmax = float.MaxValue;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float o = ray.origin[a], d = ray.direction[a], lo = b.min[a], hi = b.max[a];
					if (Math.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					tmin = Math.Max(tmin, Math.Min(t1, t2));
					tmax = Math.Min(tmax, Math.Max(t1, t2));
					miss = tmin > tmax;
				}
				if (!miss && tmin < best)
				{
					best = tmin;
					hit = new RaycastHit { point = ray.origin + ray.direction * tmin, distance = tmin, collider = c };
				}
			}
			return hit.collider != null;
		}
	}
}
