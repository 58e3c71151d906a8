// The start: registers the levels, sees that the save folder exists, loads the first level and runs
// frames on typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Invariant culture makes number parsing and printing use a point as decimal separator on
		// any locale; the second line covers threads started later.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Levels.Register();
		// An existing folder is left as it is.
		Directory.CreateDirectory("save");
		// The first command-line argument names the starting level; without one it is "_setup".
		Driver.Boot(args.Length > 0 ? args[0] : "_setup");
		string line;
		// The quit flag is checked before each read, so the loop stops after the command that set
		// it; end of input also stops it.
		while (!Driver.HasQuit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			int space = line.IndexOf(' ');
			// Only the first space splits: "click 100 200" gives cmd "click" and arg "100 200".
			string cmd = space < 0 ? line : line.Substring(0, space);
			string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
			switch (cmd)
			{
				case "": break;
				case "wait": Driver.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
				case "click":
					string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					Driver.Click(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
					break;
				case "key": Driver.Key(arg); break;
				case "hold": Driver.Press(arg); break;
				case "release": Driver.Lift(arg); break;
				case "type": Driver.Type(arg); break;
				case "show": Console.WriteLine(Driver.Show()); break;
				case "inspect": Console.WriteLine(Driver.Inspect(arg)); break;
				case "quit": return;
				default: Console.WriteLine("unknown command: " + cmd + " (wait S, click X Y, key K, hold K, release K, type T, show, inspect NAME, quit)"); break;
			}
		}
	}
}
