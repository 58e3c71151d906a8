/*
 * Builds per-mission lookup tables when the component wakes: build picks how many missions exist,
 * each mission's semicolon-separated record is stored under its number, then split into parallel
 * name, integer and asset-name arrays that share that index. Every array gets mission_anzahl + 1
 * slots, so missions run from 1 upward and slot 0 stays at its default. After parsing,
 * SetLanguageInfo replaces names and texts with lines from a language resource, so it depends on
 * the arrays already being allocated and filled. mission_anzahl is an object, which is why each
 * comparison and sum on it goes through the Boo runtime operators.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class MissionData : MonoBehaviour
{
	/// <summary>
	/// Mission names indexed by mission number; filled from field 0 of each record, then
	/// overwritten by the language file wherever it has a line for that number.
	/// </summary>
	public string[] main_mission_name;

	/// <summary>
	/// Integer parsed from field 1 of each record, for example 70 for mission 3.
	/// </summary>
	public int[] main_mission_mquote;

	/// <summary>
	/// Integers parsed from fields 2 to 5 go into sp1 to sp4 in that order; mission 3 gives 4, 4, 0
	/// and 0.
	/// </summary>
	public int[] sp1;

	public int[] sp2;

	public int[] sp3;

	public int[] sp4;

	/// <summary>
	/// Fields 6 to 9 go into main_mission_datei, main_mission_skybox, main_mission_horizont and
	/// main_mission_sound as plain strings; mission 3 gives strommast, sunset, wald and forest.
	/// </summary>
	public string[] main_mission_datei;

	public string[] main_mission_skybox;

	public string[] main_mission_horizont;

	public string[] main_mission_sound;

	/// <summary>
	/// Field 10, the last one, which SetLanguageInfo may later replace with field 2 of a language
	/// line.
	/// </summary>
	public string[] main_mission_text;

	/// <summary>
	/// Boxed mission count set in Awake from build; a build outside 1 to 4 leaves it unassigned by
	/// this class.
	/// </summary>
	public object mission_anzahl;

	/// <summary>
	/// Raw records indexed by mission number; only Awake uses it, and slot 0 is never assigned.
	/// </summary>
	private string[] data;

	/// <summary>
	/// Selects the mission count in Awake: 1 and 3 give 30, 2 gives 32 and 4 gives 25.
	/// </summary>
	public int build;

	public string version;

	/// <summary>
	/// These defaults apply before Unity loads serialized values, so a build or version saved on
	/// the component replaces them.
	/// </summary>
	public MissionData()
	{
		build = 1;
		version = "1.2a";
	}

	/// <summary>
	/// The build checks run first because every array size and loop bound below comes from
	/// mission_anzahl.
	/// </summary>
	public void Awake()
	{
		if (build == 1)
		{
			mission_anzahl = 30;
		}
		if (build == 2)
		{
			mission_anzahl = 32;
		}
		if (build == 3)
		{
			mission_anzahl = 30;
		}
		if (build == 4)
		{
			mission_anzahl = 25;
		}
		// Sizes the record array one past the count, e.g. 30 gives 31 slots numbered 0 to 30, so
		// data[mission_anzahl] is the highest valid index.
		data = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(string), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(string[]));
		// Each record is guarded by its own index, so with build 4 (25 missions) records 26 to 32
		// are skipped instead of being written past the 26-slot array.
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 1)))
		{
			// Each record holds eleven fields in the order parsed below: name, one integer, four
			// sp integers, then datei, skybox, horizont, sound and text.
			data[1] = "Sprengschule;50;10;1;0;0;uebung;blue_close;wald4;suburban1;Lerne die Grundlagen im Umgang mit den Sprengstoffen.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 2)))
		{
			data[2] = "Alter Schornstein;80;1;1;0;0;schorn_stein1;3;nix;suburban2;Alter Schornstein einer Industrieanlage.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 3)))
		{
			data[3] = "2 Strommasten;70;4;4;0;0;strommast;sunset;wald;forest;Sprenge die Strommasten aus Stahl.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 4)))
		{
			data[4] = "Kleine Autobahnbrücke;50;4;2;1;0;bruecke_1;berg25;wald3;suburban3;Die Brücke muss weichen.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 5)))
		{
			data[5] = "Aussichtsturm;60;4;0;0;0;aussichts_turm;sunset;wald3;forest;Turm bestehend aus einer Holzkonstruktion.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 6)))
		{
			data[6] = "Zeppelin Hangar;80;8;4;0;0;hangar;sunset2;wald3;suburban1;Hier soll eine neue Halle entstehen.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 7)))
		{
			data[7] = "Lagerhalle;45;12;0;0;0;lager_halle;blue_close;nix;suburban2;Diese verrostete Halle soll gesprengt werden.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 8)))
		{
			data[8] = "Leuchtturm;40;6;0;0;0;leucht_turm;blue_close;nix;beach;Dieser Leuchtturm hat seinen Dienst erfüllt.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 9)))
		{
			data[9] = "Rostige Brücke;70;6;4;4;0;bruecke_2;berg27;wald2;suburban3;Diese rostige Brücke hat ausgedient.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 10)))
		{
			data[10] = "Hochhaus;51;15;10;0;0;hoch_haus1;stadt1;baeume1;city2;Dieses Hochhaus steht schon lange leer.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 11)))
		{
			data[11] = "Kühlturm;51;10;0;0;0;kuehl_turm1;blue_close;wald4;suburban1;Diese massive Kühlturm soll gesprengt werden.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 12)))
		{
			data[12] = "Aquädukt;50;32;0;0;0;bruecke_3;berg28;baeume1;forest;Ein Bauwerk aus alter Zeit.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 13)))
		{
			data[13] = "Werfthalle;51;7;7;0;0;werft;sunset;nix;coast;Die Werft benötigt demnächst eine grössere Halle.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 14)))
		{
			data[14] = "Funkturm;80;12;0;0;0;funk_turm;blue_close;wald3;forest;Dieser Funkturm hat ausgedient.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 15)))
		{
			data[15] = "Silotürme;51;2;4;0;0;silo;1;baeume3;suburban2;Die alten Silotürme sollen gesprengt werden.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 16)))
		{
			data[16] = "Brikettfabrik;60;14;6;4;0;industrie_geb1;blue_close;baeume2;suburban3;Hier soll eine Windkarfanlage entstehen.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 17)))
		{
			data[17] = "Schwimmhalle;61;10;4;4;2;schwimm_halle;stadt1;nix;city3;Die alte Schwimmhalle soll gesprengt werden.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 18)))
		{
			data[18] = "Bahnhof;80;18;18;0;0;bahnhof;blue_close;wald3;suburban1;Dieser Bahnhof hat schon bessere Tage gesehen.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 19)))
		{
			data[19] = "Stadion;80;21;0;4;6;stadion1;blue_close;wald2;city2;Das alte Stadion hat ausgedient.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 20)))
		{
			data[20] = "Trockensilo;81;3;1;1;0;industrie_turm1;blue_close;baeume2;suburban2;Dieses Silo soll durch ein Neues ersetzt werden.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 21)))
		{
			data[21] = "Holzbrücke;81;10;0;0;0;bruecke_4;berg28;nix;suburban3;Sprenge die alte Holzbrücke.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 22)))
		{
			data[22] = "Verwaltungsgebäude;51;10;10;12;12;hoch_haus4;stadt1;nix;city1;Sprenge dieses alte Verwaltungsgebäude aus den 60er Jahren.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 23)))
		{
			data[23] = "Kamine;51;3;6;0;0;industrie_turm2;blue_close;baeume3;suburban1;Sprenge die beiden Türme.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 24)))
		{
			data[24] = "Stellwerk;61;0;7;4;6;stellwerk;blue_close;wald3;suburban1;Dieses Stellwerk ist total veraltet.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 25)))
		{
			data[25] = "Parkhaus;51;32;23;10;8;park_haus;stadt1;baeume2;city3;Dieses Parkhaus bietet nicht mehr genug Platz.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 26)))
		{
			data[26] = "Alte Autobahnbrücke;51;10;4;3;3;bruecke_5;2;baeume2;suburban2;Sprengung neben einer neugebauten Strasse.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 27)))
		{
			data[27] = "Altes Kraftwerk;60;16;3;5;7;industrie_geb2;blue_close;wald3;forest;Dieses alte Kraftwerk hat ausgedient.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 28)))
		{
			data[28] = "Plattenbau;50;60;20;4;1;hoch_haus3;stadt1;baeume2;city2;Dieser alte Plattenbau hat schon bessere Tage gesehen.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 29)))
		{
			data[29] = "Casino Hotel;60;20;4;5;6;hoch_haus5;night;nix;suburban1;Sprenge dieses Hotel bei Nacht.";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 30)))
		{
			data[30] = "Industriegebäude;70;16;6;5;8;industrie_geb3;blue_close;wald3;suburban2;Dieses Gebäude soll einem Moderneren weichen.";
		}
		// Records 31 and 32 are stored only when mission_anzahl is at least 31, which among the
		// four builds happens for build 2 alone.
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 31)))
		{
			data[31] = "Bonus: Altes Rathaus;51;18;4;5;4;hoch_haus6;blue_close;wald3;suburban2;Altes Rathaus";
		}
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", mission_anzahl, 32)))
		{
			data[32] = "Bonus: 5 Kamine;65;1;1;0;0;schorn_stein2;blue_close;wald3;forest;5 beianderliegende Kamine sollen gesprengt werden.";
		}
		// These eleven arrays use the same size as data, so one mission number addresses the same
		// mission in each of them.
		main_mission_name = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(string), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(string[]));
		main_mission_mquote = (int[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(int), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(int[]));
		sp1 = (int[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(int), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(int[]));
		sp2 = (int[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(int), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(int[]));
		sp3 = (int[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(int), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(int[]));
		sp4 = (int[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(int), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(int[]));
		main_mission_datei = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(string), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(string[]));
		main_mission_skybox = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(string), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(string[]));
		main_mission_horizont = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(string), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(string[]));
		main_mission_sound = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(string), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(string[]));
		main_mission_text = (string[])RuntimeServices.Coerce(UnityRuntimeServices.Invoke(typeof(Boo.Lang.Builtins), "array", new object[2] { typeof(string), RuntimeServices.InvokeBinaryOperator("op_Addition", mission_anzahl, 1) }, typeof(MonoBehaviour)), typeof(string[]));
		// Runs from 1 through mission_anzahl inclusive; each data slot in that range must hold a
		// full 11-field record, or Split leaves fewer fields and felder[10] fails. An unset slot is
		// null and fails at Split.
		for (int nr = 1; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", nr, mission_anzahl)); nr = nr + 1)
		{
			// Example: record 3 splits into 2 Strommasten, 70, 4, 4, 0, 0, strommast, sunset,
			// wald, forest and a description, which the lines below store at index 3.
			string[] felder = data[nr].Split(';');
			// nr is at least 1 here, so NormalizeArrayIndex, which only remaps negative indices,
			// leaves it unchanged.
			main_mission_name[RuntimeServices.NormalizeArrayIndex(main_mission_name, nr)] = felder[0];
			main_mission_mquote[RuntimeServices.NormalizeArrayIndex(main_mission_mquote, nr)] = UnityBuiltins.parseInt(felder[1]);
			sp1[RuntimeServices.NormalizeArrayIndex(sp1, nr)] = UnityBuiltins.parseInt(felder[2]);
			sp2[RuntimeServices.NormalizeArrayIndex(sp2, nr)] = UnityBuiltins.parseInt(felder[3]);
			sp3[RuntimeServices.NormalizeArrayIndex(sp3, nr)] = UnityBuiltins.parseInt(felder[4]);
			sp4[RuntimeServices.NormalizeArrayIndex(sp4, nr)] = UnityBuiltins.parseInt(felder[5]);
			main_mission_datei[RuntimeServices.NormalizeArrayIndex(main_mission_datei, nr)] = felder[6];
			main_mission_skybox[RuntimeServices.NormalizeArrayIndex(main_mission_skybox, nr)] = felder[7];
			main_mission_horizont[RuntimeServices.NormalizeArrayIndex(main_mission_horizont, nr)] = felder[8];
			main_mission_sound[RuntimeServices.NormalizeArrayIndex(main_mission_sound, nr)] = felder[9];
			main_mission_text[RuntimeServices.NormalizeArrayIndex(main_mission_text, nr)] = felder[10];
		}
		// Runs last so language lines overwrite the built-in names and texts; missions the file
		// does not list keep the values parsed above.
		SetLanguageInfo();
	}

	/// <summary>
	/// Loads a text resource named from the saved language, e.g. language englisch gives
	/// _englisch/mission_data, and applies its lines to the name and text arrays.
	/// </summary>
	public void SetLanguageInfo()
	{
		string sprache = PlayerPrefs.GetString("language");
		// PlayerPrefs.GetString returns an empty string when the key was never saved, so a first
		// run falls back to englisch.
		if (sprache == string.Empty)
		{
			sprache = "englisch";
			Debug.Log("Sprache nicht gefunden ... englisch als Standard");
		}
		string path = RuntimeServices.op_Addition("_", sprache);
		path = RuntimeServices.op_Addition(path, "/mission_data");
		// Resources.Load looks the path up under a Resources folder; the cast and the text read
		// below assume the asset exists there.
		TextAsset textAsset = (TextAsset)UnityEngine.Resources.Load(path);
		string[] zeilen = textAsset.text.Split('\n');
		for (int i = 0; i < zeilen.Length; i = i + 1)
		{
			// Skips lines of three characters or fewer, such as blank lines or the empty piece
			// after a final newline, before any field is parsed.
			if (!(zeilen[RuntimeServices.NormalizeArrayIndex(zeilen, i)].Length > 3))
			{
				continue;
			}
			// A line reads number;name;text, e.g. 3;Name;Text sets the name and text of mission 3;
			// it needs at least three fields, and any after the third are ignored.
			string[] felder = zeilen[RuntimeServices.NormalizeArrayIndex(zeilen, i)].Split(';');
			int nr = UnityBuiltins.parseInt(felder[0]);
			// Numbers above mission_anzahl are skipped, so one file can list missions for the
			// largest build and still load with build 4's 25.
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", nr, mission_anzahl)))
			{
				main_mission_name[RuntimeServices.NormalizeArrayIndex(main_mission_name, nr)] = felder[1];
				main_mission_text[RuntimeServices.NormalizeArrayIndex(main_mission_text, nr)] = felder[2];
			}
		}
	}

	public void Main()
	{
	}
}
