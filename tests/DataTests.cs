/*
 * Checks the data that the menu scripts read from the language resources, each test starting a
 * scene through the play driver: the German mission table on the main menu, and the English text
 * lookup with its key;value config reader.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests : Play
{
	[Fact]
	public void MissionTableHoldsThirtyMissionsWithNamesFromTheLanguageFile()
	{
		PlayerPrefs.SetString("language", "deutsch");
		Start("_main_menue");
		MissionData data = Script<MissionData>("_MAIN");
		Assert.Equal(30, data.mission_anzahl);
		Assert.Equal(50, data.main_mission_mquote[1]);
		Assert.Equal(new[] { 10, 1, 0, 0 }, new[] { data.sp1[1], data.sp2[1], data.sp3[1], data.sp4[1] });
		Assert.Equal("uebung", data.main_mission_datei[1]);
		Assert.Equal("suburban1", data.main_mission_sound[1]);
		// Row 29, counted from 0, is the thirtieth mission because the table's arrays start at
		// index 1. Field 1 after the first semicolon is that mission's name.
		string line = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources/_deutsch/mission_data.txt"))[29].Split(';')[1];
		Assert.Equal(line, data.main_mission_name[30]);
	}

	[Fact]
	public void LanguageLookupGivesTheTextOfTheKeyOrEmpty()
	{
		Start("_setup");
		LanguageScript lang = Script<LanguageScript>("_MAIN");
		Assert.Equal("_englisch", lang.lang_pfad);
		Assert.Equal("Start", lang._LANG("lang_start"));
		Assert.Equal("", lang._LANG("no_such_key"));
		File.WriteAllText("cfg.txt", "a;1\nb;2\n");
		Assert.Equal("2", lang.GetConfig("cfg.txt", "b"));
		Assert.Equal("", lang.GetConfig("missing.txt", "b"));
	}
}
