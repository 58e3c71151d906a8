// Stand-in for the game engine (not part of the game): objects, components, the transform
// hierarchy, scripts and their coroutines. The frame loop that drives them is in Driver.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get => objName; set => objName = value; }

		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		/// <summary>Takes effect at the end of the frame, or t seconds later.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!ReferenceEquals(obj, null)) Driver.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj) => Driver.DestroyNow(obj);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The cast means only a GameObject can be passed; the engine also accepts a component
			// and clones its object.
			GameObject copy = ((GameObject)original).Clone(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Driver.AwakeAll(copy.AllComponents());
			return copy;
		}

		public override string ToString() => name + " (" + GetType().Name + ")";
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true) { }
		public GameObject() : this("New Game Object") { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			AddComponent(typeof(Transform));
			if (inScene) Driver.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
		public Collider collider => (Collider)GetComponent(typeof(Collider));
		public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
		public Camera camera => (Camera)GetComponent(typeof(Camera));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.type) == null) AddComponent(req.type);
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			// While the driver is building, Awake is not run here, unlike the engine, which runs
			// it as the component is added.
			if (inScene && !Driver.building) Driver.AwakeAll(new[] { c });
			return c;
		}

		public Component AddComponent(string typeName) => AddComponent(Driver.FindType(typeName));
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public Component GetComponent(string typeName) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == typeName);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

		/// <summary>A name, or a path of names ("kameras/1") that runs down the hierarchy.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in Driver.objects.ToArray())
			{
				if (go.destroyed || go.name != parts[0]) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.children.FirstOrDefault(c => !c.destroyed && c.name == parts[i]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString(), true);
			// Capsule, Cylinder and Plane get the cube mesh and a BoxCollider here; the engine
			// gives each its own mesh and collider.
			go.AddComponent<MeshFilter>().mesh = type == PrimitiveType.Sphere ? Mesh.Sphere() : Mesh.Cube();
			go.AddComponent<MeshRenderer>();
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>(); else go.AddComponent<BoxCollider>();
			return go;
		}

		internal IEnumerable<Component> AllComponents() =>
			components.Concat(transform.children.SelectMany(c => c.gameObject.AllComponents())).ToList();

		/// <summary>
		/// The copy is shallow: a list or array field of a component is shared by original and
		/// copy, where the engine's Instantiate copies serialized fields.
		/// </summary>
		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name, true) { tag = tag };
			copy.components.Clear();
			foreach (Component c in components)
			{
				Component cc = c.CloneFor(copy);
				copy.components.Add(cc);
			}
			Transform t = copy.transform;
			t.children = new List<Transform>();
			t.parentT = null;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Clone(t);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
		public Renderer renderer => gameObject.renderer;
		public Camera camera => gameObject.camera;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Component GetComponent(string typeName) => gameObject.GetComponent(typeName);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal virtual Component CloneFor(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running coroutine: its owner steps it once a frame, after Update.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal float waitUntil;
		internal object waitFor;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		/// <summary>Runs on to the next yield; false once the routine has ended.</summary>
		internal void Step()
		{
			if (!routine.MoveNext()) { done = true; return; }
			object y = routine.Current;
			waitFor = y;
			if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
		}

		/// <summary>
		/// The 1e-4 slack lets a wait end when summed frame steps land just below the target, such
		/// as five steps of 0.02 against 0.1.
		/// </summary>
		internal bool Ready =>
			waitFor is WaitForSeconds ? Time.time >= waitUntil - 1e-4f :
			waitFor is WWW www ? www.Wait() :
			waitFor is Coroutine c ? c.done : true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			Driver.Guard(this, co.Step);
			if (!co.done) Driver.coroutines.Add(co);
			return co;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

		internal override Component CloneFor(GameObject owner)
		{
			MonoBehaviour c = (MonoBehaviour)base.CloneFor(owner);
			// Cleared so that the copy's Awake runs again in Instantiate and its Start is not
			// taken as done.
			c.awoken = c.started = false;
			return c;
		}
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => parentT;
			set
			{
				// World position and rotation are kept, but localScale is left as is, so a scaled
				// parent changes the child's size, unlike the engine.
				Vector3 p = position;
				Quaternion r = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public int childCount => children.Count(c => !c.destroyed);

		public IEnumerator GetEnumerator() => children.Where(c => !c.destroyed).ToList().GetEnumerator();

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? local : parentT.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = parentT == null ? p : parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (local - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			if (d.sqrMagnitude > 1e-8f) rotation = Quaternion.LookRotation(d);
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentT) if (t == p) return true;
			return false;
		}

		internal override Component CloneFor(GameObject owner)
		{
			Transform t = (Transform)base.CloneFor(owner);
			t.children = new List<Transform>();
			return t;
		}
	}
}
