// Stand-in for the game engine (not part of the game): the immediate-mode GUI draws nothing.
// Each control of a frame is recorded (kind, screen rect, text or texture, window title) and
// answers the mouse and the typed text that the driver hands in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public GUIStyleState normal = new GUIStyleState(), onNormal = new GUIStyleState();
		public RectOffset margin = new RectOffset(), padding = new RectOffset();
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle { alignment = TextAnchor.MiddleCenter },
			window = new GUIStyle(), textField = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	/// <summary>One control drawn in the frame's OnGUI pass.</summary>
	public sealed class GUIRecord
	{
		public string kind, text, window;
		public Rect rect;

		public override string ToString() =>
			kind + " " + rect + (text != null ? " \"" + text.Replace("\n", "\\n") + "\"" : "") + (window != null ? " in [" + window + "]" : "");
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin current;
		internal static readonly GUISkin defaultSkin = new GUISkin { name = "default" };
		internal static List<GUIRecord> record = new List<GUIRecord>();
		internal static Vector3 offset;
		internal static string windowTitle;
		internal static Vector3? clickAt;
		internal static Rect? focusedField;
		internal static string typed;

		public static Color color = Color.white, contentColor = Color.white;

		public static GUISkin skin { get => current ?? defaultSkin; set => current = value; }

		internal static void BeginPass()
		{
			current = null;
			color = contentColor = Color.white;
			offset = Vector3.zero;
			windowTitle = null;
		}

		static Rect Record(string kind, Rect r, string text)
		{
			Rect screen = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
			record.Add(new GUIRecord { kind = kind, rect = screen, text = text, window = windowTitle });
			return screen;
		}

		static string Name(Texture t) => t == null ? null : "<" + t.name + ">";

		static bool Clicked(Rect screen) => clickAt is Vector3 p && screen.Contains(p);

		public static void Label(Rect r, string text) => Record("label", r, text);
		/// <summary>
		/// The style argument is ignored here, so its alignment, colours and padding never reach
		/// the record, unlike Unity, which draws the label with that style.
		/// </summary>
		public static void Label(Rect r, string text, GUIStyle style) => Record("label", r, text);
		public static void Label(Rect r, Texture image) => Record("label", r, Name(image));
		public static void Box(Rect r, string text) => Record("box", r, text);
		public static void DrawTexture(Rect r, Texture image) => Record("texture", r, Name(image));

		public static bool Button(Rect r, string text) => Clicked(Record("button", r, text));
		public static bool Button(Rect r, Texture image) => Clicked(Record("button", r, Name(image)));

		public static bool Toggle(Rect r, bool value, string text) => Clicked(Record("toggle " + (value ? "[x]" : "[ ]"), r, text)) ? !value : value;

		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount)
		{
			int rows = (texts.Length + xCount - 1) / xCount;
			float w = r.width / xCount, h = r.height / Math.Max(1, rows);
			for (int i = 0; i < texts.Length; i++)
			{
				Rect cell = new Rect(r.x + i % xCount * w, r.y + i / xCount * h, w, h);
				if (Clicked(Record(i == selected ? "grid [x]" : "grid [ ]", cell, texts[i]))) selected = i;
			}
			return selected;
		}

		public static string TextField(Rect r, string text) => TextField(r, text, int.MaxValue);

		/// <summary>A field that was clicked takes the typed text, cut to maxLength.</summary>
		public static string TextField(Rect r, string text, int maxLength)
		{
			Rect screen = Record("textfield", r, text ?? "");
			if (Clicked(screen)) focusedField = screen;
			if (typed != null && focusedField is Rect f && f.Equals(screen))
			{
				text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
				typed = null;
				record[record.Count - 1].text = text;
			}
			return text;
		}

		public static Rect Window(int id, Rect r, WindowFunction func, string title) => Window(r, func, id, title);
		public static Rect Window(int id, Rect r, WindowFunction func, Texture title) => Window(r, func, id, Name(title) ?? "");

		static Rect Window(Rect r, WindowFunction func, int id, string title)
		{
			Record("window", r, title);
			Vector3 saved = offset;
			string savedTitle = windowTitle;
			offset = new Vector3(r.x, r.y);
			windowTitle = id + (title != "" ? " " + title : "");
			try { func(id); }
			finally { offset = saved; windowTitle = savedTitle; }
			return r;
		}

		/// <summary>
		/// This stub's body is empty, so the call changes nothing, whereas Unity moves that window
		/// in front of the others.
		/// </summary>
		public static void BringWindowToFront(int id) { }
	}

	public static class GUILayout
	{
		static float nextY;

		public static void BeginArea(Rect r, GUIStyle style)
		{
			GUI.Box(r, null);
			GUI.offset = new Vector3(r.x, r.y);
			nextY = 0;
		}

		public static void EndArea() => GUI.offset = Vector3.zero;

		public static void Label(string text)
		{
			// Each label gets a fixed 250 by 20 rectangle, placed 20 below the last one, unlike
			// Unity, which sizes layout controls from their content and style.
			GUI.Label(new Rect(0, nextY, 250, 20), text);
			nextY += 20;
		}
	}
}
