/*
 * Gives each test a fresh temporary working folder, invariant culture, cleared PlayerPrefs and
 * console output captured as Log, then boots levels through Driver and finds GUI controls by their
 * text. Dispose restores the console and working folder and deletes the temporary one.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program in a fresh working folder, plays it through the driver and keeps its log.</summary>
public abstract class Play : IDisposable
{
	static readonly string home = AppContext.BaseDirectory;
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected Play()
	{
		// Working folder, console and PlayerPrefs are process-wide, which is why the assembly
		// turns off parallel tests.
		Directory.CreateDirectory(dir);
		Directory.SetCurrentDirectory(dir);
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Console.SetOut(log);
		PlayerPrefs.DeleteAll();
		Levels.Register();
	}

	protected string Log => log.ToString();

	protected void Start(string level, float seconds = 0.1f)
	{
		Driver.Boot(level);
		Driver.Run(seconds);
	}

	protected static T Script<T>(string obj) where T : Component => GameObject.Find(obj).GetComponent<T>();

	/// <summary>
	/// Takes the last recorded control with exactly this text, and fails with Driver.Show()'s dump
	/// when none matches.
	/// </summary>
	protected static GUIRecord Control(string text) =>
		Driver.Gui.LastOrDefault(r => r.text == text) ?? throw new Exception("not shown: " + text + "\n" + Driver.Show());

	/// <summary>Clicks the middle of the control that shows the text, then lets a frame pass.</summary>
	protected static void Click(string text)
	{
		Rect r = Control(text).rect;
		Driver.Click(r.x + r.width / 2, r.y + r.height / 2);
		Driver.Frame();
	}

	/// <summary>
	/// Unlike Control, this matches any part of a control's text.
	/// </summary>
	protected static bool Shows(string part) => Driver.Gui.Any(r => r.text != null && r.text.Contains(part));

	public void Dispose()
	{
		Console.SetOut(console);
		Directory.SetCurrentDirectory(home);
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}
}
