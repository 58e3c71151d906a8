/*
 * Exercises the mission-1 HUD on level uebung. Each test boots the level with Mission, feeds mouse
 * and key input through Driver, then checks files under save/ and video/, drawn GUI text, scene
 * objects and the captured Log. Raw Driver.Click coordinates hit fixed screen positions, with the
 * crosshair at the centre 512,384, so moving an icon or window breaks these tests. Hit and Sound
 * let the collision test call ExplosionScript.OnCollisionEnter directly and read which clip a
 * one-shot audio object got.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The mission HUD's icons and windows, screenshots, the player and collision effects on level uebung (mission 1).</summary>
public class MissionHudTests : Play
{
	/// <summary>
	/// Looked up on every access, so it still finds the controller after a test boots the level
	/// again.
	/// </summary>
	static Transform Player => GameObject.Find("First Person Controller").transform;

	void Mission(string modus = "karriere")
	{
		Directory.CreateDirectory("save");
		PlayerPrefs.SetString("modus", modus);
		Start("uebung", 0.5f);
	}

	/// <summary>Frees the cursor so that clicks go to the icons, not to the crosshair.</summary>
	static void Unlock() => Driver.Key("tab");

	[Fact]
	public void SaveIconWritesTheChargesAndLoadIconPlacesThemAgain()
	{
		Mission();
		Driver.Click(512, 384);
		Unlock();
		Driver.Click(874, 718);
		Click("<");
		Click("1. ");
		Click("Cancel");
		Driver.Click(774, 718);
		Driver.Click(500, 334);
		Driver.Type("haus");
		Click("Save");
		// Typing haus saves as save/m01_haus.txt: one semicolon-separated line per charge, with
		// decimals written with a dot.
		Assert.Contains("sprengstoff;1;1;0;1.8;-2.25;beton_front;", File.ReadAllLines("save/m01_haus.txt"));

		// Booting again keeps the working folder and prefs, so the file written above is still
		// there to load.
		Start("uebung");
		Unlock();
		Driver.Click(874, 718);
		Click("1. m01_haus.txt");
		Assert.Equal("beton_front", GameObject.Find("sprengstoff1").transform.parent.name);
		// The restored charge is taken from stock again: index 1 starts at 10 in this mission, so
		// one charge leaves 9.
		Assert.Equal(9, Script<ZuenderScript>("_MAIN").used_sprengstoff[1]);
	}

	[Fact]
	public void LoadListsOnlyThisMissionsLayoutsAndALoadedLayoutSavesBackLineForLine()
	{
		Directory.CreateDirectory("save");
		string[] lines = { "zuendkreis;1;0.0;", "zuendkreis;2;1.0;", "zuendkreis;3;2.5;", "zuendkreis;4;1.0;", "zuendkreis;5;1.0;", "sprengstoff;2;3;0;1.8;-2.25;beton_front;" };
		File.WriteAllLines("save/m01_a.txt", lines);
		File.WriteAllText("save/m02_b.txt", "");
		// m02_b.txt belongs to another mission and m01_c.hil has another extension; the list must
		// skip both.
		File.WriteAllText("save/m01_c.hil", "");
		Mission();
		Unlock();
		Driver.Click(874, 718);
		Assert.True(Shows("1. m01_a.txt"));
		Assert.False(Shows("m02_b") || Shows("m01_c"));
		Click("1. m01_a.txt");
		ZuenderScript z = Script<ZuenderScript>("_MAIN");
		Assert.Equal(2.5f, z.zuendkreis_delay[3]);
		// Index-2 stock starts at 1, and the one type-2 charge in the file uses it up.
		Assert.Equal(0, z.used_sprengstoff[2]);
		Assert.Equal(2, Script<BombenScript>("sprengstoff1").typ);

		Driver.Click(774, 718);
		Driver.Click(500, 334);
		Driver.Type("a2");
		Click("Save");
		// Saving the loaded layout under a new name reproduces all six lines exactly, including
		// the 0.0 of a zero delay.
		Assert.Equal(lines, File.ReadAllLines("save/m01_a2.txt"));
	}

	[Fact]
	public void PlayReplaysTheLastDetonationFromTheStoredPlayerCameraAndStopResets()
	{
		Mission();
		Driver.Click(512, 384);
		Unlock();
		Click("Detonate!");
		Driver.Run(6);
		Driver.Press("right");
		Driver.Run(0.2f);
		Driver.Lift("right");
		Driver.Frame();
		Driver.Click(250, 718);
		Driver.Click(168, 742);
		Driver.Click(48, 698);
		Driver.Run(0.1f);
		// Starting playback logs camera 4, switches modus to highlights, leaves no
		// save/next_action file and puts the player at x ≈ 2, checked to one decimal.
		Assert.Contains("action: video_player - cam:4", Log);
		Assert.Equal("highlights", PlayerPrefs.GetString("modus"));
		Assert.False(File.Exists("save/next_action"));
		Assert.Equal(2, Player.position.x, 1);

		Driver.Run(2);
		Assert.False(GameObject.Find("beton_front").renderer.enabled);
		Unlock();
		Driver.Click(168, 709);
		Assert.Equal(new Vector3(10, 1, -10).ToString(), Player.position.ToString());
		// The joint array is rebuilt from the joints object before the click at (48, 737), after
		// which beton_front must be drawn again and Reset_Objekte's completion logged.
		Script<ZuenderScript>("_MAIN").Make_Array(GameObject.Find("joints").transform);
		Driver.Click(48, 737);
		Driver.Run(1.1f);
		Assert.True(GameObject.Find("beton_front").renderer.enabled);
		Assert.Contains("Reset_Objekte() fertig", Log);
	}

	[Fact]
	public void VideoBarAnswersOnlyWhenAReplayWasSavedBefore()
	{
		Mission();
		Unlock();
		Driver.Click(168, 709);
		Assert.DoesNotContain("Video_Kamera", Log);
		Assert.DoesNotContain(Driver.Gui, r => r.rect.Equals(new Rect(0, 668, 200, 100)));

		// An empty save/replay file is enough to make the bar appear on the next boot.
		File.WriteAllText("save/replay", "");
		Mission();
		Unlock();
		Assert.Contains(Driver.Gui, r => r.rect.Equals(new Rect(0, 668, 200, 100)));
		Driver.Click(168, 709);
		Assert.Contains("Video_Kamera: 2", Log);
		Driver.Click(48, 737);
		Driver.Run(1.1f);
		// After the click at (48, 737) the two parts hold exactly one FixedJoint between them, the
		// one setup gives C_saeule, not a second.
		Assert.Equal(1, new[] { "C_saeule", "beton_front" }.Sum(part => GameObject.Find(part).GetComponents(typeof(FixedJoint)).Length));
	}

	[Fact]
	public void PortalWindowTeleportsReturnsToTheLastPositionAndCancels()
	{
		Mission();
		Unlock();
		Driver.Click(50, 618);
		Click("Seite");
		Assert.Equal(new Vector3(12, 1, 0).ToString(), Player.position.ToString());
		Assert.Equal(270, Player.eulerAngles.y, 1);
		Click("Last position");
		Assert.Equal(new Vector3(0, 1, -12).ToString(), Player.position.ToString());
		Click("Cancel");
		Assert.False(Shows("Last position"));
	}

	[Fact]
	public void HelpTopicsLoadTheirPagesAndBriefingShowsTheMission()
	{
		Mission();
		Unlock();
		Driver.Click(150, 50);
		// Expected texts come from the English resource files next to the test binary, with each
		// \r turned into \n before matching.
		string dir = Path.Combine(System.AppContext.BaseDirectory, "Resources/_englisch/hilfe/");
		Assert.True(Shows(File.ReadAllText(dir + "hilfe_allgemein.txt").Replace("\r", "\n")));
		string[] topics = { "Profiles", "Career", "Highscore", "Highlights", "Mission", "Preparation", "Explosives", "Detonation", "Video", "Keys" };
		string[] pages = { "profile", "karriere", "highscore", "highlights", "mission", "vorbereitung", "sprengstoff", "sprengen", "video", "tasten" };
		// topics and pages are paired by index, so a new help topic needs an entry in both arrays.
		for (int i = 0; i < topics.Length; i++)
		{
			Click(topics[i]);
			Assert.True(Shows(File.ReadAllText(dir + "hilfe_" + pages[i] + ".txt").Replace("\r", "\n")), topics[i]);
		}
		Click("Close");
		Driver.Click(50, 518);
		Assert.True(Shows(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources/_englisch/briefing/uebung.txt")).Replace("\r", "\n")));
	}

	[Fact]
	public void XSavesAScreenshotWithoutCrosshairAndGuiAndCtrlVTogglesVideoFrames()
	{
		Mission();
		// With screen0001.png already present, the next capture must take the free number 0002.
		File.WriteAllText("save/screen0001.png", "");
		Driver.Key("x");
		Assert.False(Script<GUITexture>("Fadenkreuz").enabled);
		Assert.Empty(Driver.Gui);
		Driver.Run(0.5f);
		Assert.True(File.Exists("save/screen0002.png"));
		Driver.Run(0.5f);
		Assert.True(Script<GUITexture>("Fadenkreuz").enabled);
		Assert.True(Shows("TAB"));

		// Ctrl+V starts frame recording and a second Ctrl+V stops it; video/ must exist by then,
		// as Directory.GetFiles throws on a missing folder.
		Driver.Press("left ctrl");
		Driver.Key("v");
		Driver.Run(0.2f);
		Driver.Key("v");
		Driver.Lift("left ctrl");
		int frames = Directory.GetFiles("video").Length;
		Driver.Run(0.2f);
		Assert.True(File.Exists("video/video0002.png"));
		Assert.Equal(frames, Directory.GetFiles("video").Length);
	}

	[Fact]
	public void PlayerWalksRunsJumpsFallsAndStandsBelowWater()
	{
		Mission();
		// Worked speeds: walking for 0.5 s moves z from -12 to -7 (10 units/s), and running with
		// right shift for 0.2 s moves it from -7 to -1 (30 units/s).
		Assert.Equal(1, Player.position.y, 2);
		Driver.Press("w");
		Driver.Run(0.5f);
		Driver.Lift("w");
		Driver.Frame();
		Assert.Equal(-7, Player.position.z, 1);
		Driver.Press("right shift");
		Driver.Press("up");
		Driver.Run(0.2f);
		Driver.Lift("up");
		Driver.Lift("right shift");
		Driver.Frame();
		Assert.Equal(-1, Player.position.z, 1);
		Driver.Key("space");
		Driver.Run(0.1f);
		Assert.True(Player.position.y > 1.5f);
		Driver.Run(1);
		Assert.Equal(1, Player.position.y, 2);

		Driver.Run(0.02f);
		Driver.Key("space");
		Driver.Run(0.1f);
		Assert.True(Player.position.y > 1.5f);
		Driver.Run(1);
		Driver.Press("left");
		Driver.Run(0.6f);
		Driver.Lift("left");
		Driver.Run(2);
		Assert.InRange(Player.position.y, -0.5f, 0f);
	}

	/// <summary>
	/// Reads the clip name of the numbered one-shot audio object, giving null if it has no clip; a
	/// missing object throws.
	/// </summary>
	static string Sound(int nr) => GameObject.Find("One shot audio " + nr).GetComponent<AudioSource>().clip?.name;

	/// <summary>
	/// Fakes a collision on part's ExplosionScript, with relativeVelocity straight down of length
	/// force and the collider of the object named by.
	/// </summary>
	static void Hit(string part, string by, float force) =>
		Driver.Send(Script<ExplosionScript>(part), "OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, -force, 0), collider = GameObject.Find(by).collider });

	[Fact]
	public void AFreedPartFallsIntoTheWaterAndOntoTheGroundWithDustCrackAndSound()
	{
		Mission();
		Driver.Key("5");
		Driver.Click(512, 384);
		Driver.Press("left shift");
		Driver.Key("d");
		Driver.Lift("left shift");
		Driver.Run(6);
		GameObject lintel = GameObject.Find("beton_sturz");
		Assert.Equal(0.25f, lintel.transform.position.y, 2);
		Assert.NotNull(GameObject.Find("beton_sturz/bomben_staubwolke"));
		Material m = lintel.renderer.material;
		Assert.Equal(("tex/beton_splitter", "tex/bump_map"), (m.mainTexture.name, m.GetTexture("_Detail").name));
		Assert.Contains("AudioSource.Play sound/water", Log);
		Assert.Contains("AudioSource.Play sound/beton", Log);
	}

	[Fact]
	public void CollisionForceAndMaterialChooseCrackRubbleAndSound()
	{
		Mission();
		// A force of 3 is too weak: no one-shot sound object is created.
		Hit("C_saeule", "Boden", 3);
		Assert.Null(GameObject.Find("One shot audio 1"));
		// Force 8 on concrete starts the dust cloud at once; 0.4 s later the part shows Diffuse
		// Detail tinted 0.7 grey and the concrete sound played.
		Hit("beton_front", "Boden", 8);
		Assert.True(GameObject.Find("beton_front/bomben_staubwolke").GetComponent<ParticleEmitter>().emit);
		Driver.Run(0.4f);
		Material m = GameObject.Find("beton_front").renderer.material;
		Assert.Equal(("Diffuse Detail", new Color(0.7f, 0.7f, 0.7f)), (m.shader.name, m.color));
		Assert.Equal("sound/beton", Sound(1));
		Driver.Run(0.2f);

		Hit("beton_hinten", "stahl_traeger", 20);
		Assert.NotNull(GameObject.Find("truemmer1"));
		Assert.False(GameObject.Find("beton_hinten").renderer.enabled);
		Driver.Run(0.2f);
		Hit("stahl_traeger", "holz_dach", 20);
		Assert.True(Script<ExplosionScript>("stahl_traeger").isTruemmer);
		Assert.Equal("sound/stahl", Sound(3));
		Driver.Run(0.2f);
		Hit("holz_dach", "C_saeule", 20);
		Assert.Equal("sound/holz", Sound(4));
	}
}
