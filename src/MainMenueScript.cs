/*
 * Runs the main menu scene. Start loads the localized icons, the profile file, a logo chosen by
 * build number, a skybox and looping background audio, then sets main_modus to "main_menu". Each
 * frame, Update checks which of the six bottom icons is under the mouse and, on a Fire1 press,
 * switches main_modus or opens the mission chooser. OnGUI draws the window that matches
 * main_modus, with the mission chooser drawn whenever winMissionAn is set. Leaving the menu hands
 * choices to the next level through PlayerPrefs and, for highlights, a save/next_action file, then
 * loads the mission's level by the name held in scriptData.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class MainMenueScript : MonoBehaviour
{
	public GUISkin	customSkin;
	public GUISkin	berufSkin;

	private int		winWidth = 300;
	private int		winHeight = 200;
	
	/// <summary>
	/// Time.time after which Dreh_Camera may turn the camera again; starting at 0 lets the first
	/// Update turn it at once.
	/// </summary>
	private float	dreh_timer = 0;

	/// <summary>
	/// Chooses which window OnGUI draws and whether Update checks the icons. "karriere" and
	/// "hs_spiel" match no branch in OnGUI, so in those modes only the mission overlay is drawn and
	/// icon clicks behind it are ignored.
	/// </summary>
	private String	main_modus = String.Empty;
	/// <summary>
	/// These fields are dynamic, so members such as build, version or _LANG are resolved at run
	/// time and a wrong member name fails only when that line runs.
	/// </summary>
	private dynamic	scriptData;
	private dynamic	scriptHighscore;
	
	/// <summary>
	/// Shows the mission chooser on its own, whatever the value of main_modus.
	/// </summary>
	private bool	winMissionAn = false;
	private string	mission_wahl_modus = String.Empty;
	private string	mission_wahl_info = String.Empty;
	private Texture2D mission_wahl_bmp;
	
	/// <summary>
	/// Highest mission number that Start will launch. It is overwritten with
	/// profil_status[akt_profil] + 1 by Init_Karriere and Init_Highscore_Spiel before the chooser
	/// opens.
	/// </summary>
	private int		karriere_stufe = 9;

	// -------------------------------------------------------
	// Hauptmenü
	private Texture2D[]	bmpIcon;
	private Texture2D	bmpLogo;
	private int			frameLogo = 0;
	/// <summary>
	/// timerLogo and frameLogo drive the frame cycle in Update_Logo.
	/// </summary>
	private float		timerLogo = Time.time + 2;
	
	// -------------------------------------------------------
	// Missionen
	private Texture2D	bmpMissionWahl;
	
	/// <summary>
	/// Page and selection numbers are 1-based. The mission chooser and the highlights list share
	/// them, and each Init method resets them to 1.
	/// </summary>
	private int			seiteMission = 1;
	private int			seiteMissionMax = 1;
	/// <summary>
	/// Copied from scriptData.mission_anzahl; it is the upper bound for mission numbers listed in
	/// the chooser.
	/// </summary>
	private dynamic		max_missionen;
	private int			selMission = 1;
	
	// -------------------------------------------------------
	// Beruf
	private Texture2D	bmpBeruf;
	
	private int			seiteBeruf = 1;
	private string		beruf_text = String.Empty;
	
	// -------------------------------------------------------
	// Profile
	private string[]	profil_name = new string[6];
	/// <summary>
	/// Both arrays have six slots so profiles can be indexed 1..5 directly; slot 0 is never filled
	/// from the file.
	/// </summary>
	private int[]		profil_status = new int[6];
	
	/// <summary>
	/// Index 1..5 of the active profile, stored as the last line of save/profil.dat.
	/// </summary>
	private int			akt_profil = 1;
	
	// -------------------------------------------------------
	// Highlights
	private bool		winHighlightsAn = false;
	
	private string[]	mission_file = new string[500];
	private string[]	mission_text = new string[500];
	private int[]		mission_nr = new int[500];
	/// <summary>
	/// Number of highlights found; the three highlight arrays are filled from index 1 up to this
	/// count.
	/// </summary>
	private int			mission_count = 0;
	
	// -------------------------------------------------------
	// Sprache
	private dynamic		scriptLang;

	public void Awake()
	{
	}

	public void Start()
	{
		// Creates the save folder if it is missing (no error if it already exists), so the deletes
		// and the profile read and write below can find it.
		Directory.CreateDirectory("save");
		// -----------------------------------------
		// Spracheinträge laden
		scriptLang = GetComponent("LanguageScript");

		Screen.lockCursor = false;
	
		bmpIcon = new Texture2D[6];

		// The slot order matches the icon0..icon5 actions in Update_MainMenue. A resource that
		// fails to load leaves null, and that slot is skipped both when drawing and when checking
		// the mouse.
		bmpIcon[0] = (Texture2D)Resources.Load(scriptLang.lang_pfad + "/icons/btn_profile");
		bmpIcon[1] = (Texture2D)Resources.Load(scriptLang.lang_pfad + "/icons/btn_karriere");
		bmpIcon[2] = (Texture2D)Resources.Load(scriptLang.lang_pfad + "/icons/btn_hs_spiel");
		bmpIcon[3] = (Texture2D)Resources.Load(scriptLang.lang_pfad + "/icons/btn_beste");
		bmpIcon[4] = (Texture2D)Resources.Load(scriptLang.lang_pfad + "/icons/btn_beruf");
		bmpIcon[5] = (Texture2D)Resources.Load(scriptLang.lang_pfad + "/icons/btn_ende");
		
		// The MissionData component must be on an object named "_MAIN"; the build check, the logo
		// choice and every mission lookup go through it.
		scriptData = GameObject.Find("_MAIN").GetComponent("MissionData");
		scriptHighscore = GetComponent("HiscoreScript");
		
		// Alte Dateien löschen
		File.Delete("save/replay");
		// File.Delete does not throw for a missing file. Clearing these files means a level
		// started later sees only an action written by Starte_Highlight in this session.
		File.Delete("save/next_action");

		// Spieler- & Highscore-Profile laden
		Read_Profile();
		
		// -----------------------------------------
		// Kleine Version
		if (Application.levelCount < 10)
			if (scriptData.build != 3)
				scriptData.build = 3;
		
		// -----------------------------------------
		// Vollversion -- Demo -- Ende
		if (scriptData.build == 1)
			bmpLogo = (Texture2D)Resources.Load(scriptLang.lang_pfad + "/titel_logo");
		// With fewer than 10 levels in the build, build is forced to 3. Builds 1 and 4 share a
		// logo, and build 3 also turns the exit icon into loading "_splashende".
		if (scriptData.build == 2)
			bmpLogo = (Texture2D)Resources.Load(scriptLang.lang_pfad + "/titel_logo2");
		if (scriptData.build == 3)
			bmpLogo = (Texture2D)Resources.Load(scriptLang.lang_pfad + "/titel_demo");
		if (scriptData.build == 4)
			bmpLogo = (Texture2D)Resources.Load(scriptLang.lang_pfad + "/titel_logo");
		
		// -----------------------------------------
		// Make Main Background
		Make_Skybox("stadt1");
		// Each call creates a new audio object, so calling it again would play a second source on
		// top of the first.
		Make_BG_Sound("city1");
		
		// -----------------------------------------
		// Init Menue
		Init_Menue();
	}

	public void Update()
	{
		// -----------------------------------------
		// MainMenue Modus
		if (main_modus == "main_menu")
			Update_MainMenue();

		// -----------------------------------------
		// Dreh Camera
		Dreh_Camera();
	}

	public void OnGUI()
	{
		// Mission Wahl als Overlay von allen Menüs
		if (winMissionAn)
			GUI_Mission_Wahl();
		
		// -----------------------
		// Hauptmenue
		if (main_modus == "main_menu")
			GUI_MainMenue();
		
		// -----------------------
		// Beruf Modus
		else if (main_modus == "beruf")
			GUI_Beruf();
	
		// -----------------------
		// Profile Modus
		else if (main_modus == "profile")
			GUI_Profile();

		// -----------------------
		// Highlights Modus
		else if (main_modus == "highlights")
			GUI_Highlights();
	}

	// -----------------------------------------
	// Init Menue
	public void Init_Menue()
	{
		// Also the return path from the profile, highlights, chooser and Beruf windows; only
		// main_modus changes here.
		main_modus = "main_menu";
	}

	// -----------------------------------------
	// Update Hauptmenue
	public void Update_MainMenue()
	{
		String sel_btn = String.Empty;
		
		int cube_size = 100;
		
		// Centers six 100-pixel icons along the bottom edge: on a 1024-wide screen xPos =
		// (1024-600)/2 = 212, so the row spans 212 to 812. GUI_MainMenue repeats the same math,
		// and the two must stay in step.
		int xPos = (Screen.width-6*cube_size)/2;
		int yPos = Screen.height-cube_size;
		
		// Welches Icon ist unter der maus?
		for (int i=0; i<=5; i++)
			if (bmpIcon[i] != null)
				if (MausRect(new Rect(xPos+i*cube_size,yPos,cube_size,cube_size)))
					sel_btn = "icon"+i;
					
		
		// sel_btn holds at most one icon name, so at most one of the branches below runs per
		// click.
		if (Input.GetButtonDown("Fire1"))
			if (sel_btn != String.Empty)
			{
				// Profileverwaltung
				if (sel_btn == "icon0")
				{
					Debug.Log("Profile");
					Init_Profile();
				}
				
				// Karrieremodus
				if (sel_btn == "icon1")
				{
					Debug.Log("Karriere");
					Init_Karriere();
				}
				
				// Highscore Spielmodus
				if (sel_btn == "icon2")
				{
					Debug.Log("Highscore Spiel");
					Init_Highscore_Spiel();
				}
				
				// Beste Sprengungen
				if (sel_btn == "icon3")
				{
					Debug.Log("Beste Sprengungen");
					Init_Highlights();
				}
				
				// Berufinfos
				if (sel_btn == "icon4")
				{
					Debug.Log("Berufinfos");
					Init_Beruf();
				}
				
				// Ende
				if (sel_btn == "icon5")
				{
					Debug.Log("ENDE");
					if (scriptData.build != 3)
						Application.Quit();
					else
						Application.LoadLevel("_splashende");
				}
			}
	}
	
	// -----------------------------------------
	// GUI Hauptmenue
	public void GUI_MainMenue()
	{
		int width = (Screen.width - winWidth) / 2;
		int height = (Screen.height - winHeight) / 2;
		
		// ---------------------------
		// Version Text
		GUI.Label(new Rect(Screen.width-40,10, 40, 20), scriptData.version);
		
		// ---------------------------
		// Logo
		int bmpWidth = 1024;
		// Caps the logo width at the screen width and makes its height a quarter of that, so an
		// 800-wide screen gets an 800x200 logo.
		if (Screen.width < bmpWidth)
			bmpWidth = Screen.width;

		int xPos = (Screen.width - bmpWidth) / 2;
		int yPos = 10;
		
		GUI.Label(new Rect(xPos,yPos, bmpWidth, bmpWidth / 4), bmpLogo);

		// ---------------------------
		// Icons
		int cube_size = 100;
		
		xPos = (Screen.width-6*cube_size)/2;
		yPos = Screen.height-cube_size;
		
		for (int i=0; i<=5; i++)
			if (bmpIcon[i] != null)
				GUI.Label(new Rect(xPos+i*cube_size, yPos, cube_size, cube_size), bmpIcon[i]);
		
		// Profil Label
		GUI.contentColor = Color.black;
		// Changes the label alignment on the shared skin, so later labels drawn with this skin
		// keep it.
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		// Draws the active profile name over the first icon in a box 150 pixels tall, so the
		// centered text sits 25 pixels below the icon's middle.
		GUI.Label(new Rect(xPos,yPos, cube_size, cube_size + 50), profil_name[akt_profil]);
		GUI.contentColor = Color.white;
	}

	// -----------------------------------------
	// Init Profile bearbeiten
	public void Init_Profile()
	{
		Debug.Log("Init_Profile()");
		Read_Profile();
		
		// GUI Modus wechseln
		main_modus = "profile";
	}
	
	// -----------------------------------------
	// GUI Profile bearbeiten
	public void GUI_Profile()
	{
		// ---------------------------
		// Frame
		GUI.skin = customSkin;
		
		int width = (Screen.width - 400) / 2;
		int height = (Screen.height - 270) / 2;
		
		// Window id 13 is also used by GUI_Beruf; main_modus makes sure only one of the two is
		// drawn.
		GUI.Window(13, new Rect(width, height, 400, 270), id => eventProfile(), String.Empty);
	}
	
	public void eventProfile()
	{
		GUI.Label(new Rect(10,10,380,20), scriptLang._LANG("lang_select_profil") + profil_name[akt_profil]);
		GUI.Label(new Rect(10,40,380,20), scriptLang._LANG("lang_info_profil"));
		
		for (int i = 1; i<=5; i++)
		{
			// The text field uses the default skin, and customSkin is put back for the Select
			// button.
			GUI.skin = null;
			// Limits names to 20 characters. Edits go straight into profil_name and reach the file
			// only when OK is pressed.
			profil_name[i] = GUI.TextField(new Rect(10, 70 + (i-1)*30, 200, 20), profil_name[i],20);
			GUI.skin = customSkin;
			
			if (GUI.Button(new Rect(220, 70 + (i-1)*30, 160, 20), scriptLang._LANG("lang_select")))
				akt_profil = i;
		}
		
		if (GUI.Button(new Rect(150,230,100,20), scriptLang._LANG("lang_ok")))
			{
			// Writes the layout Read_Profile expects: name and status lines for profiles 1..5,
			// then akt_profil, 11 lines in total. Write errors are caught and dropped, so the
			// in-memory values stay as they are.
			Write_Profile();
			Init_Menue();
			}
	}
	
	// -----------------------------------------
	// Profil schreiben
	public void Write_Profile()
	{
		try
		{
			StreamWriter sr = new StreamWriter("save/profil.dat");
			for (int i = 1; i<=5; i++)
			{
			sr.WriteLine(profil_name[i]);
			sr.WriteLine(profil_status[i].ToString());
			}
			sr.WriteLine(akt_profil.ToString());
			sr.Close();
		}
		catch (Exception)
		{
		}
	}
	
	// -----------------------------------------
	// Profil lesen
	public void Read_Profile()
	{
		try
		{
			using StreamReader sr = new StreamReader("save/profil.dat");
			for (int i = 1; i<=5; i++)
			{
			profil_name[i] = sr.ReadLine();
			// Any missing or non-numeric line throws, closes the file and sends the read into
			// Profil_Reset, which overwrites every profile with defaults.
			profil_status[i] = int.Parse(sr.ReadLine());
			}
			akt_profil = int.Parse(sr.ReadLine());
			sr.Close();
		}
		catch (Exception)
		{
			Debug.Log("Lege Profil neu an");
			// Rewrites the file with default names and zero status, so the profile screen always
			// has five entries after a failed read.
			Profil_Reset();
		}
	}
	
	// Profil löschen und neu anlegen
	public void Profil_Reset()
	{
	try
		{
			StreamWriter sr = new StreamWriter("save/profil.dat");
			for (int i = 1; i<=5; i++)
			{
			// Default names are the localized "lang_profil_player" text, a space and the slot
			// number, for example "... 3".
			profil_name[i] = scriptLang._LANG("lang_profil_player") + " " + i;
			sr.WriteLine(profil_name[i]);
			sr.WriteLine("0");
			profil_status[i] = 0;
			}
			// With every status at 0, karriere_stufe becomes 1, so only mission 1 can be started.
			akt_profil = 1;
			sr.WriteLine("1");
			sr.Close();
		}
		catch (Exception)
		{
		}
	}

	// -----------------------------------------
	// Init Highlights
	public void Init_Highlights()
	{
		// Rebuilds mission_count and the highlight arrays before the page count below is worked
		// out from them.
		Hole_Highlights();
	
		// Page count rounds up: 23 highlights give 23/10 = 2 plus one for the remainder 3, so 3
		// pages; zero highlights still give one empty page, so paging stays on page 1.
		seiteMissionMax = mission_count / 10;
		if (mission_count % 10 > 0 || mission_count == 0)
			seiteMissionMax = seiteMissionMax + 1;
	
		seiteMission = 1;
		selMission = 1;
		
		winHighlightsAn = true;
		main_modus = "highlights";
	}
	
	// -----------------------------------------
	// GUI Highlights
	public void GUI_Highlights()
	{
		// ---------------------------
		// Frame
		GUI.skin = customSkin;
		
		int width = (Screen.width - 600) / 2;
		int height = (Screen.height - 540) / 2;
		
		// Uses window id 11, the same id as the mission chooser.
		GUI.Window(11, new Rect(width, height, 600, 540), id => eventHighlights(), String.Empty);
	}
	
	public void eventHighlights()
	{
		GUI.Label(new Rect(10,10,580,20), scriptLang._LANG("lang_saved_explosions"));
		
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;
		
		for (int i=1;i<=10;i++)
		{
			// Turns the page and row into an entry index: page 2, row 3 gives (2-1)*10+3 = 13.
			int j = (seiteMission -1) * 10 + i;
			if (j <= mission_count)
			{
				// The button text is the mission text for the mission number taken from the file
				// name, followed by the file name.
				if (GUI.Button(new Rect(10,40+(i-1)*40,580,30), scriptData.main_mission_text[mission_nr[j]] + ": " + mission_file[j]))
					Starte_Highlight(j);
			}
		}
		
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		
		// Paging wraps around: "<" on page 1 goes to the last page, and ">" on the last page goes
		// back to page 1.
		if (GUI.Button(new Rect(10,440,50,30), "<"))
			if (seiteMission > 1)
				seiteMission = seiteMission - 1;
			else
				seiteMission = seiteMissionMax;
				
		if (GUI.Button(new Rect(590-50,440,50,30),">"))
			if (seiteMission < seiteMissionMax)
				seiteMission = seiteMission + 1;
			else
				seiteMission = 1;
		
		
		if (GUI.Button(new Rect(240,490,120,40), scriptLang._LANG("lang_cancel")))
		{
			winHighlightsAn = false;
			Init_Menue();
		}
	}
	
	// -----------------------------------------
	// Highlight starten
	public void Starte_Highlight(object nr)
	{
		String message = "highlight;" + mission_file[(int)(nr)] + ";";
		Debug.Log("Starte Highlight: " + message);
		
		// Deleting first means that if the write fails, no older action file is left behind.
		File.Delete("save/next_action");
	
		StreamWriter sr;
		try 
		{
			sr = new StreamWriter("save/next_action"); 
			sr.WriteLine(message); 
			sr.Close();
		}
		catch (Exception)
		{
			Debug.Log("Konnte next_action nicht schreiben!");
		}
		
		PlayerPrefs.SetString("modus","highlights");
		
		int i = mission_nr[(int)(nr)];
		// The level to load is the mission file name for that highlight's mission number.
		Application.LoadLevel(scriptData.main_mission_datei[i]);
	}
	
	// -----------------------------------------
	// Highlights holen
	public void Hole_Highlights ()
	{
		Debug.Log("Hole_Highlights()..");
		
		// Resets the list so that opening the screen again does not add the same files a second
		// time.
		mission_file = new String[1000];
		mission_count = 0;
		
		DirectoryInfo dir;
		if (Application.platform == RuntimePlatform.OSXPlayer)
			dir = new DirectoryInfo ("./save");
		else
			dir = new DirectoryInfo ("save");
		
		FileSystemInfo[] info = dir.GetFileSystemInfos();
		for (int i = 0; i < info.Length; i++)
		{
			String s = info[i].Name;
			// Only names ending in ".hil" count. For "x07_abc.hil" (11 characters), characters 1
			// and 2 give mission 7, and the text is the 11-8 = 3 characters from index 4, "abc".
			if (s.Substring(s.Length-4) == ".hil")
			{
				mission_count ++;
				mission_file[mission_count] = s;
				mission_text[mission_count] = s.Substring(4, (s.Length-8));
				mission_nr[mission_count] = int.Parse(s.Substring(1,2));
				
				Debug.Log("Highlight: " + mission_file[mission_count] + " " + mission_nr[mission_count]);
			}
		}
	
	}

	// -----------------------------------------
	// Init Mission waehlen
	public void Init_Mission_Wahl(string modus)
	{
		mission_wahl_modus = modus;
		
		seiteMission = 1;
		// Rounds the page count up: 23 missions give 23/10 = 2, plus one for the remainder, so 3
		// pages.
		seiteMissionMax = (int)(scriptData.mission_anzahl / 10);
		if (scriptData.mission_anzahl % 10 > 0)
			seiteMissionMax = seiteMissionMax + 1;
		
Debug.Log("seiteMissionMax: " + seiteMissionMax);	
		
		max_missionen = scriptData.mission_anzahl;
		
		selMission = 1;
		// Fills the info text and preview for mission 1 so the chooser opens with content.
		Make_Infodaten();
	
		// GUI Modus wechseln
		winMissionAn = true;
	}
	
	// -----------------------------------------
	// GUI Mission Wahl
	public void GUI_Mission_Wahl()
	{
		// ---------------------------
		// Frame
		GUI.skin = customSkin;
		
		int width = (Screen.width - 600) / 2;
		int height = (Screen.height - 540) / 2;
		
		GUI.Window(11, new Rect(width, height, 600, 540), id => eventMissionWahl(), String.Empty);
		GUI.skin = null;
	}
	
	public void eventMissionWahl()
	{
		// Sets the label alignment on the current skin, which is customSkin at this point, before
		// the mode title is drawn.
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		if (mission_wahl_modus == "karriere")
			GUI.Label(new Rect(10,10,580,20), scriptLang._LANG("lang_carrer_mode"));
		if (mission_wahl_modus == "hs_spiel")
			GUI.Label(new Rect(10,10,580,20), scriptLang._LANG("lang_hs_mode"));
		if (mission_wahl_modus == "highlights")
			GUI.Label(new Rect(10,10,580,20), scriptLang._LANG("lang_highlight_mode"));
		
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;
		
		for (int i = 1; i<=10; i++)
			{
			int j =(seiteMission -1) * 10 + i;
			if (j <= max_missionen)
			{
				String s;
				
				// In "karriere" and "hs_spiel" modes, missions up to karriere_stufe show
				// "lang_frei" and later ones show "lang_gesperrt". With status 2 the level is 3,
				// so missions 1 to 3 are free.
				if ((mission_wahl_modus == "karriere") || (mission_wahl_modus == "hs_spiel"))
					if (j <= karriere_stufe)
						s = j + ". " + scriptData.main_mission_name[j] + " " + scriptLang._LANG("lang_frei");
					else
						s = j + ". " + scriptData.main_mission_name[j] + " " + scriptLang._LANG("lang_gesperrt");
				else
					s = j + ". " + scriptData.main_mission_name[j];
				
				// A locked mission can still be selected to see its info; the Start button is
				// where it is refused.
				if (GUI.Button(new Rect(10,40+(i-1)*40,300,30), s))
				{
					selMission = j;
					Make_Infodaten();
				}
			}
			}
	
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		
		if (GUI.Button(new Rect(10,440,50,30), "<"))
			if (seiteMission > 1)
				seiteMission = seiteMission - 1;
			else
				seiteMission = seiteMissionMax;
				
		if (GUI.Button(new Rect(310-50,440,50,30),">"))
			if (seiteMission < seiteMissionMax)
				seiteMission = seiteMission + 1;
			else
				seiteMission = 1;

		// Switches to the default skin so the preview picture is drawn without customSkin's label
		// style; customSkin is set again for the info box and buttons.
		GUI.skin = null;
		
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		// ---------------------------
		// Foto
		GUI.Label(new Rect(320,40,270,270), mission_wahl_bmp);
		
		// ---------------------------
		// Infotext
		GUI.skin = customSkin;
		GUI.Box(new Rect(320,320,270,70), mission_wahl_info);

		// ---------------------------
		// Buttons
		if (GUI.Button(new Rect(10,490,120,40), scriptLang._LANG("lang_cancel")))
		{
			winMissionAn = false;
			Init_Menue();
		}
		
		if (GUI.Button(new Rect(470,490,120,40), scriptLang._LANG("lang_start")))
		{
			// Refuses any mission above karriere_stufe, whatever mission_wahl_modus is.
			if (selMission > karriere_stufe)
				return;
			
			// The loaded level reads these PlayerPrefs keys to learn the mode, the mission and the
			// profile.
			PlayerPrefs.SetString("modus", mission_wahl_modus);
			PlayerPrefs.SetInt("mission_nr", selMission);
			PlayerPrefs.SetInt("akt_profil", akt_profil);
				
			Application.LoadLevel(scriptData.main_mission_datei[selMission]);
		}
		
	}

	// -----------------------------------------
	// Make Infodaten für die Missionswahl
	public void Make_Infodaten ()
	{
		// Clears the text so that modes other than "karriere" and "hs_spiel" show an empty info
		// box.
		mission_wahl_info = String.Empty;
	
		if (mission_wahl_modus == "karriere")
			// Mission Infotext
			mission_wahl_info = scriptData.main_mission_text[selMission];
		if (mission_wahl_modus == "hs_spiel")
		{
			// Highscore bereit machen
			scriptHighscore.HS_Check("mission_" + selMission);
		
			// Mission Highscore Infotext
			mission_wahl_info = scriptLang._LANG("lang_best_3") + "\n";
			
			// Fills in the three best entries from the scriptHighscore arrays at indices 1..3,
			// after HS_Check has prepared them for "mission_" plus the mission number.
			for (int i = 1; i<=3; i++)
				mission_wahl_info =  mission_wahl_info + i + ".  " + scriptHighscore.hs_name[i] 
					+ "    " + scriptHighscore.hs_punkte[i] + "    " + scriptHighscore.hs_datum[i] + "\n";
		}
		
		// Mission Vorschau
		String rpath = "vorschau/" + scriptData.main_mission_datei[selMission];
		Debug.Log("Load Resource Datei: " + rpath);
		mission_wahl_bmp = (Texture2D)Resources.Load(rpath);
	}

	// -----------------------------------------
	// Init Karriere
	public void Init_Karriere()
	{
		// The unlock level is one above the profile's stored status, so status 0 unlocks only
		// mission 1.
		karriere_stufe = profil_status[akt_profil] + 1;
		
		Debug.Log("Init_Karriere karriere_stufe: " + karriere_stufe);
		
		main_modus = "karriere";
		Init_Mission_Wahl("karriere");
	}
	
	// -----------------------------------------
	// Init Highscore_Spiel
	public void Init_Highscore_Spiel()
	{
		karriere_stufe = profil_status[akt_profil] + 1;
		
		main_modus = "hs_spiel";
		Init_Mission_Wahl("hs_spiel");
	}
	
	// -----------------------------------------
	// Init Beruf
	public void Init_Beruf()
	{
		seiteBeruf = 1;
		// Loads the text for page 1 from lang_pfad + "/beruf/beruf_1"; the arrows below load pages
		// 2 and 3 the same way.
		GetBerufText("beruf_1");

		// GUI Modus wechseln
		main_modus = "beruf";
	}
	
	// -----------------------------------------
	// GUI Beruf
	public void GUI_Beruf()
	{
		// ---------------------------
		// Frame
		GUI.skin = berufSkin;
		
		// The window is square: 800 wide, or the full screen width below 1024, then capped at the
		// screen height. At 1280x720 this gives 800, capped to 720.
		int bmpWidth = 800;
		if (Screen.width < 1024)
			bmpWidth = Screen.width;
		if (bmpWidth > Screen.height)
			bmpWidth = Screen.height;

		int width = (Screen.width - bmpWidth) / 2;
		int height = (Screen.height - bmpWidth) / 2;
		
		GUI.Window(13, new Rect(width, height, bmpWidth, bmpWidth), id => eventBeruf(), String.Empty);
	}
	
	public void eventBeruf()
	{
		// Repeats the size math from GUI_Beruf so the buttons land on the bottom edge of the
		// window; the two must stay in step.
		int bmpWidth = 800;
		if (Screen.width < 1024)
			bmpWidth = Screen.width;
		if (bmpWidth > Screen.height)
			bmpWidth = Screen.height;

		int xpos = Screen.width / 2;
		int ypos = Screen.height - 50;
		
		if (seiteBeruf > 1)
			if (GUI.Button(new Rect(5,bmpWidth-30, 100, 20), "<<"))
			{
				seiteBeruf = seiteBeruf - 1;
				GetBerufText("beruf_" + seiteBeruf);
			}
			
		if (GUI.Button(new Rect((bmpWidth-100)/2,(bmpWidth-30), 100, 20),scriptLang._LANG("lang_ok")))
			Init_Menue();
		
		// Pages run from 1 to 3: "<<" appears only after page 1 and ">>" only before page 3.
		if (seiteBeruf < 3)
			if (GUI.Button(new Rect(bmpWidth-100-5,bmpWidth-30, 100, 20),">>"))
			{
				seiteBeruf = seiteBeruf + 1;
				GetBerufText("beruf_"+ seiteBeruf);
			}
		
		if (beruf_text != String.Empty)
			GUI.Label(new Rect(10,10,bmpWidth-20,bmpWidth-20), beruf_text);
	}
	
	public void GetBerufText(object was)
	{
		string pfad = scriptLang.lang_pfad + "/beruf/" + was;
		TextAsset txt = (TextAsset)Resources.Load(pfad);
		Debug.Log("TxtHilfe: " + txt.text);
		
		beruf_text = txt.text;
		
		// Turns CRLF line breaks into LF first, then removes any lone CR, so "a\r\nb" becomes
		// "a\nb".
		beruf_text = beruf_text.Replace("\r\n","\n");
		beruf_text = beruf_text.Replace("\r", String.Empty);
	}
	
	// -----------------------------------------
	// Update Logo
	public void Update_Logo ()
	{
		// Cycles frameLogo through 0, 1 and 2; frame 2 is held for 15 seconds and the other frames
		// for 1 second.
		if (Time.time > timerLogo)
		{
			frameLogo = frameLogo + 1;
			if (frameLogo > 2)
				frameLogo = 0;
			
			if (frameLogo == 2)
				timerLogo = Time.time + 15;
			else
				timerLogo = Time.time + 1;
		}
	}
	
	// -----------------------------------------
	// Camera Drehen
	public void Dreh_Camera ()
	{
		// Adds 0.05 degrees at most every 0.05 seconds, about one degree per second. The turn can
		// run at most once per frame, so it turns more slowly when the frame rate drops below 20.
		if (Time.time > dreh_timer)
		{
			GameObject obj = GameObject.Find("Camera");
			
			float v = obj.transform.rotation.eulerAngles.y + 0.05f;
		
			Quaternion q = obj.transform.rotation;
			Vector3 rot = q.eulerAngles;
			rot.y = v;
			q.eulerAngles = rot;
			obj.transform.rotation = q;
			
			dreh_timer = Time.time + 0.05f;
		}		
	}

	// -----------------------------------------
	// Skybox machen
	public void Make_Skybox (object was)
	{
		Debug.Log("Make Skybox: " + was);
		
		Skybox skybox = (Skybox)GameObject.Find("Camera").GetComponent(typeof(Skybox));
		
		UnityEngine.Object bmpCheck = Resources.Load("skybox/" + was + "/f 0002");
			
		// The textures are set only if the camera has a Skybox and the first face loads. The far
		// clip plane is still set to 10000 either way.
		if ( (skybox != null) && (bmpCheck) )
		{
	
			// Files f 0001 to f 0006 are mapped to the right, front, left, back, up and down
			// faces.
			Texture2D skyFront = (Texture2D)Resources.Load("skybox/" + was + "/f 0002");
			Texture2D skyBack  = (Texture2D)Resources.Load("skybox/" + was + "/f 0004");
			Texture2D skyLeft  = (Texture2D)Resources.Load("skybox/" + was + "/f 0003");
			Texture2D skyRight = (Texture2D)Resources.Load("skybox/" + was + "/f 0001");
			Texture2D skyUp    = (Texture2D)Resources.Load("skybox/" + was + "/f 0005");
			Texture2D skyDown  = (Texture2D)Resources.Load("skybox/" + was + "/f 0006");
			
			skyFront.wrapMode = TextureWrapMode.Clamp;
			skyBack.wrapMode = TextureWrapMode.Clamp;
			skyLeft.wrapMode = TextureWrapMode.Clamp;
			skyRight.wrapMode = TextureWrapMode.Clamp;
			skyUp.wrapMode = TextureWrapMode.Clamp;
			
			skybox.material.SetTexture( "_FrontTex", skyFront );
			skybox.material.SetTexture( "_BackTex", skyBack );
			skybox.material.SetTexture( "_LeftTex", skyLeft );
			skybox.material.SetTexture( "_RightTex", skyRight );
			skybox.material.SetTexture( "_UpTex", skyUp );
			
			// The down face is optional; it is set and clamped only if it loads.
			if (skyDown != null)
			{
				skybox.material.SetTexture( "_DownTex", skyDown );
				skyDown.wrapMode = TextureWrapMode.Clamp;
			}
		}
		else
			Debug.Log("Skybox Objekt Main Camera nicht gefunden!!!!");
		
		GameObject.Find("Camera").camera.farClipPlane = 10000;
	}
	
	// -----------------------------------------
	// Make Background Sound
	public void Make_BG_Sound(object datei)
	{
		AudioClip clip = null;
	
		GameObject objBG = new GameObject("bg audio");
		AudioSource audioBG = (AudioSource)objBG.AddComponent(typeof(AudioSource));
		
		clip = (AudioClip) Resources.Load("bg_sound/" + datei);
		
		if (clip != null)
		{
			audioBG.clip = clip;			
			// Plays the clip looping at 30% volume. If the clip is missing, the object stays in
			// the scene with a silent source.
			audioBG.volume = 0.3f;
			audioBG.loop = true;
			audioBG.Play();
		}
	}

	// -----------------------------------------
	// Rect unter der Maus? 
	public bool MausRect (Rect r)
	{
		float x = Input.mousePosition.x;
		// Flips the mouse y coordinate, whose origin is bottom-left, into GUI space, whose origin
		// is top-left: on a 768-high screen, mouse y 50 becomes 718.
		float y = Mathf.Abs(Input.mousePosition.y - Screen.height);
		
		// The bounds are strict, so the shared edge between two neighboring icons selects neither
		// of them.
		if (x > r.x && x < r.x + r.width && y > r.y && y < r.y + r.height)
			return true;
		else
			return false;
	}
}
