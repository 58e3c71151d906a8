/*
 * Drives the highscore scripts through the play driver, working on save/mission_N.dat files that
 * hold three lines for each of a hundred places: name, points and date. The helpers either write
 * those files directly or play mission 1 up to the result window and type a name. The world-list
 * tests point http_proxy at a closed port or at a local server process and clear it again in a
 * finally block, so later tests are not affected.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class HiscoreTests : Play
{
	/// <summary>
	/// Builds a full hundred-place file with three lines per place, and any place not given gets
	/// "---", "0", "". For example, List((12, "Ann", 700)) puts Ann, 700 and the date at indices 33
	/// to 35, since (12 - 1) * 3 = 33.
	/// </summary>
	static string[] List(params (int place, string name, int points)[] entries) =>
		Enumerable.Range(1, 100).SelectMany(i => entries.Where(e => e.place == i).Select(e => new[] { e.name, e.points.ToString(), "01.01.20" })
			.DefaultIfEmpty(new[] { "---", "0", "" }).First()).ToArray();

	/// <summary>Mission 1 in the highscore game, cursor free for the icons.</summary>
	void Mission()
	{
		// The prefs file is written before Start so that the mission level opens with modus set to
		// hs_spiel.
		File.WriteAllText("playerprefs.txt", "modus\ths_spiel\n");
		Directory.CreateDirectory("save");
		Start("uebung", 0.5f);
	}

	/// <summary>A charge on the building, detonated, until the result window: the name typed in its highscore field.</summary>
	void Result(string name)
	{
		Mission();
		Driver.Click(512, 384);
		Driver.Key("tab");
		Click("Detonate!");
		Driver.Run(15);
		// Several text fields may be drawn, and the last one is the result window's name field.
		// Clicking 5 pixels inside its corner focuses it before typing.
		Rect field = Driver.Gui.Last(r => r.kind == "textfield").rect;
		Driver.Click(field.x + 5, field.y + 5);
		Driver.Type(name);
	}

	static void OpenList()
	{
		Driver.Click(50, 400);
		Driver.Frame();
	}

	[Fact]
	public void HighscoreIconShowsTheLocalListTenAPageAndTheWorldListFailsQuietlyWithoutServer()
	{
		Mission();
		File.WriteAllLines("save/mission_1.dat", List((12, "Ann", 700)));
		Driver.Key("tab");
		OpenList();
		// Ann is at place 12, so she appears on page 2, which holds places 11 to 20. The check for
		// "21" confirms that a page holds ten places.
		Assert.True(Shows("Page 1") && !Shows("Ann"));
		Click(">");
		Assert.True(Shows("Page 2") && Shows("Ann") && Shows("20") && !Shows("21"));
		Click("<");
		// Two steps back from page 2 go to page 1 and then wrap around to page 10, which shows
		// place 100.
		Click("<");
		Assert.True(Shows("Page 10") && Shows("100"));
		// The file is rewritten while the list stays open. "Local list" reads it again, and Bob at
		// place 95 is visible because page 10 is still the current page.
		File.WriteAllLines("save/mission_1.dat", List((95, "Bob", 50)));
		Click("Local list");
		Assert.True(Shows("Bob"));

		// Listening on port 0 gets a free port. Stopping the listener right away leaves nothing at
		// that address, so the request sent through this proxy fails.
		var closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
		closed.Stop();
		try { Click("World list"); }
		finally { Environment.SetEnvironmentVariable("http_proxy", null); }
		Assert.Contains("WWW error", Log);
		// After the failure the list shows page 1 without the local entries, and OK then closes it
		// and clears anHighscore.
		Assert.True(Shows("Page 1") && !Shows("Bob"));
		Click("OK");
		Assert.False(Shows("Page"));
		Assert.False(Script<HiscoreScript>("_MAIN").anHighscore);
	}

	[Fact]
	public void LocalListHasHundredPlacesAndRanksTiesAboveDroppingTheLast()
	{
		Start("_main_menue");
		HiscoreScript hs = Script<HiscoreScript>("_MAIN");
		// HS_Check on a file that does not exist creates the empty hundred-place list.
		hs.HS_Check("mission_3");
		Assert.Equal(List(), File.ReadAllLines("save/mission_3.dat"));

		// Place i gets 1010 - 10i points, so p50 has 510, p51 has 500 and p100 has 10. "Tie" with
		// 500 goes in after p50 and above p51, starting at index (51 - 1) * 3 = 150. p100 drops
		// off, which leaves p99 in the last place at index 297.
		File.WriteAllLines("save/mission_3.dat", Enumerable.Range(1, 100).SelectMany(i => new[] { "p" + i, (1010 - i * 10).ToString(), "d" }));
		hs.HS_Make_Eintrag("mission_3", "Tie", 500);
		string[] lines = File.ReadAllLines("save/mission_3.dat");
		Assert.Equal(300, lines.Length);
		Assert.Equal(new[] { "p50", "510", "d", "Tie", "500", DateTime.Now.ToString("dd.MM.yy"), "p51", "500" }, lines.Skip(147).Take(8));
		Assert.Equal("p99", lines[297]);

		// 5 points is below p99's 20 points in last place, so nothing is entered.
		hs.HS_Make_Eintrag("mission_3", "Low", 5);
		Assert.DoesNotContain("Low", File.ReadAllLines("save/mission_3.dat"));
	}

	[Fact]
	public void EntryWindowShowsTheScoreAndEntersTheTypedNameOrCancels()
	{
		Start("_main_menue");
		HiscoreScript hs = Script<HiscoreScript>("_MAIN");
		hs.HS_Eintrag("mission_2", "Ann", 500);
		Driver.Frame();
		Assert.True(Shows("Highscore entry") && Shows("Your score: 500"));
		Click("Ann");
		Driver.Type("Zoe");
		Click("Enter");
		Assert.Equal(new[] { "Zoe", "500" }, File.ReadAllLines("save/mission_2.dat").Take(2));
		Assert.False(Shows("Highscore entry"));

		hs.HS_Eintrag("mission_2", "Max", 900);
		Driver.Frame();
		Click("Cancel");
		Assert.False(Shows("Highscore entry"));
		Assert.Equal("Zoe", File.ReadAllLines("save/mission_2.dat")[0]);
	}

	[Fact]
	public void ResultWindowEntersTheScoreLocallyWhenLocalIsTicked()
	{
		Result("Ann");
		// Clicking World list here leaves only the local entry to be made. The log then shows no
		// call to HS_WorldEintrag.
		Click("World list");
		Click("OK");
		string[] lines = File.ReadAllLines("save/mission_1.dat");
		Assert.Equal("Ann", lines[0]);
		Assert.True(int.Parse(lines[1]) > 0);
		Assert.DoesNotContain("HS_WorldEintrag", Log);
	}

	[Fact]
	public void WorldEntryFromTheResultWindowShowsInTheWorldListFromTheServer()
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "HiscoreServer.dll");
		var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true };
		start.ArgumentList.Add(dll);
		start.ArgumentList.Add("0");
		using Process server = Process.Start(start);
		try
		{
			// The server is started with port 0 and prints a first line that ends in ":port". That
			// port becomes the proxy the game's requests go to.
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.StandardOutput.ReadLine().Split(':').Last());
			Result("Wanda");
			// Clicking Local list leaves only the world entry: Wanda must not appear in the local
			// file but must be first in the list fetched from the server.
			Click("Local list");
			Click("OK");
			Assert.DoesNotContain("Wanda", File.ReadAllLines("save/mission_1.dat"));
			OpenList();
			Click("World list");
			Assert.True(Shows("Wanda"));
			Assert.Equal("Wanda", Script<HiscoreScript>("_MAIN").hs_name[1]);
		}
		finally
		{
			Environment.SetEnvironmentVariable("http_proxy", null);
			server.Kill();
			server.WaitForExit();
		}
	}
}
