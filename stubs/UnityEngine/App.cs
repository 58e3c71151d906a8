// Stand-in for the game engine (not part of the game): application, screen, time, log, input,
// player preferences and web requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }

	public struct Resolution
	{
		public int width, height;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		public static int levelCount => Driver.levels.Values.Distinct().Count();

		public static RuntimePlatform platform =>
			RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
			RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Data");

		/// <summary>The level switches at the end of the frame.</summary>
		public static void LoadLevel(string name) => Driver.pendingLevel = name;

		public static void Quit()
		{
			// Only prints and sets the driver's flag; the process is not ended here.
			Console.WriteLine("Application.Quit");
			Driver.quit = true;
		}

		/// <summary>
		/// Only prints the address; no browser is opened, unlike the engine.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);

		/// <summary>There is no renderer: writes a blank image of the screen's size.</summary>
		public static void CaptureScreenshot(string path)
		{
			string dir = Path.GetDirectoryName(path);
			if (dir != "") Directory.CreateDirectory(dir);
			File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen, lockCursor;

		/// <summary>The display stand-in's modes.</summary>
		public static Resolution[] resolutions => new[] { (640, 480), (800, 600), (1024, 768), (1280, 1024), (1920, 1080) }
			.Select(r => new Resolution { width = r.Item1, height = r.Item2 }).ToArray();

		/// <summary>
		/// Always the last listed mode, 1920x1080, whatever SetResolution was given; the engine
		/// reports the desktop's mode.
		/// </summary>
		public static Resolution currentResolution => resolutions.Last();

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float fixedDeltaTime => 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	/// <summary>Kept in a file in the working directory between runs.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, string>();
					if (File.Exists(FileName))
						foreach (string line in File.ReadAllLines(FileName))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return prefs;
			}
		}

		static void Set(string key, string value)
		{
			Prefs[key] = value;
			// Each set rewrites the whole file at once, where the engine writes on Save or quit.
			File.WriteAllLines(FileName, Prefs.Select(kv => kv.Key + "\t" + kv.Value));
		}

		public static string GetString(string key) => Prefs.TryGetValue(key, out string v) ? v : "";
		public static int GetInt(string key) => int.TryParse(GetString(key), out int v) ? v : 0;
		public static void SetString(string key, string value) => Set(key, value);
		public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

		public static void DeleteAll()
		{
			prefs = new Dictionary<string, string>();
			File.Delete(FileName);
		}

		/// <summary>Forgets the loaded values, so that the file is read again.</summary>
		internal static void Reload() => prefs = null;
	}

	/// <summary>Keys and the mouse as the driver sets them for the current frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		internal static Vector3 mouse;

		/// <summary>A locked cursor sits in the centre of the screen, as the engine keeps it.</summary>
		public static Vector3 mousePosition =>
			Screen.lockCursor ? new Vector3(Screen.width / 2, Screen.height / 2, 0f) : new Vector3(mouse.x, Screen.height - mouse.y, 0f);

		public static bool GetKey(string name) => held.Contains(name);
		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKeyUp(string name) => up.Contains(name);

		/// <summary>
		/// Only Fire1 and Jump are mapped; any other button name is read as a key name, unlike the
		/// engine's input manager.
		/// </summary>
		static string Button(string name) => name == "Fire1" ? "mouse 0" : name == "Jump" ? "space" : name;

		public static bool GetButton(string name) => GetKey(Button(name));
		public static bool GetButtonDown(string name) => GetKeyDown(Button(name));
		public static bool GetMouseButtonUp(int button) => GetKeyUp("mouse " + button);

		public static float GetAxis(string name)
		{
			// Gives -1, 0 or 1 at once with no smoothing; any name but Horizontal reads the
			// vertical keys, so holding w and s gives 0.
			bool plus = name == "Horizontal" ? GetKey("right") || GetKey("d") : GetKey("up") || GetKey("w");
			bool minus = name == "Horizontal" ? GetKey("left") || GetKey("a") : GetKey("down") || GetKey("s");
			return (plus ? 1f : 0f) - (minus ? 1f : 0f);
		}
	}

	/// <summary>A real HTTP GET through the http_proxy setting as it is when the request is made.</summary>
	public sealed class WWW
	{
		readonly Task<byte[]> task;
		string err;

		public WWW(string url)
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			var handler = new HttpClientHandler();
			if (!string.IsNullOrEmpty(proxy)) handler.Proxy = new System.Net.WebProxy(proxy);
			task = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) }.GetByteArrayAsync(url);
		}

		public bool isDone => task.IsCompleted;

		/// <summary>A coroutine that yields the request waits for it without game time passing.</summary>
		internal bool Wait() { ((IAsyncResult)task).AsyncWaitHandle.WaitOne(); return true; }
		public byte[] bytes => Result() ?? new byte[0];
		public string data => System.Text.Encoding.UTF8.GetString(bytes);
		/// <summary>
		/// Reading error blocks until the request has ended, where the engine gives null while it
		/// runs.
		/// </summary>
		public string error { get { Result(); return err; } }

		byte[] Result()
		{
			try { return task.Result; }
			catch (AggregateException e)
			{
				if (err == null) Debug.Log("WWW error: " + e.InnerException.Message);
				err = e.InnerException.Message;
				return null;
			}
		}
	}
}

namespace UnityEngine
{
	/// <summary>Writes a blank (black, opaque) RGB image as PNG.</summary>
	internal static class Png
	{
		internal static byte[] Blank(int width, int height)
		{
			var raw = new MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] ihdr = new byte[13];
			BE(ihdr, 0, width);
			BE(ihdr, 4, height);
			ihdr[8] = 8;
			ihdr[9] = 2;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			BE(head, 0, data.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in head.Skip(4).Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			BE(tail, 0, (int)~crc);
			s.Write(head);
			s.Write(data);
			s.Write(tail);
		}
	}
}
