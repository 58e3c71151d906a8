// Stand-in for the game engine (not part of the game): the frame loop, the levels that the start
// registers, and the driver that the start and the tests use to play (frames, mouse, keys,
// typed text, the GUI record, inspecting objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Driver
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
		internal static string pendingLevel;
		internal static bool building, quit;
		static int loads;
		static List<GUIRecord> lastGui = new List<GUIRecord>();

		/// <summary>True once Application.Quit was called.</summary>
		public static bool HasQuit => quit;

		/// <summary>Registers a level; levels that share one build action share one layout.</summary>
		public static void Register(string name, Action build) => levels[name] = build;

		/// <summary>An object outside the level (a prefab) that Instantiate copies into it.</summary>
		public static GameObject Asset(string name) => new GameObject(name, false);

		/// <summary>Starts the program afresh: prefs read again, screen, time and input as at start, then the level.</summary>
		public static void Boot(string level)
		{
			PlayerPrefs.Reload();
			Screen.SetResolution(1024, 768, false);
			Screen.lockCursor = false;
			Time.time = 0f;
			Input.held.Clear();
			Input.down.Clear();
			Input.up.Clear();
			GUI.focusedField = null;
			pendingLevel = null;
			quit = false;
			Load(level);
		}

		/// <summary>Clears the level, builds the named one, then wakes its scripts.</summary>
		public static void Load(string name)
		{
			if (!levels.TryGetValue(name, out Action build)) { Console.WriteLine("Level '" + name + "' not found"); return; }
			foreach (GameObject go in objects.ToList()) Mark(go);
			objects.Clear();
			coroutines.Clear();
			doomed.Clear();
			Application.loadedLevelName = name;
			loads++;
			building = true;
			try { build(); }
			finally { building = false; }
			AwakeAll(objects.SelectMany(o => o.components).ToList());
		}

		internal static Type FindType(string name) =>
			AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t))
			?? throw new ArgumentException("no component type " + name);

		internal static void AwakeAll(IEnumerable<Component> components)
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
				if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
		}

		/// <summary>Runs a script's code; an exception is printed and the game goes on.</summary>
		internal static void Guard(MonoBehaviour mb, Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Console.WriteLine("Exception in " + mb.GetType().Name + ": " + e.GetType().Name + ": " + e.Message);
				string at = e.StackTrace?.Split('\n').FirstOrDefault(l => l.Contains(".cs:"))?.Trim();
				if (at != null) Console.WriteLine("  " + at);
			}
		}

		/// <summary>Calls a message by name whatever its access; an IEnumerator runs as a coroutine.</summary>
		public static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = null;
			for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
			if (m == null) return;
			Guard(mb, () =>
			{
				if (m.Invoke(mb, args) is IEnumerator routine) mb.StartCoroutine(routine);
			});
		}

		static IEnumerable<MonoBehaviour> Live() =>
			objects.ToList().Where(o => !o.destroyed).SelectMany(o => o.components.OfType<MonoBehaviour>().ToList())
				.Where(mb => !mb.destroyed && mb.enabled && !mb.gameObject.destroyed);

		/// <summary>One frame: Start, FixedUpdate, physics, Update, coroutines, OnGUI, then destroys and level switch.</summary>
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in Live().ToList())
				if (!mb.started) { mb.started = true; Send(mb, "Start"); }
			foreach (MonoBehaviour mb in Live().ToList()) if (mb.started) Send(mb, "FixedUpdate");
			Physics.Step(Time.fixedDeltaTime);
			foreach (MonoBehaviour mb in Live().ToList()) if (mb.started) Send(mb, "Update");
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.owner.destroyed || co.owner.gameObject.destroyed) { co.done = true; coroutines.Remove(co); continue; }
				if (!co.Ready) continue;
				Guard(co.owner, co.Step);
				if (co.done) coroutines.Remove(co);
			}
			GUI.record = new List<GUIRecord>();
			foreach (MonoBehaviour mb in Live().ToList())
			{
				if (!mb.started) continue;
				GUI.BeginPass();
				Send(mb, "OnGUI");
			}
			lastGui = GUI.record;
			GUI.clickAt = null;
			foreach (var d in doomed.ToList())
				if (d.at <= Time.time + 1e-4f) { doomed.Remove(d); DestroyNow(d.obj); }
			Input.down.Clear();
			Input.up.Clear();
			if (pendingLevel != null)
			{
				string next = pendingLevel;
				pendingLevel = null;
				Load(next);
			}
		}

		internal static void ScheduleDestroy(Object obj, float at) => doomed.Add((obj, at));

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go) { Mark(go); objects.Remove(go); go.transform.parent?.children.Remove(go.transform); }
			else if (obj is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}

		static void Mark(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform t in go.transform.children.ToList()) { Mark(t.gameObject); objects.Remove(t.gameObject); }
		}

		// ---------------------------------------------------------------------------------------
		// The driver: what a player does, as the start's commands and the tests say it

		/// <summary>Runs frames for the given seconds of game time (stops early on quit).</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.deltaTime);
			for (int i = 0; i < frames && !quit; i++) Frame();
		}

		/// <summary>Mouse to the GUI point (top-left origin); button down one frame, up the next. A GUI
		/// button answers only a press that began in its level.</summary>
		public static void Click(float x, float y)
		{
			Input.mouse = new Vector3(x, y);
			Press("mouse 0");
			int level = loads;
			Frame();
			if (loads == level) GUI.clickAt = new Vector3(x, y);
			Lift("mouse 0");
			Frame();
		}

		/// <summary>A key down one frame, up the next.</summary>
		public static void Key(string name)
		{
			Press(name);
			Frame();
			Lift(name);
			Frame();
		}

		/// <summary>Keeps a key down from the next frame on.</summary>
		public static void Press(string name)
		{
			Input.held.Add(name);
			Input.down.Add(name);
		}

		/// <summary>Lets a key go on the next frame.</summary>
		public static void Lift(string name)
		{
			Input.held.Remove(name);
			Input.up.Add(name);
		}

		/// <summary>The text field clicked last takes the text in the next frame.</summary>
		public static void Type(string text)
		{
			GUI.typed = text ?? "";
			Frame();
			GUI.typed = null;
		}

		/// <summary>What the last OnGUI pass drew, one control a line.</summary>
		public static IReadOnlyList<GUIRecord> Gui => lastGui;

		public static string Show() => string.Join("\n", lastGui.Select(r => r.ToString()));

		/// <summary>An object's place, components and their public values.</summary>
		public static string Inspect(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) return "no object " + name;
			Transform t = go.transform;
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(go.name + " position " + t.position + " rotation " + t.eulerAngles + " scale " + t.localScale + " children " + t.childCount);
			foreach (Component c in go.components.Where(c => !(c is Transform)))
			{
				sb.Append("  " + c.GetType().Name);
				for (Type type = c.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
						sb.Append(" " + f.Name + "=" + Value(f.GetValue(c)));
					foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
						if (p.GetIndexParameters().Length == 0 && p.Name != "mesh") sb.Append(" " + p.Name + "=" + Value(p.GetValue(c)));
				}
				sb.AppendLine();
			}
			return sb.ToString().TrimEnd();
		}

		static string Value(object v) =>
			v == null ? "null" :
			v is Array a ? "[" + string.Join(",", a.Cast<object>().Take(12).Select(Value)) + (a.Length > 12 ? ",…" : "") + "]" :
			v is Material mat ? mat.name + " (" + mat.shader?.name + string.Concat(mat.textures.Select(t => " " + t.Key + "=" + t.Value?.name)) + ")" :
			v is Object o ? (ReferenceEquals(o, null) || o.destroyed ? "null" : o.name) :
			v is Mesh m ? m.name : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) ?? "null";
	}
}
