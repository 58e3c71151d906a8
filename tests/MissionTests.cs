/*
 * Plays mission 1 the way the main menu would start it. Mission writes a five-profile
 * save/profil.dat and sets mode, mission and profile prefs before booting uebung. Tests place
 * charges with Aim or directly through ZuenderScript.Setze_SaveLadung, detonate with shift+D and
 * then read ZuenderScript and DialogScript state on _MAIN, drawn text and files. The later tests
 * pin down the rules behind these: material strength, circuit delays, scoring, career quota and
 * failure conditions.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The mission level (`uebung` = mission 1) played through the driver.</summary>
public class MissionTests : Play
{
	static ZuenderScript Z => Script<ZuenderScript>("_MAIN");
	static DialogScript D => Script<DialogScript>("_MAIN");
	static GameObject Go(string name) => GameObject.Find(name);
	static string[] Profile => File.ReadAllLines("save/profil.dat");

	/// <summary>As the main menu starts a mission: profiles on disk, mode, mission and profile in the prefs.</summary>
	void Mission(string modus = "karriere")
	{
		Directory.CreateDirectory("save");
		// Lines alternate name and status, so Profile[1] is Ann's status, the value the career
		// tests watch go from 0 to 1.
		File.WriteAllLines("save/profil.dat", new[] { "Ann", "0", "Bob", "0", "C", "0", "D", "0", "E", "0", "1" });
		PlayerPrefs.SetString("modus", modus);
		PlayerPrefs.SetInt("mission_nr", 1);
		PlayerPrefs.SetInt("akt_profil", 1);
		Start("uebung", 0.5f);
	}

	/// <summary>Fire1 with the cursor locked: the crosshair is the screen centre.</summary>
	static void Aim() => Driver.Click(512, 384);

	/// <summary>
	/// Holds left shift only around the one key press, then runs a frame.
	/// </summary>
	static void Shift(string key)
	{
		Driver.Press("left shift");
		Driver.Key(key);
		Driver.Lift("left shift");
		Driver.Frame();
	}

	/// <summary>A charge on the front wall, one jumped up to its lintel under the wooden roof, then shift+D.</summary>
	static void Blast()
	{
		Aim();
		Driver.Key("space");
		Driver.Run(0.3f);
		Aim();
		Shift("d");
	}

	[Fact]
	public void SetupPreparesStockPartsJointTargetAreaBarrierAndPlayer()
	{
		Mission();
		// Stock per explosive type at setup: index 1 holds 10, index 2 holds 1 and the rest 0; the
		// other tests count down from these.
		Assert.Equal(new[] { 0, 10, 1, 0, 0 }, Z.used_sprengstoff);
		foreach (string part in new[] { "beton_front", "C_saeule", "stahl_traeger", "holz_dach" })
			Assert.True(Go(part).rigidbody.isKinematic && Go(part).collider is BoxCollider);
		Assert.Equal("beton", Go("C_saeule").GetComponent<ExplosionScript>().mat);
		Assert.Equal("stahl", Go("stahl_traeger").GetComponent<ExplosionScript>().mat);
		Assert.Equal("holz", Go("holz_dach").GetComponent<ExplosionScript>().mat);
		FixedJoint joint = Go("C_saeule").GetComponent<FixedJoint>();
		Assert.Same(Go("beton_front").rigidbody, joint.connectedBody);
		// C_saeule hangs on beton_front by a FixedJoint that breaks at a force of 20.
		Assert.Equal(20, joint.breakForce);
		Assert.False(Go("joint").renderer.enabled);
		Assert.Null(Go("joint").collider);
		Assert.Null(Go("zielflaeche").collider);
		Assert.Equal(0.3f, Go("zielflaeche").renderer.material.color.a, 3);
		Assert.Equal(50, ((BoxCollider)Go("sperre1").collider).size.y);
		Transform player = Go("First Person Controller").transform;
		Assert.Equal(-12, player.position.z, 3);
		Assert.Equal(1, player.position.y, 3);
		Assert.True(Vector3.Dot(player.forward, Vector3.forward) > 0.99f);
		Assert.True(Screen.lockCursor);
	}

	[Fact]
	public void FirePlacesTheSelectedChargeOnAPartAndRemovesOneItHits()
	{
		Mission();
		Aim();
		Assert.Same(Go("beton_front").transform, Go("sprengstoff1").transform.parent);
		// Placing the first charge takes index-1 stock from 10 to 9; after the Setze_SaveLadung
		// charge and removing sprengstoff1 by firing at it, the count is 9 again.
		Assert.Equal(9, Z.used_sprengstoff[1]);
		Z.Setze_SaveLadung(1, 0f, 1.5f, 2.25f, 1, "beton_hinten");
		Aim();
		Assert.Null(Go("sprengstoff1"));
		Assert.Equal(9, Z.used_sprengstoff[1]);
		Driver.Key("tab");
		Driver.Click(974, 150);
		Driver.Key("tab");
		Driver.Key("3");
		Aim();
		Assert.Equal(2, Go("sprengstoff3").GetComponent<BombenScript>().typ);
		Assert.Equal(0, Z.used_sprengstoff[2]);
		Z.Save_Spielstand("t");
		Assert.Contains("sprengstoff;2;3;", File.ReadAllText("save/t"));
		// The charge set by Setze_SaveLadung(1, 0, 1.5, 2.25, 1, "beton_hinten") comes back as
		// sprengstoff;1;1;0;1.5;2.25;beton_hinten;, so its coordinates and parent are written as
		// given.
		Assert.Contains("sprengstoff;1;1;0;1.5;2.25;beton_hinten;", File.ReadAllLines("save/t"));
		Driver.Press("right");
		Driver.Run(0.1f);
		Driver.Lift("right");
		Aim();
		Assert.Null(Go("sprengstoff4"));
		Driver.Key("a");
		Driver.Key("d");
		Driver.Key("5");
		Assert.Equal((1, 5), (D.sel_sprengstoff, D.sel_zuendkreis));
	}

	[Fact]
	public void FiringPanelSetsDelaysCountsDownFiveSecondsAndCancels()
	{
		Mission();
		Aim();
		Driver.Key("tab");
		Click(">");
		Driver.Click(396, 605);
		Assert.Equal(new[] { 0, 0, 0.9f, 1, 1, 1.1f }, Z.zuendkreis_delay, new Near());
		Click("Detonate!");
		Click("Cancel");
		Driver.Run(6);
		Assert.DoesNotContain("hauptzuendung", Log);
		Driver.Click(574, 718);
		Assert.False(Shows("Detonate!"));
		Driver.Key("z");
		Driver.Run(6);
		Assert.DoesNotContain("hauptzuendung", Log);
		Driver.Click(574, 718);
		Click("Detonate!");
		// The countdown lasts five seconds: nothing has fired at 4.8 s, and the main firing is
		// logged by 5.2 s.
		Driver.Run(4.8f);
		Assert.DoesNotContain("hauptzuendung", Log);
		Driver.Run(0.4f);
		Assert.Contains("hauptzuendung", Log);
		Assert.False(Shows("Detonate!"));
	}

	sealed class Near : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals(float a, float b) => System.Math.Abs(a - b) < 1e-4f;
		/// <summary>
		/// A constant hash keeps the comparer consistent: values that Equals treats as near must
		/// hash alike, and no rounding-based hash can promise that.
		/// </summary>
		public int GetHashCode(float f) => 0;
	}

	[Fact]
	public void DetonationBreaksPartsInReachScoresTheShareAndOpensTheResult()
	{
		Mission();
		Object.DestroyImmediate(Go("beton_hinten").GetComponent<ExplosionScript>());
		Blast();
		Driver.Run(4.5f);
		Assert.True(Z.gezuendet);
		Assert.False(Go("beton_front").renderer.enabled);
		Assert.NotNull(Go("truemmer1"));
		Assert.NotNull(Go("t_balken"));
		// The result window waits: it is absent 4.5 s after the blast and shown by 8.5 s, with the
		// destroyed share at 62.
		Assert.False(Shows("Demolition finished"));
		Driver.Run(4);
		Assert.Equal(62, Z.quote_zerstoert);
		Assert.True(Shows("Demolition finished"));
	}

	[Fact]
	public void AllPartsDestroyedOpensTheResultOnce()
	{
		Mission();
		Aim();
		Shift("d");
		// Marking every part as rubble makes the share 100; after OK the window does not open
		// again.
		foreach (Transform part in Go("spreng_objekt").transform) part.GetComponent<ExplosionScript>().isTruemmer = true;
		Driver.Run(8);
		Assert.Equal(100, Z.quote_zerstoert);
		Click("OK");
		Driver.Run(2);
		Assert.False(Shows("Demolition finished"));
	}

	[Fact]
	public void CareerResultRaisesTheStatusSavesTheHighlightAndGoesOn()
	{
		Mission();
		Blast();
		Driver.Run(9);
		Assert.True(Shows("Congratulations Ann"));
		Driver.Click(400, 404);
		Driver.Type("boom");
		Click("Next mission");
		Assert.Equal("1", Profile[1]);
		Assert.True(File.Exists("save/m01_boom.hil"));
		// Next mission saves the named highlight and loads schorn_stein1; one frame later
		// mission_nr is 2 and no replay is flagged.
		Assert.Equal("schorn_stein1", Application.loadedLevelName);
		Driver.Frame();
		Assert.Equal(2, Z.mission_nr);
		Assert.False(D.existReplay);
	}

	[Fact]
	public void PlayerNearAPartAfterTheBlastFailsAndOkReloadsTheLevel()
	{
		Mission();
		Aim();
		Driver.Press("up");
		Driver.Run(1.3f);
		Driver.Lift("up");
		Shift("d");
		Driver.Run(4.6f);
		Assert.True(Shows("You were hit by debris"));
		Click("OK");
		Driver.Frame();
		// OK reloads the level: the charge is gone, nothing has detonated and the player is back
		// at z -12.
		Assert.Null(Go("sprengstoff1"));
		Assert.False(Z.gezuendet);
		Assert.Equal(-12, Go("First Person Controller").transform.position.z, 3);
	}

	[Fact]
	public void IconsAndKeysLockTheCursorShowThroughColourReloadAndEnd()
	{
		Mission();
		Driver.Key("tab");
		Assert.False(Screen.lockCursor);
		Driver.Key("mouse 1");
		Assert.True(Screen.lockCursor);
		Driver.Key("mouse 1");
		Driver.Click(974, 718);
		Assert.Equal(0.5f, Go("holz_dach").renderer.material.color.a);
		Driver.Click(974, 718);
		Assert.Equal(1f, Go("holz_dach").renderer.material.color.a);
		Shift("c");
		Assert.Equal(Color.magenta, Go("C_saeule").renderer.material.color);
		Assert.Equal(Color.white, Go("beton_front").renderer.material.color);
		Shift("c");
		Assert.Equal(Color.white, Go("C_saeule").renderer.material.color);
		Shift("w");
		Driver.Key("tab");
		Aim();
		Shift("r");
		Assert.Null(Go("sprengstoff1"));
		Aim();
		Driver.Key("tab");
		Driver.Click(674, 718);
		Driver.Run(6);
		Assert.Null(Go("sprengstoff1"));
		Assert.DoesNotContain("hauptzuendung", Log);
		Driver.Key("tab");
		Driver.Click(50, 50);
		Assert.Equal("_main_menue", Application.loadedLevelName);
		// The run through every icon and key must end in _main_menue with no exception logged.
		Assert.DoesNotContain("Exception", Log);
	}

	// ---- the rules these rest on

	[Fact]
	public void StrengthPrefixesResistWeakBombsAndMaterialsBreakTheirOwnWay()
	{
		// In hs_spiel mode the three charges act at once: the column cracks grey, the wall tints
		// 0.7 but stays, steel loses its collider and wood vanishes into t_balken. The wall only
		// falls by 0.8 s and the column by 2.5 s.
		Mission("hs_spiel");
		Z.Setze_SaveLadung(1, -1.5f, 3f, 0f, 1, "");
		Z.Setze_SaveLadung(3, -1f, 1.5f, 0f, 2, "");
		Z.Setze_SaveLadung(1, 0f, 1.5f, -2.25f, 1, "");
		Shift("d");
		Renderer column = Go("C_saeule").renderer, wall = Go("beton_front").renderer;
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), column.material.color);
		Assert.Equal("Diffuse Detail", column.material.shader.name);
		Assert.Equal(new Color(0.7f, 0.7f, 0.7f, 1f), wall.material.color);
		Assert.True(wall.enabled);
		Assert.Null(Go("stahl_traeger").collider);
		Assert.False(Go("holz_dach").renderer.enabled);
		Assert.NotNull(Go("t_balken"));
		Driver.Run(0.8f);
		Assert.False(wall.enabled);
		Assert.Null(Go("beton_front").collider);
		Assert.NotNull(Go("truemmer1"));
		Assert.True(column.enabled);
		Driver.Run(1.7f);
		Assert.False(column.enabled);
		Assert.False(Go("beton_hinten").renderer.enabled);
	}

	[Fact]
	public void CircuitsFireInOrderEachAfterItsDelay()
	{
		Mission();
		Z.zuendkreis_delay[4] = 0.5f;
		Z.Setze_SaveLadung(1, 0f, 1.5f, 2.25f, 4, "");
		Z.Setze_SaveLadung(1, 0f, 1.5f, -2.25f, 1, "");
		Z.Setze_SaveLadung(1, 0f, 4.2f, -1.5f, 0, "");
		Shift("d");
		Assert.False(Go("sprengstoff2").renderer.enabled);
		Driver.Run(2.4f);
		Shift("d");
		Assert.True(Go("sprengstoff1").renderer.enabled);
		Driver.Run(0.2f);
		Assert.False(Go("sprengstoff1").renderer.enabled);
		Assert.False(Z.gezuendet);
		Driver.Run(1);
		Assert.True(Z.gezuendet);
		Assert.True(Go("sprengstoff3").renderer.enabled);
		// Splitting the log on the marker gives one more piece than there are occurrences, so this
		// counts two firings; the circuit-0 charge stays drawn.
		Assert.Equal(2, Log.Split("Zuende Bombe!").Length - 1);
	}

	[Fact]
	public void ScoreLinesLocalEntryAndCareerQuota()
	{
		Mission("hs_spiel");
		Assert.Equal(99, Z.used_sprengstoff[4]);
		Aim();
		Shift("d");
		Driver.Run(8.5f);
		Assert.Equal(22, Z.erreichte_quote);
		// The last result line is the first minus the rest, 22000 − 100 − 0 − 0 − 0 = 21900, and
		// that value is stored in save/mission_1.dat under Ann.
		Assert.True(Shows("22000\n100\n0\n0\n0\n21900"));
		Click("World list");
		Click("OK");
		Assert.Equal(new[] { "Ann", "21900" }, File.ReadAllLines("save/mission_1.dat")[..2]);
		// Update_Karriere raises status 0 to 1 at a quota of 50 but not at 49, and leaves a higher
		// status of 5 as it is.
		Z.erreichte_quote = 49;
		D.Update_Karriere();
		Assert.Equal("0", Profile[1]);
		Z.erreichte_quote = 50;
		D.Update_Karriere();
		Assert.Equal("1", Profile[1]);
		File.WriteAllLines("save/profil.dat", new[] { "Ann", "5", "Bob", "0", "C", "0", "D", "0", "E", "0", "1" });
		D.Update_Karriere();
		Assert.Equal("5", Profile[1]);
	}

	[Fact]
	public void PartsThrownOutOfTheTargetAreaOrStrikingTheBarrierFailTheMission()
	{
		Mission("hs_spiel");
		Z.zuendkreis_delay[5] = 0.7f;
		Z.Setze_SaveLadung(1, 2.25f, 3.25f, 0f, 4, "stahl_traeger");
		Shift("d");
		Driver.Run(4.5f);
		Assert.True(Shows("Debris fell outside the green target area"));
		Click("OK");
		Driver.Frame();
		Assert.False(Shows("target area"));
		Z.Setze_SaveLadung(1, -3.2f, 1f, 1.5f, 1, "beton_pfosten");
		Shift("d");
		Driver.Run(2);
		Assert.True(Shows("Debris hit a protected barrier"));
		Assert.True(Script<ExplosionScript>("beton_platte").isTruemmer);
	}
}
