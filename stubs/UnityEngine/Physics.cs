// Stand-in for the game engine (not part of the game): bodies, colliders and joints keep their
// values; there is no simulation. Queries work on the colliders' world bounds.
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

		internal static IEnumerable<Collider> All() =>
			Driver.objects.Where(o => !o.destroyed).SelectMany(o => o.components.OfType<Collider>()).Where(c => !c.destroyed && c.enabled).ToList();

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
					float o = a == 0 ? ray.origin.x : a == 1 ? ray.origin.y : ray.origin.z;
					float d = a == 0 ? ray.direction.x : a == 1 ? ray.direction.y : ray.direction.z;
					float lo = a == 0 ? b.min.x : a == 1 ? b.min.y : b.min.z;
					float hi = a == 0 ? b.max.x : a == 1 ? b.max.y : b.max.z;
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
