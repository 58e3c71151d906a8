/*
 * Plays the launcher and the main menu. The launcher tests cover the splash, the resolution,
 * quality and fullscreen choices, the language flags, and what Start and Close write to the prefs.
 * The menu tests cover the six icons: profiles kept in save/profil.dat, career and highscore
 * mission choice, highlight replay, the job info pages and the final icon. Clicks land either on a
 * fixed screen point or on the rectangle of a recorded GUI control.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The launcher (_setup) and the main menu (_main_menue), played through the driver.</summary>
public class MenuTests : Play
{
	/// <summary>Main menu icon 0..5: six 100-pixel cells centred along the bottom, hit through Input.</summary>
	static void Icon(int i) => Driver.Click((Screen.width - 600) / 2 + i * 100 + 50, Screen.height - 50);

	/// <summary>Clicks the middle of the last control drawn that matches, then lets a frame pass.</summary>
	static void ClickOn(Func<GUIRecord, bool> which)
	{
		// Last throws if no recorded control matches, which makes the test fail at this click.
		Rect r = Driver.Gui.Last(which).rect;
		Driver.Click(r.x + r.width / 2, r.y + r.height / 2);
		Driver.Frame();
	}

	static bool Starts(GUIRecord g, string part) => g.text != null && g.text.StartsWith(part);

	static void Profiles(params string[] lines)
	{
		Directory.CreateDirectory("save");
		File.WriteAllLines("save/profil.dat", lines);
	}

	[Fact]
	public void LauncherShowsTheSplashThenTheSetupWindowWithQualityAndFullScreen()
	{
		Start("_setup", 3.9f);
		// At 3.9 seconds the 500 by 400 launcher is still on its splash. The setup window with its
		// resolution buttons appears within the next 0.2 seconds.
		Assert.Equal((500, 400), (Screen.width, Screen.height));
		Assert.False(Shows("Start"));
		Driver.Run(0.2f);
		Assert.Equal(new[] { "800 x 600", "1024 x 768", "1280 x 1024", "1920 x 1080" },
			Driver.Gui.Where(g => g.kind == "button" && g.text.Contains(" x ")).Select(g => g.text));
		Click(">");
		// One step forward from the starting quality gives Fast, so the launcher starts at
		// Fastest.
		Assert.Equal(QualityLevel.Fast, QualitySettings.currentLevel);
		Control("Fast");
		Click("<");
		Click("<");
		// From Fast, the first "<" gives Fastest and the second stays there, because the choice
		// does not wrap.
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
		Click("Fullscreen: off");
		Control("Fullscreen: on");
		Control("Close");
		Control("Start");
	}

	[Fact]
	public void LanguageFlagSwitchesEveryTextAndTheChoiceIsKept()
	{
		Start("_setup", 4.1f);
		// The left-hand flag, below x 200, chooses German and stores it in the language pref.
		ClickOn(g => g.kind == "texture" && g.rect.x < 200);
		Assert.Equal("deutsch", PlayerPrefs.GetString("language"));
		foreach (string text in new[] { "Wähle Bildschirmauflösung und Grafikqualität", "Sehr schnell", "Vollbild: aus", "Schließen", "Starten" })
			Control(text);
		// A fresh start still shows German because the choice is read back from the prefs.
		Start("_setup", 4.1f);
		Control("Starten");
	}

	[Fact]
	public void StartWritesPrefsAppliesTheResolutionAndLoadsTheMenuQuitWritesAndEnds()
	{
		Start("_setup", 4.1f);
		Click("1024 x 768");
		Click("Fullscreen: off");
		Click("Start");
		Assert.Equal("_main_menue", Application.loadedLevelName);
		Assert.Equal((1024, 768, true), (Screen.width, Screen.height, Screen.fullScreen));
		// Full screen is stored in prefs_vollbild as 2 when it is on.
		Assert.Equal((1024, 768, 2), (PlayerPrefs.GetInt("prefs_width"), PlayerPrefs.GetInt("prefs_height"), PlayerPrefs.GetInt("prefs_vollbild")));
		Start("_setup", 4.1f);
		Control("Fullscreen: on");
		Click(">");
		Click("Close");
		Assert.True(Driver.HasQuit);
		// After one ">" from Fastest, Close stores quality 1 and then quits.
		Assert.Equal((1024, 1), (PlayerPrefs.GetInt("prefs_width"), PlayerPrefs.GetInt("prefs_quality")));
	}

	[Fact]
	public void ProfileNameTypedAndSelectedIsSavedAndShownOnTheMenu()
	{
		Start("_main_menue");
		Icon(0);
		ClickOn(g => g.kind == "textfield");
		Driver.Type("Anna");
		Click("Select");
		Click("OK");
		string[] file = File.ReadAllLines("save/profil.dat");
		// The typed name goes into the fifth name line, index 8, and the last line records profile
		// 5 as the active one.
		Assert.Equal(("Anna", "5"), (file[8], file[10]));
		Assert.Equal("label", Control("Anna").kind);
	}

	[Fact]
	public void MissingOrBrokenProfileFileIsRebuilt()
	{
		Start("_main_menue");
		Assert.Equal(11, File.ReadAllLines("save/profil.dat").Length);
		Profiles("Anna", "zwei");
		Start("_main_menue");
		string[] file = File.ReadAllLines("save/profil.dat");
		// A file with fewer than eleven lines is replaced with the defaults: names "Player 1" to
		// "Player 5", value lines "0", and profile 1 active.
		Assert.Equal(("Player 1", "0", "Player 5", "1"), (file[0], file[1], file[8], file[10]));
		Control("Player 1");
	}

	[Fact]
	public void CareerStartsOnlyFreeMissionsAndPassesModeMissionAndProfile()
	{
		// Profile 2 (B) is active and has value 2. This opens missions 1 to 3 and leaves mission 4
		// locked, so Start on mission 4 stays in the menu.
		Profiles("A", "0", "B", "2", "C", "0", "D", "0", "E", "0", "2");
		Start("_main_menue");
		MissionData data = Script<MissionData>("_MAIN");
		Icon(1);
		Assert.Equal(3, Driver.Gui.Count(g => g.text != null && g.text.EndsWith("(open)")));
		Control("4. " + data.main_mission_name[4] + " (locked)");
		ClickOn(g => Starts(g, "4. "));
		Click("Start");
		Assert.Equal("_main_menue", Application.loadedLevelName);
		ClickOn(g => Starts(g, "3. "));
		Assert.Equal(data.main_mission_text[3], Driver.Gui.Single(g => g.kind == "box").text);
		Click("Start");
		Assert.Equal(data.main_mission_datei[3], Application.loadedLevelName);
		Assert.Equal(("karriere", 3, 2), (PlayerPrefs.GetString("modus"), PlayerPrefs.GetInt("mission_nr"), PlayerPrefs.GetInt("akt_profil")));
	}

	[Fact]
	public void HighscoreGameListsTheBestThreeOfTheMission()
	{
		Directory.CreateDirectory("save");
		// Places 1 to 3 get 900, 800 and 700 points, and the other 97 places are empty.
		File.WriteAllLines("save/mission_1.dat", Enumerable.Range(1, 100)
			.SelectMany(i => i <= 3 ? new[] { "P" + i, (1000 - i * 100).ToString(), "01.01.24" } : new[] { "---", "0", "" }));
		Start("_main_menue");
		Icon(2);
		Control("Highscore game - choose a mission");
		Assert.Equal("Best 3:\n1.  P1    900    01.01.24\n2.  P2    800    01.01.24\n3.  P3    700    01.01.24\n",
			Driver.Gui.Single(g => g.kind == "box").text);
	}

	[Fact]
	public void HighlightClickWritesNextActionLoadsTheMissionAndReplaysTheSavedCharges()
	{
		Directory.CreateDirectory("save");
		// A saved highlight file: its name after the list entry's colon is what gets clicked, and
		// the charge line names beton_front as the object it sits on.
		File.WriteAllLines("save/m02_big.hil", new[] { "zuendkreis;1;0.0;", "sprengstoff;1;1;0;1.8;-2.25;beton_front;" });
		Start("_main_menue");
		string level = Script<MissionData>("_MAIN").main_mission_datei[2];
		Icon(3);
		Rect r = Driver.Gui.Single(g => g.text != null && g.text.EndsWith(": m02_big.hil")).rect;
		Driver.Click(r.x + 5, r.y + 5);
		Assert.Equal("highlight;m02_big.hil;", File.ReadAllText("save/next_action").Trim());
		Assert.Equal((level, "highlights"), (Application.loadedLevelName, PlayerPrefs.GetString("modus")));
		Driver.Run(0.5f);
		// Half a second after loading, the replayed charge hangs under beton_front. Two seconds
		// later that object's renderer is off.
		Assert.Equal("beton_front", GameObject.Find("sprengstoff1").transform.parent.name);
		Driver.Run(2f);
		Assert.False(GameObject.Find("beton_front").renderer.enabled);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void HighlightListOpensOnPageOneAndAnEmptyListPagesAndCancels()
	{
		Directory.CreateDirectory("save");
		File.WriteAllText("save/m02_big.hil", "");
		Start("_main_menue");
		Icon(1);
		Click(">");
		Click("Cancel");
		Icon(3);
		Assert.True(Shows(": m02_big.hil"));
		Click("Cancel");
		File.Delete("save/m02_big.hil");
		Icon(3);
		// With no highlight files at all, paging both ways and cancelling must log no exception.
		Click("<");
		Click(">");
		Click("<");
		Click("Cancel");
		Assert.True(Shows("btn_profile"));
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void JobInfoPagesTurnAndOkReturnsToTheMenu()
	{
		Start("_main_menue");
		Icon(4);
		Assert.True(Shows("THE DEMOLITION BLASTER") && !Shows("<<"));
		Click(">>");
		Click(">>");
		// Two ">>" steps reach the last page, which has no ">>", so there are three pages.
		Assert.True(Shows("SAFETY AND TRAINING") && !Shows(">>"));
		Click("<<");
		Assert.True(Shows("PLANNING"));
		Click("OK");
		Assert.True(Shows("btn_profile") && !Shows("PLANNING"));
		// Reopening starts again on the first page, which has no "<<".
		Icon(4);
		Assert.False(Shows("<<"));
		Click(">>");
		Assert.True(Shows("PLANNING"));
	}

	[Fact]
	public void MenuShowsVersionTurnsCameraHasBackgroundSoundAndEndsInTheSmallVersion()
	{
		Start("_main_menue", 1f);
		MissionData data = Script<MissionData>("_MAIN");
		Assert.Equal(3, data.build);
		Control(data.version);
		// After one second the menu camera has turned about one degree around y.
		Assert.InRange(GameObject.Find("Camera").transform.eulerAngles.y, 0.5f, 1.5f);
		Assert.NotNull(Script<AudioSource>("bg audio"));
		Icon(5);
		// The sixth icon loads the _splashende level rather than quitting.
		Assert.Equal("_splashende", Application.loadedLevelName);
		Assert.False(Driver.HasQuit);
	}
}
