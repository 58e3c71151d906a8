/*
 * Runs the in-mission interface through Unity's immediate-mode GUI: an icon bar, a firing panel
 * for five circuit delays, a five-step countdown that starts the detonation, and dialogs for
 * saving and loading setups, portals, help, briefing and end-of-mission notices. Update turns keys
 * and clicks into actions, testing the mouse with MausRect against the same rectangles
 * GUI_LeisteIcons draws. OnGUI shows at most one dialog, by a fixed priority. Detonation state
 * lives on ZuenderScript and mission data and text lookup on _MAIN, so Awake and Start fetch them
 * first. Small files under save carry the profile list, a replay and an action for the next scene
 * load.
 */
using System;
using System.IO;

[System.Serializable]
public class DialogScript : UnityEngine.MonoBehaviour
{
    public UnityEngine.GUISkin customSkin;
    public UnityEngine.GUISkin hilfeSkin;
    public UnityEngine.GUISkin zuendkastenSkin;
    int eBreite = 150;
    UnityEngine.Texture2D[] bmpSprengstoff;

    UnityEngine.Texture2D[] bmpAlpha;
    /// <summary>
    /// True while the target object is drawn fully opaque; clicking the bottom-right icon toggles
    /// it between opacity 1.0 and 0.5, and the icon image follows it.
    /// </summary>
    bool alphaStatus = true;

    UnityEngine.Texture2D bmpReset;
    UnityEngine.Texture2D bmpLaden;
    UnityEngine.Texture2D bmpSpeichern;
    UnityEngine.Texture2D bmpPult;
    UnityEngine.Texture2D bmpVideoPlayer;
    UnityEngine.Texture2D bmpSpielerKamera;
    UnityEngine.Texture2D bmpEnde;
    UnityEngine.Texture2D bmpHilfe;
    UnityEngine.Texture2D bmpPortale;
    UnityEngine.Texture2D bmpBriefing;
    UnityEngine.Texture2D bmpQuote;
    UnityEngine.Texture2D bmpHighscore;

    /// <summary>
    /// Set from ZuenderScript in Start. It forms the prefix of save names (m03 for mission 3), the
    /// highscore key and, when raised, the career status.
    /// </summary>
    public int mission_nr = 99;
    /// <summary>
    /// Filled by Init_Mission_Laden from index 1 upward, so slot 0 stays empty and page rows can
    /// use the 1-based entry number directly.
    /// </summary>
    string[] mission_file;
    /// <summary>
    /// Number of listed save files, kept boxed, so every use casts it to int.
    /// </summary>
    object mission_count;
    string mission_modus = System.String.Empty;
    bool winMissionSpeichern = false;
    bool winMissionLaden = false;
    /// <summary>
    /// Current and last page of the load list, ten entries per page; both start at 1.
    /// </summary>
    int seiteLaden = 1;
    int seiteLadenMax = 1;
    string mission_datei_eingabe = System.String.Empty;

    /// <summary>
    /// Five profiles at indexes 1 to 5. Index 0 is not used, which is why the arrays have six
    /// slots.
    /// </summary>
    string[] profil_name = new string[5 + 1];
    int[] profil_status = new int[5 + 1];
    /// <summary>
    /// Taken from PlayerPrefs in Start, then replaced by the value stored in the profile file each
    /// time Read_Profile succeeds.
    /// </summary>
    int akt_profil = 1;

    bool winHilfe = false;
    UnityEngine.Texture2D bmpHilfeSeite;
    int hilfe_seite = 1;

    bool BriefingAn = false;
    UnityEngine.Texture2D bmpBriefingSeite;
    string briefing_text;
    string hilfe_text;

    UnityEngine.Texture2D bmpZuendkasten;
    /// <summary>
    /// Firing panel visibility. It starts shown, the pult icon toggles it, and the countdown hides
    /// it once the detonation starts.
    /// </summary>
    bool winZuendkasten = true;

    UnityEngine.Texture2D bmpCountdown;
    /// <summary>
    /// Number shown by the countdown, from 5 down to 1; reaching 0 starts the detonation.
    /// </summary>
    int countdown_nr = 5;
    bool winCountdown = false;
    /// <summary>
    /// Time.time at which the next countdown step is due, one second after the previous step.
    /// </summary>
    float countdown_timer = 0;

    /// <summary>
    /// Notice being shown, 0 for none. 1, 2 and 5 show the mission-failed title, 80 the
    /// congratulations notice and 90 the result dialog after a detonation. Any value above 0 blocks
    /// the icon bar and the other dialogs.
    /// </summary>
    int hinweis_nr = 0;
    /// <summary>
    /// Name typed for an optional highlight file; if it is left empty, Speicher_Highlight writes
    /// nothing.
    /// </summary>
    string hinweis_dateiname = System.String.Empty;
    string hinweis_hsname = System.String.Empty;
    int hinweis_hspunkte = 0;

    string[] sprengstoff_typ = new string[] {"Typ 1", "Typ 2", "Typ 3", "Typ 4"};
    /// <summary>
    /// Selected explosive type, 1 to 4, matching indexes 1 to 4 of ZuenderScript's count arrays.
    /// </summary>
    public int sel_sprengstoff = 1;
    /// <summary>
    /// Selected firing circuit, 1 to 5; the firing panel draws its label in red.
    /// </summary>
    public int sel_zuendkreis = 1;
    int[] zuendkreis = new int[1000];

    /// <summary>
    /// Late-bound references found by component name. Member calls on them are resolved only at run
    /// time, so a missing member fails then and not at compile time.
    /// </summary>
    dynamic scriptZuender;
    dynamic scriptData;
    dynamic scriptHighscore;
    dynamic scriptScreenshot;

    bool leisteIcons = true;

    string info_zeile;

    /// <summary>
    /// Set while the pointer is over an icon or a dialog is open; Update clears it only when no
    /// dialog is open.
    /// </summary>
    public bool has_focus = false;

    /// <summary>
    /// Child objects of the portale object, in child order, filled by Hole_Portale; stays null if
    /// that object is absent.
    /// </summary>
    UnityEngine.GameObject[] portal;
    bool winPortale = false;

    bool winKameras = false;
    UnityEngine.GameObject[] kamera;
    int akt_kamera = 1;

    /// <summary>
    /// Player pose saved when the portal dialog opens, restored by Letzte_Position.
    /// </summary>
    UnityEngine.Vector3 save_pos_spieler;
    UnityEngine.Quaternion save_rot_spieler;

    /// <summary>
    /// Static, so the player-chosen replay camera survives scene loads within the same run. A zero
    /// position means none was set, and Video_Kamera(4) then does nothing.
    /// </summary>
    static UnityEngine.Vector3 save_pos_kamera;
    static UnityEngine.Quaternion save_rot_kamera;

    /// <summary>
    /// Set by Check_Replay when save/replay can be opened. It decides whether the video player and
    /// camera icons are drawn and whether the video region reacts.
    /// </summary>
    public bool existReplay = false;

    /// <summary>
    /// Toggles on the result dialog that choose the world and the local highscore list; both start
    /// on.
    /// </summary>
    bool world_eintrag = true;
    bool lokal_eintrag = true;

    /// <summary>
    /// Text lookup component on _MAIN. Its lang_pfad prefixes every language-specific resource
    /// path, and _LANG returns the text for a key.
    /// </summary>
    dynamic scriptLang;

    /// <summary>
    /// Awake runs before Start, so the three components on this object are fetched here and are
    /// ready when Start reads mission_nr from ZuenderScript.
    /// </summary>
    public void Awake()
    {
        UnityEngine.Debug.Log("**************************************************************");
        UnityEngine.Debug.Log("**************************************************************");

        scriptZuender = GetComponent("ZuenderScript");
        scriptHighscore = GetComponent("HiscoreScript");
        scriptScreenshot = GetComponent("ScreenshotScript");
    }

    public void Start()
    {
        // Both lookups need an object named _MAIN in the scene. All resource paths below use
        // scriptLang.lang_pfad, so this has to come first.
        scriptData = UnityEngine.GameObject.Find("_MAIN").GetComponent("MissionData");
        scriptLang = UnityEngine.GameObject.Find("_MAIN").GetComponent("LanguageScript");

        bmpHilfe = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/btn_hilfe");
        bmpPortale = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/btn_portale");
        bmpBriefing = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/btn_briefing");
        bmpHighscore = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/btn_highscore");
        // The firing panel background is loaded from the resource root, not from the language
        // folder.
        bmpZuendkasten = (UnityEngine.Texture2D)UnityEngine.Resources.Load("zuend_kasten2");

        // Index 0 to 3 holds the icon for explosive type 1 to 4.
        bmpSprengstoff = new UnityEngine.Texture2D[4];
        bmpSprengstoff[0] = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/sprengstoff_1");
        bmpSprengstoff[1] = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/sprengstoff_2");
        bmpSprengstoff[2] = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/sprengstoff_3");
        bmpSprengstoff[3] = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/sprengstoff_4");

        // Index 0 is drawn while the object is half transparent, index 1 while it is opaque.
        bmpAlpha = new UnityEngine.Texture2D[2];
        bmpAlpha[0] = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/alpha_0");
        bmpAlpha[1] = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/alpha_100");

        bmpReset = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/btn_reset");
        bmpLaden = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/btn_laden");
        bmpSpeichern = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/btn_speichern");
        bmpPult = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/btn_pult");
        // The video player image sits directly in the language folder, not under icons, and is
        // drawn twice as wide as the other icons.
        bmpVideoPlayer = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/video_player");
        bmpSpielerKamera = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/btn_kamera");
        bmpEnde = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/btn_ende");

        // Portal and camera markers are collected and hidden before the interface is used.
        Hole_Portale();
        Hole_Kameras();

        // Aktuelle Mission erfragen
        mission_nr = scriptZuender.mission_nr;
        UnityEngine.Debug.Log("PlayerPrefs: " + UnityEngine.PlayerPrefs.GetString("modus"));
        // The mode string steers behaviour across the class: karriere updates the profile,
        // hs_spiel offers highscore entries, and highlights strips the interface down to the
        // replay controls.
        mission_modus = UnityEngine.PlayerPrefs.GetString("modus");
        akt_profil = UnityEngine.PlayerPrefs.GetInt("akt_profil");

        // Career mode uses the quota icon that has the minimum quota drawn under it; other modes
        // use the highscore variant.
        if (mission_modus == "karriere") bmpQuote = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/quote");
        else bmpQuote = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/icons/quote_hs");

        UnityEngine.Debug.Log("mission_modus: " + mission_modus);

        // In highlights mode no highscore list is checked, since that mode only replays.
        if (mission_modus != "highlights") scriptHighscore.HS_Check("mission_" + mission_nr);

        // Check_Replay runs before the first OnGUI, so the video icons appear only when a replay
        // file exists.
        Check_Replay();

        // Last step, so a pending action from the previous scene starts only after the mode, the
        // markers and the replay state are set.
        Get_Next_Action();
    }

    /// <summary>
    /// Reads keys each frame, then handles the icon bar only while no dialog, notice or highscore
    /// list is open.
    /// </summary>
    public void Update()
    {

        if (UnityEngine.Input.GetKey("left shift"))
        {

        }

        // Zündkreise nummerisch wählen
        if (UnityEngine.Input.GetKey("a") && scriptZuender.count_sprengstoff[1] > 0) sel_sprengstoff = 1;
        // Letter keys a to d pick explosive types 1 to 4, each only while that type's count is
        // above 0.
        if (UnityEngine.Input.GetKey("b") && scriptZuender.count_sprengstoff[2] > 0) sel_sprengstoff = 2;
        if (UnityEngine.Input.GetKey("c") && scriptZuender.count_sprengstoff[3] > 0) sel_sprengstoff = 3;
        if (UnityEngine.Input.GetKey("d") && scriptZuender.count_sprengstoff[4] > 0) sel_sprengstoff = 4;

        // Digit keys pick the firing circuit with no further check. GetKey is true for every frame
        // a key is held, and later lines overwrite earlier ones, so holding 1 and 3 selects 3.
        if (UnityEngine.Input.GetKey("1")) sel_zuendkreis = 1;
        if (UnityEngine.Input.GetKey("2")) sel_zuendkreis = 2;
        if (UnityEngine.Input.GetKey("3")) sel_zuendkreis = 3;
        if (UnityEngine.Input.GetKey("4")) sel_zuendkreis = 4;
        if (UnityEngine.Input.GetKey("5")) sel_zuendkreis = 5;

        // Z starts the countdown as the firing panel's Detonate button does, once per press.
        if (UnityEngine.Input.GetKeyUp("z") && winZuendkasten) Init_Countdown();

        // An open window keeps the bar inactive and leaves has_focus as the window set it.
        // Otherwise focus is cleared, and the bar sets it again if the pointer is over an icon.
        if (!winMissionSpeichern && !winMissionLaden && hinweis_nr == 0 && !winPortale && !winHilfe && !BriefingAn && !scriptHighscore.anHighscore)
        {
            has_focus = false;
            Update_LeisteIcons();
        }
    }

    /// <summary>
    /// Draws the cursor-lock hint, then one of the notice, save, load, portal, help or briefing
    /// windows in that priority, or else the icon bar and the firing panel. The countdown overlay
    /// comes last, so it stays on top.
    /// </summary>
    public void OnGUI()
    {
        UnityEngine.GUI.skin = customSkin;

        // Kein GUI während Screenshot !!!
        if (scriptScreenshot != null && scriptScreenshot.make_screenshot) return;

        // While the cursor is locked, a hint button is centred 30 px above the bottom edge; it is
        // only drawn, and its click result is not used.
        if (UnityEngine.Screen.lockCursor)
        {
            int eBreite = 400;
            int eX = (UnityEngine.Screen.width - eBreite) / 2;
            int eY = UnityEngine.Screen.height - 30;
            UnityEngine.GUI.Button(new UnityEngine.Rect(eX, eY, eBreite, 20), scriptLang._LANG("lang_press_tab_menu"));
        }

        // Notices take precedence over every other window, so a failure or result notice hides an
        // open save or load dialog until it is closed.
        if (hinweis_nr > 0) GUI_Hinweis();
        else if (winMissionSpeichern) GUI_Mission_Speichern();
        else if (winMissionLaden) GUI_Mission_Laden();
        else if (winPortale) GUI_Portale();
        else if (winHilfe) GUI_Hilfe();
        else if (BriefingAn) GUI_Briefing();
        else
        {
            if (leisteIcons) GUI_LeisteIcons();
            if (winZuendkasten) GUI_Zuendkasten();
        }

        // Outside the chain above, so the countdown keeps running and showing even while a dialog
        // is open.
        if (winCountdown) GUI_Countdown();

    }

    /// <summary>
    /// Records career progress in career mode, then loads the main menu scene; other modes just
    /// leave.
    /// </summary>
    public void Mission_Ende()
    {
        if (mission_modus == "karriere") Update_Karriere();

        UnityEngine.Application.LoadLevel("_main_menue");
    }

    // #### Punkteberechnung ####

    public int Berechne_Punkte()
    {

        // Worked example: quota 3, with type 1 count 5 and used 2, gives 3000 - (5-2)*100 = 2700.
        // For types 1 to 4, each type's count minus used is weighted 100, 200, 500 and 1000.
        int anzahl_punkte = 0;

        // 1000 Punkte je erreichter Quote der Zerstörung:
        anzahl_punkte = anzahl_punkte + (scriptZuender.erreichte_quote * 1000);

        // Abzüge für Verbrauch von Sorte A:
        anzahl_punkte = anzahl_punkte - ((scriptZuender.count_sprengstoff[1] - scriptZuender.used_sprengstoff[1]) * 100);
        anzahl_punkte = anzahl_punkte - ((scriptZuender.count_sprengstoff[2] - scriptZuender.used_sprengstoff[2]) * 200);
        anzahl_punkte = anzahl_punkte - ((scriptZuender.count_sprengstoff[3] - scriptZuender.used_sprengstoff[3]) * 500);
        anzahl_punkte = anzahl_punkte - ((scriptZuender.count_sprengstoff[4] - scriptZuender.used_sprengstoff[4]) * 1000);

        // A negative total is clamped to 0. Init_Hinweis and the hs_spiel branch treat 0 as no
        // score, so no highscore entry is offered.
        if (anzahl_punkte < 0) anzahl_punkte = 0;

        return anzahl_punkte;

    }

    // #### Punkteberechnung ####

    // #### Karriere ####
    public void Update_Karriere()
    {

        UnityEngine.Debug.Log("Update_Karriere()");

        // Progress is recorded only when the achieved quota reaches the minimum and is not 0, so
        // even a zero minimum needs some destruction.
        if (scriptZuender.erreichte_quote < scriptZuender.mindest_quote || scriptZuender.erreichte_quote == 0)
        {

            UnityEngine.Debug.Log("Mindestquote " + scriptZuender.mindest_quote + " nicht erreicht: Derzeit:  " + scriptZuender.erreichte_quote);

        }
        else
        {

            // The file is reread first so the update starts from the stored status of all five
            // profiles, since Write_Profile rewrites the whole file.
            Read_Profile();

            // Status ändern ?
            if (mission_nr > profil_status[akt_profil])
            {
                // Status holds the highest mission passed and only rises: with status 3, passing
                // mission 5 stores 5, while replaying mission 2 leaves 3.
                profil_status[akt_profil] = mission_nr;
                Write_Profile();

                UnityEngine.Debug.Log("Karrierestufe erhöht: " + profil_name[akt_profil] + "  " + profil_status[akt_profil]);

            }
            else
            {

                UnityEngine.Debug.Log("Karrierestufe nicht erhöht!");

            }

        }


    }

    /// <summary>
    /// Moves on to the next mission scene, or shows notice 80 after the last one.
    /// </summary>
    public void Naechste_Mission()
    {
        // Play Mode - nächste Mission ??
        dynamic anz = scriptData.mission_anzahl;
        // With build 3 the count is fixed at 4, whatever mission_anzahl says.
        if (scriptData.build == 3) anz = 4;

        // Example: with 4 missions, mission 3 loads mission 4, and mission 4 gets notice 80
        // instead.
        if (mission_nr < anz)
        {
            mission_nr = mission_nr + 1;

            // The replay belongs to this mission, so the next one starts without it.
            System.IO.File.Delete("save/replay");
            // main_mission_datei maps a mission number to its scene name and is indexed by the new
            // number.
            UnityEngine.Application.LoadLevel(scriptData.main_mission_datei[mission_nr]);
        }
        else
        {
            Init_Hinweis(80);
        }
    }

    /// <summary>
    /// Writes eleven lines: name and status for profiles 1 to 5 in turn, then the active profile
    /// number. Read_Profile reads in exactly this order, so both must change together.
    /// </summary>
    public void Write_Profile()
    {

        try
        {

            // A write error is logged, and the file is closed either way.
            using StreamWriter w = new StreamWriter("save/profil.dat");

            for (int i = 1; i <= 5; i = i + 1)
            {

                w.WriteLine(profil_name[i]);
                w.WriteLine(profil_status[i].ToString());

            }

            // The active profile goes last, after all ten profile lines.
            w.WriteLine(akt_profil.ToString());
            w.Close();

        }
        catch (Exception)
        {

            UnityEngine.Debug.Log("Konnte Profile nicht schreiben!");

        }

    }

    /// <summary>
    /// Reads the layout written by Write_Profile. If the file is missing or unreadable, the
    /// exception is logged and the arrays keep what they held before.
    /// </summary>
    public void Read_Profile()
    {

        try
        {

            using StreamReader r = new StreamReader("save/profil.dat");

            // Namen und Status einlesen:
            for (int i = 1; i <= 5; i = i + 1)
            {

                profil_name[i] = r.ReadLine();
                // Lines are read in pairs, name then status, so a single missing line shifts every
                // later value.
                profil_status[i] = UnityScript.Lang.UnityBuiltins.parseInt(r.ReadLine());
            }

            // This overrides the akt_profil taken from PlayerPrefs in Start.
            akt_profil = UnityScript.Lang.UnityBuiltins.parseInt(r.ReadLine());

            r.Close();

        }
        catch (Exception)
        {

            UnityEngine.Debug.Log("Keine Profile für Karriere gefunden!");

        }

    }

    /// <summary>
    /// Coroutine that replays a detonation from a command string of the form action;argument.
    /// video_player;2; loads the replay, puts the view on camera 2, waits one second and starts the
    /// detonation; highlight;name does the same with a saved highlight, viewed from camera 1.
    /// </summary>
    public System.Collections.IEnumerator Make_Action(object was)
    {
        UnityEngine.Debug.Log("Make_Action: " + was);

        // Splitting video_player;2; gives video_player, 2 and an empty last part, so the argument
        // is always at index 1.
        string[] eArray = ((string)was).Split(";"[0]);

        if (eArray.Length > 0)
        {
            string action = eArray[0];

            if (action == "video_player")
            {

                // The camera number is parsed from the second part and later cast to int by
                // Video_Kamera.
                object camNr = UnityScript.Lang.UnityBuiltins.parseInt(eArray[1]);

                UnityEngine.Debug.Log("action: video_player - cam:" + camNr);

                // The replay is loaded before the camera is placed, so the view is set on the
                // restored scene.
                scriptZuender.Load_Spielstand("replay");
                Video_Kamera(camNr);
                // One second passes between placing the view and starting the detonation.
                yield return new UnityEngine.WaitForSeconds(1);
                scriptZuender.StartCoroutine(scriptZuender.Haupt_Zuendung());

            }

            if (action == "highlight")
            {

                string dateiname = eArray[1];

                scriptZuender.Load_Spielstand(dateiname);
                // The highlight is copied to the replay file, so Check_Replay and the video player
                // work with it afterwards.
                scriptZuender.Save_Spielstand("replay");

                Video_Kamera(1);

                yield return new UnityEngine.WaitForSeconds(1);

                scriptZuender.StartCoroutine(scriptZuender.Haupt_Zuendung());
            }

        }

        yield break;
    }

    /// <summary>
    /// Reads the first line of save/next_action, deletes the file and starts Make_Action with that
    /// line; with no file, no action starts.
    /// </summary>
    public void Get_Next_Action()
    {

        string action = System.String.Empty;

        try
        {

            StreamReader r = new StreamReader("save/next_action");

            string zeile = r.ReadLine();

            r.Close();

            UnityEngine.Debug.Log("Next_Action: " + zeile);

            // Deleted right after reading, so loading the scene again does not repeat the action.
            Delete_Action();

            action = zeile;


        }
        catch (Exception)
        {

            UnityEngine.Debug.Log("Keine next_action vorhanden!");

        }

        if (action != System.String.Empty) StartCoroutine_Auto(Make_Action(action));

    }

    /// <summary>
    /// Stores one action line for the next Start of this component. The old file is removed first,
    /// so only the new command remains.
    /// </summary>
    public void Set_Next_Action(object was)
    {

        Delete_Action();

        try
        {

            StreamWriter w = new StreamWriter("save/next_action");

            w.WriteLine(was);

            w.Close();

        }
        catch (Exception)
        {

            UnityEngine.Debug.Log("Konnte next_action nicht schreiben!");

        }

    }

    /// <summary>
    /// File.Delete does not throw when the file is absent, so this is called whether or not an
    /// action is pending.
    /// </summary>
    public void Delete_Action()
    {

        System.IO.File.Delete("save/next_action");

    }

    // #### Zündkasten ####

    public void Init_Zuendkasten()
    {

        // Toggles the firing panel. While it is hidden, the Z key no longer starts the countdown.
        if (winZuendkasten)
        {

            winZuendkasten = false;

        }
        else
        {

            UnityEngine.Debug.Log("Init_Zuendkasten()");

            winZuendkasten = true;
        }

    }

    /// <summary>
    /// Centres a 512 px wide panel near the bottom of the screen; highlights mode never shows it.
    /// </summary>
    public void GUI_Zuendkasten()
    {
        if (mission_modus == "highlights") return;

        UnityEngine.GUI.skin = zuendkastenSkin;
        UnityEngine.GUI.contentColor = UnityEngine.Color.white;

        // Clearing the window backgrounds leaves only the panel texture, passed as the window
        // content.
        UnityEngine.GUI.skin.window.normal.background = null;
        UnityEngine.GUI.skin.window.onNormal.background = null;

        int eX = (UnityEngine.Screen.width - 512) / 2;

        int eY;
        // The top edge is 158 px above the bottom with a locked cursor and 218 px otherwise.
        if (UnityEngine.Screen.lockCursor) eY = UnityEngine.Screen.height - 128 - 30;
        else eY = UnityEngine.Screen.height - 128 - 90;

        // The window callback draws the circuit columns and the two buttons.
        UnityEngine.GUI.Window(22, new UnityEngine.Rect(eX, eY, 512, 150), id => eventZuendkasten(), bmpZuendkasten);

    }

    /// <summary>
    /// Lays out five circuit columns 90 px apart from x 50, so their labels sit at x 50, 140, 230,
    /// 320 and 410.
    /// </summary>
    public void eventZuendkasten()
    {
        int xStart = 50;
        int xBreite = 90;

        UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.MiddleCenter;
        checked
        {
            for (int i = 1; i <= 5; i++)
            {
                // The selected circuit is marked in red, and the colour is reset to black before
                // the delay line.
                if (i == sel_zuendkreis) UnityEngine.GUI.skin.label.normal.textColor = UnityEngine.Color.red;
                else UnityEngine.GUI.skin.label.normal.textColor = UnityEngine.Color.black;

                UnityEngine.GUI.Label(new UnityEngine.Rect(xStart + (i - 1) * xBreite, 20, 60, 20), scriptLang._LANG("lang_kreis") + " " + i);
                UnityEngine.GUI.skin.label.normal.textColor = UnityEngine.Color.black;
                // Delays are read from ZuenderScript indexes 1 to 5 and shown with one decimal,
                // e.g. 1.5 s.
                UnityEngine.GUI.Label(new UnityEngine.Rect(xStart + (i - 1) * xBreite, 45, 50, 20), scriptZuender.zuendkreis_delay[i].ToString("f1") + " s");

                // Circuit 1 gets no arrows, so its delay can only be changed outside this panel.
                // Circuits 2 to 5 step by 0.1 s and are clamped to 0..5, since a float step can land
                // just past a limit.
                if (i > 1)
                {

                    if (UnityEngine.GUI.Button(new UnityEngine.Rect((xStart - 10) + (i - 1) * xBreite, 45, 20, 20), "<"))
                        if (scriptZuender.zuendkreis_delay[i] > 0) scriptZuender.zuendkreis_delay[i] = UnityEngine.Mathf.Clamp(scriptZuender.zuendkreis_delay[i] - 0.1f, 0.0f, 5.0f);
                    if (UnityEngine.GUI.Button(new UnityEngine.Rect((xStart + 40) + (i - 1) * xBreite, 45, 20, 20), ">"))
                        if (scriptZuender.zuendkreis_delay[i] < 5.0f) scriptZuender.zuendkreis_delay[i] = UnityEngine.Mathf.Clamp(scriptZuender.zuendkreis_delay[i] + 0.1f, 0.0f, 5.0f);

                }

            }

            UnityEngine.GUI.Label(new UnityEngine.Rect(10, 20 + 45, 502, 20), scriptLang._LANG("lang_info_detonation"));

            // Same path as the Z key: each press restarts the countdown from 5.
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(240, 90, 200, 20), scriptLang._LANG("lang_detonate"))) Init_Countdown();
            // Cancel only hides the countdown; Init_Countdown sets the step values again on the
            // next start.
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(70, 90, 100, 20), scriptLang._LANG("lang_cancel"))) winCountdown = false;
        }
    }
    // #### Zündkasten ####


    // #### Countdown ####
    public void Init_Countdown()
    {
        // Each start resets to 5 and schedules the first step one second ahead.
        countdown_nr = 5;
        // Countdown images are loaded by the number they show, countdown/5 down to countdown/1.
        bmpCountdown = (UnityEngine.Texture2D)UnityEngine.Resources.Load("countdown/" + countdown_nr);
        countdown_timer = UnityEngine.Time.time + 1;

        // Sound starten...
        scriptZuender.Klang("beep", new UnityEngine.Vector3(0, 0, 0), false, true);
        // OnGUI advances and draws the countdown only while this flag is set.
        winCountdown = true;

    }

    /// <summary>
    /// Advances the countdown from OnGUI by comparing Time.time with the due time, so it steps
    /// about once a second: 5, 4, 3, 2, 1. On the fifth step the detonation starts and the panel
    /// closes.
    /// </summary>
    public void GUI_Countdown()
    {
        UnityEngine.GUI.skin = null;
        UnityEngine.GUI.contentColor = UnityEngine.Color.white;

        // OnGUI can run several times per frame, but each step moves the due time one second
        // ahead, so only one call per second passes this test.
        if (UnityEngine.Time.time > countdown_timer)
        {
            countdown_nr = countdown_nr-1;

            if (countdown_nr == 0)
            {

                winCountdown = false;
                // Haupt_Zuendung runs as a coroutine started on ZuenderScript.
                scriptZuender.StartCoroutine(scriptZuender.Haupt_Zuendung());

                winZuendkasten = false;

            }
            else
            {

                bmpCountdown = (UnityEngine.Texture2D)UnityEngine.Resources.Load("countdown/" + countdown_nr);
                countdown_timer = UnityEngine.Time.time + 1;

                // Sound starten...
                scriptZuender.Klang("beep", new UnityEngine.Vector3(0, 0, 0), false, true);

            }
        }

        // The current number image is drawn as a centred 600 px square label.
        UnityEngine.GUI.Label(new UnityEngine.Rect((UnityEngine.Screen.width - 600) / 2, (UnityEngine.Screen.height - 600) / 2, 600, 600), bmpCountdown);
    }
    // #### Countdown ####

    // #### Portale ####
    public void Init_Portale()
    {

        // Nothing opens without a portal list or with a single portal. This matches the icon bar,
        // which shows the portal icon only for more than one.
        if (portal == null) return;
        if (portal.Length == 1) return;


        // The player pose is saved before any jump, so the last-position button can return to it.
        UnityEngine.GameObject eObj = UnityEngine.GameObject.Find("First Person Controller");
        save_pos_spieler = eObj.transform.position;
        save_rot_spieler = eObj.transform.rotation;

        has_focus = true;

        winPortale = true;

    }

    /// <summary>
    /// Centres a 200 by 350 px portal window.
    /// </summary>
    public void GUI_Portale()
    {

        UnityEngine.GUI.skin = customSkin;

        int eBreite = 200;
        int eHoehe = 350;
        int eX = (UnityEngine.Screen.width - eBreite) / 2;
        int eY = (UnityEngine.Screen.height - eHoehe) / 2;

        string eWinTitle = (string)scriptLang._LANG("lang_portals");

        UnityEngine.GUI.Window(23, new UnityEngine.Rect(eX, eY, eBreite, eHoehe), id => eventPortale(), eWinTitle);

    }

    /// <summary>
    /// Lists one button per portal, 30 px apart from y 40, then a last-position button and a cancel
    /// button. The right mouse button or Escape also closes it.
    /// </summary>
    public void eventPortale()
    {
        UnityEngine.GUI.Label(new UnityEngine.Rect(10, 10, 180, 20), scriptLang._LANG("lang_choose_portal"));

        if (UnityEngine.Input.GetKey("mouse 1")) winPortale = false;
        if (UnityEngine.Input.GetKey("escape")) winPortale = false;

        int yStart = 40;
        int btnY = 0;
        int btnBreite = 180;
        int btnHoehe = 20;
        int btnAbstand = 30;

        if (portal != null && portal.Length > 0)
        {
            checked
            {
                for (int i = 0; i < portal.Length; i++)
                {

                    // Example: the third portal (index 2) gets its button at y 100.
                    btnY = yStart + i * btnAbstand;

                    if (UnityEngine.GUI.Button(new UnityEngine.Rect(10, btnY, btnBreite, btnHoehe), portal[i].name)) Set_Portal(i);

                }
            }
        }

        if (UnityEngine.GUI.Button(new UnityEngine.Rect(10, yStart + btnY, btnBreite, btnHoehe), scriptLang._LANG("lang_last_position"))) Letzte_Position();

        if (UnityEngine.GUI.Button(new UnityEngine.Rect(50, 320, 100, 20), scriptLang._LANG("lang_cancel"))) winPortale = false;

    }

    /// <summary>
    /// Puts the player on a portal's pose, 1 unit higher and turned 180 degrees about the vertical
    /// axis. Example: a portal facing 90 degrees leaves the player heading 270.
    /// </summary>
    public void Set_Portal(object nr)
    {

        UnityEngine.GameObject eObj = UnityEngine.GameObject.Find("First Person Controller");
        eObj.transform.position = portal[(int) nr].transform.position;
        eObj.transform.rotation = portal[(int) nr].transform.rotation;

        UnityEngine.Vector3 v = eObj.transform.position;
        v.y = eObj.transform.position.y + 1;
        eObj.transform.position = v;

        v = eObj.transform.rotation.eulerAngles;
        v.y = eObj.transform.rotation.eulerAngles.y - 180;
        var q = eObj.transform.rotation;
        q.eulerAngles = v;
        eObj.transform.rotation = q;

    }

    /// <summary>
    /// Restores the pose saved by Init_Portale; the dialog stays open.
    /// </summary>
    public void Letzte_Position()
    {

        UnityEngine.Debug.Log("Letzte_Position()");

        UnityEngine.GameObject eObj = UnityEngine.GameObject.Find("First Person Controller");
        eObj.transform.position = save_pos_spieler;
        eObj.transform.rotation = save_rot_spieler;

    }
    // #### Portale ####

    // #### Briefings ####

    public void Init_Briefing()
    {

        // ZuenderScript's mission file name selects the briefing text under the language folder.
        object eSelPfad = scriptZuender.mission_datei;

        UnityEngine.Debug.Log("Init_Briefing: " + eSelPfad);

        // 1) Briefing_Seite:
        bmpBriefingSeite = (UnityEngine.Texture2D)UnityEngine.Resources.Load(scriptLang.lang_pfad + "/briefing/hg");
        
        // 2) Briefing_Text:
        object eHilfeTextPfad = scriptLang.lang_pfad + "/briefing/" + eSelPfad;

        UnityEngine.TextAsset eTextAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load((string)eHilfeTextPfad);
        briefing_text = eTextAsset.text;
        // Each carriage return becomes a line feed, so a CR LF pair turns into two line breaks.
        briefing_text = briefing_text.Replace("\r", "\n");

        BriefingAn = true;
        has_focus = true;
    }

    /// <summary>
    /// Uses the help skin and a 500 by 390 px window with no title. It shares window id 23 with the
    /// other dialogs, of which OnGUI draws only one at a time.
    /// </summary>
    public void GUI_Briefing()
    {
        UnityEngine.GUI.skin = hilfeSkin;

        int eBreite = 500;
        int eHoehe = 390;
        int eX = (UnityEngine.Screen.width - eBreite) / 2;
        int eY = (UnityEngine.Screen.height - eHoehe) / 2;

        string eTitle = "";

        UnityEngine.GUI.Window(23, new UnityEngine.Rect(eX, eY, eBreite, eHoehe), id => eventBriefing(), eTitle);
    }

    /// <summary>
    /// Draws the background image, then the text in black over it, then resets the content colour
    /// so later windows are not tinted.
    /// </summary>
    public void eventBriefing()
    {

        if (bmpBriefingSeite != null) UnityEngine.GUI.Label(new UnityEngine.Rect(10, 10, 480, 340), bmpBriefingSeite);

        UnityEngine.GUI.contentColor = UnityEngine.Color.black;
        if (briefing_text != System.String.Empty) UnityEngine.GUI.Label(new UnityEngine.Rect(45, 30, 420, 340), briefing_text);
        UnityEngine.GUI.contentColor = UnityEngine.Color.white;

        if (UnityEngine.GUI.Button(new UnityEngine.Rect(150, 360, 200, 20), scriptLang._LANG("lang_quit"))) BriefingAn = false;

    }

    // #### Briefings ####

    // #### Hilfe ####

    public void Init_Hilfe()
    {

        // Zurück auf Seite 1
        hilfe_seite = 1;

        // Opening help always starts with the general text, whatever tab was shown last.
        winHilfe = true;

        // 1) Hilfe_Seite:
        bmpHilfeSeite = (UnityEngine.Texture2D)UnityEngine.Resources.Load((string)(scriptLang.lang_pfad + "/hilfe/hg"));

        // 2) Hilfe_Text:
        GetHilfeText("hilfe_allgemein");

    }

    /// <summary>
    /// A 500 by 450 px window, 60 px taller than the briefing, with room for two rows of tabs above
    /// the page.
    /// </summary>
    public void GUI_Hilfe()
    {

        UnityEngine.GUI.skin = null;
        UnityEngine.GUI.skin = hilfeSkin;

        int eBreite = 500;
        int eHoehe = 450;
        int eX = (UnityEngine.Screen.width - eBreite) / 2;
        int eY = (UnityEngine.Screen.height - eHoehe) / 2;

        string eTitle = "";

        UnityEngine.GUI.Window(23, new UnityEngine.Rect(eX, eY, eBreite, eHoehe), id => eventHilfe(), eTitle);

    }

    /// <summary>
    /// Two rows of five tab buttons, 92 px wide with 5 px gaps, start at x 10, 107, 204, 301 and
    /// 398. Each loads its own text into hilfe_text.
    /// </summary>
    public void eventHilfe()
    {
        UnityEngine.GUI.contentColor = UnityEngine.Color.white;

        int tmp_breite = 92;
        int tmp_start = 10;

        if (UnityEngine.GUI.Button(new UnityEngine.Rect(tmp_start, 10, tmp_breite, 20), scriptLang._LANG("lang_help_profile"))) GetHilfeText("hilfe_profile");
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(tmp_start + 1 * (tmp_breite + 5), 10, tmp_breite, 20), scriptLang._LANG("lang_help_career"))) GetHilfeText("hilfe_karriere");
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(tmp_start + 2 * (tmp_breite + 5), 10, tmp_breite, 20), scriptLang._LANG("lang_help_highscore"))) GetHilfeText("hilfe_highscore");
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(tmp_start + 3 * (tmp_breite + 5), 10, tmp_breite, 20), scriptLang._LANG("lang_help_highlights"))) GetHilfeText("hilfe_highlights");
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(tmp_start + 4 * (tmp_breite + 5), 10, tmp_breite, 20), scriptLang._LANG("lang_help_mission"))) GetHilfeText("hilfe_mission");

        if (UnityEngine.GUI.Button(new UnityEngine.Rect(tmp_start, 40, tmp_breite, 20), scriptLang._LANG("lang_help_prepare"))) GetHilfeText("hilfe_vorbereitung");
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(tmp_start + 1 * (tmp_breite + 5), 40, tmp_breite, 20), scriptLang._LANG("lang_help_dynamite"))) GetHilfeText("hilfe_sprengstoff");
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(tmp_start + 2 * (tmp_breite + 5), 40, tmp_breite, 20), scriptLang._LANG("lang_help_detonate"))) GetHilfeText("hilfe_sprengen");
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(tmp_start + 3 * (tmp_breite + 5), 40, tmp_breite, 20), scriptLang._LANG("lang_help_video"))) GetHilfeText("hilfe_video");
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(tmp_start + 4 * (tmp_breite + 5), 40, tmp_breite, 20), scriptLang._LANG("lang_help_keys"))) GetHilfeText("hilfe_tasten");

        // Background and text share the area below the tabs, with the text indented 35 px.
        if (bmpHilfeSeite != null) UnityEngine.GUI.Label(new UnityEngine.Rect(10, 70, 480, 340), bmpHilfeSeite);

        UnityEngine.GUI.contentColor = UnityEngine.Color.black;
        if (hilfe_text != System.String.Empty) UnityEngine.GUI.Label(new UnityEngine.Rect(45, 70, 420, 340), hilfe_text);
        UnityEngine.GUI.contentColor = UnityEngine.Color.white;

        if (UnityEngine.GUI.Button(new UnityEngine.Rect(150, 420, 200, 20), scriptLang._LANG("lang_quit"))) winHilfe = false;

    }

    /// <summary>
    /// Loads lang_pfad/hilfe/&lt;name&gt; as a text asset and turns carriage returns into line
    /// feeds, as Init_Briefing does.
    /// </summary>
    public void GetHilfeText(object was)
    {

        object eHilfeTextPfad = scriptLang.lang_pfad + "/hilfe/" + (string)was;

        UnityEngine.TextAsset eTextAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load((string)eHilfeTextPfad);
        hilfe_text = eTextAsset.text;
        hilfe_text = hilfe_text.Replace("\r", "\n");

    }
    // #### Hilfe ####

    // #### Hinweis ####
    public void Init_Hinweis(object nr)
    {
        UnityEngine.Debug.Log("hinweis: nr " + nr);

        // A notice already showing is kept, and highlights mode shows none, so a replay runs
        // without interruption.
        if (hinweis_nr > 0) return;
		if (mission_modus == "highlights") return;

		// The cursor is freed so the notice's buttons and text fields can be clicked.
		UnityEngine.Screen.lockCursor = false;

		hinweis_nr = (int) nr;

        // Highscore vorbereiten...
        hinweis_dateiname = System.String.Empty;

        // The profile file is read so the player name can prefill the highscore field. The score
        // is computed once here, so the dialog and the stored entry use the same value.
        Read_Profile();
        hinweis_hsname = profil_name[akt_profil];
        hinweis_hspunkte = Berechne_Punkte();

        has_focus = true;

    }

    /// <summary>
    /// The result notice 90 gets a 400 by 300 px window, all others 300 by 200. eventHinweis
    /// repeats this choice to place its buttons, so both must change together.
    /// </summary>
    public void GUI_Hinweis()
    {
        UnityEngine.GUI.skin = customSkin;

        int eBreite;
        int eHoehe;

        if (hinweis_nr == 90)
        {
            eBreite = 400;
            eHoehe = 300;
        }
        else
        {
            eBreite = 300;
            eHoehe = 200;
        }

        int eX = (UnityEngine.Screen.width - eBreite) / 2;
        int eY = (UnityEngine.Screen.height - eHoehe) / 2;

        UnityEngine.GUI.Window(23, new UnityEngine.Rect(eX, eY, eBreite, eHoehe), id => eventHinweis(), "");

    }

    /// <summary>
    /// Draws the notice in three parts: a centred title chosen by hinweis_nr, a body text, then the
    /// buttons that act on the notice and close it.
    /// </summary>
    public void eventHinweis()
    {
        UnityEngine.GUI.skin = customSkin;

        UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.MiddleCenter;

        switch (hinweis_nr)
        {
            case 1:
                UnityEngine.GUI.Label(new UnityEngine.Rect(10, 10, 280, 20), scriptLang._LANG("lang_mission_failed"));
                break;
            case 2:
                UnityEngine.GUI.Label(new UnityEngine.Rect(10, 10, 280, 20), scriptLang._LANG("lang_mission_failed"));
                break;
            case 5:
                UnityEngine.GUI.Label(new UnityEngine.Rect(10, 10, 280, 20), scriptLang._LANG("lang_mission_failed"));
                break;
            case 80:
                UnityEngine.GUI.Label(new UnityEngine.Rect(10, 10, 280, 20), scriptLang._LANG("lang_congratulations"));
                break;
            case 90:
                UnityEngine.GUI.Label(new UnityEngine.Rect(10, 10, 380, 20), scriptLang._LANG("lang_detonation_finished"));
                break;
        }

        // Assigning null makes GUI.skin return Unity's built-in skin, so the white label colour
        // below is set on that skin.
        UnityEngine.GUI.skin = null;
        UnityEngine.GUI.skin.label.normal.textColor = UnityEngine.Color.white;

        dynamic eTmpText;

        switch (hinweis_nr)
        {
            case 1:
                UnityEngine.GUI.Label(new UnityEngine.Rect(10, 40, 280, 120), scriptLang._LANG("lang_objects_outside"));
                break;
            case 2:
                UnityEngine.GUI.Label(new UnityEngine.Rect(10, 40, 280, 120), scriptLang._LANG("lang_hit_by_object"));
                break;
            case 5:

                eTmpText = scriptLang._LANG("lang_objects_out_target");
                UnityEngine.GUI.Label(new UnityEngine.Rect(10, 40, 280, 120), eTmpText);
                break;
            case 80:
                eTmpText = scriptLang._LANG("lang_solved_career");
                UnityEngine.GUI.Label(new UnityEngine.Rect(10, 40, 280, 120), eTmpText);
                break;
            case 90:
                // The result notice lists its lines left-aligned.
                UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.UpperLeft;

                if (mission_modus == "karriere")
                {

                    if (scriptZuender.erreichte_quote >= scriptZuender.mindest_quote)
                        eTmpText = scriptLang._LANG("lang_congratulations") + " " + profil_name[akt_profil] + " !\n" + scriptLang._LANG("lang_reach_quote") + "\n\n" + scriptLang._LANG("lang_next_career");
                    else
                        eTmpText = scriptLang._LANG("lang_sorrow") + " " + profil_name[akt_profil] + " !\n" + scriptLang._LANG("lang_not_reach_quote") + "\n\n" + scriptLang._LANG("lang_do_it_again");
                    
                    // In career mode the body depends on whether the quota reached the minimum,
                    // and it names the active profile read in Init_Hinweis.
                    UnityEngine.GUI.Label(new UnityEngine.Rect(10, 40, 380, 120), eTmpText);
                }

                if (mission_modus == "hs_spiel")
                {
                    UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.MiddleLeft;

                    // hs_spiel shows a score sheet in two columns, labels on the left and
                    // right-aligned amounts beside them. There is one line per term of
                    // Berechne_Punkte, then the total.
                    eTmpText = scriptLang._LANG("lang_percent:score") + " (x 1000)\n";
                    eTmpText = eTmpText + "- " + scriptLang._LANG("lang_used_typa") + " (x 100)\n";
                    eTmpText = eTmpText + "- " + scriptLang._LANG("lang_used_typb") + " (x 200)\n";
                    eTmpText = eTmpText + "- " + scriptLang._LANG("lang_used_typc") + " (x 500)\n";
                    eTmpText = eTmpText + "- " + scriptLang._LANG("lang_used_typd") + " (x 1000)\n";
                    eTmpText = eTmpText + scriptLang._LANG("lang_score") + ":";
                    UnityEngine.GUI.Label(new UnityEngine.Rect(10, 20, 200, 120), eTmpText);

                    UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.MiddleRight;

                    // The right column follows Berechne_Punkte line for line; the last line is the
                    // total stored in Init_Hinweis, not recomputed. Example: quota 3 and type 1
                    // count 5, used 2, with no other types, show 3000, 300 and a total of 2700.
                    eTmpText = (scriptZuender.erreichte_quote * 1000) + "\n";
                    eTmpText = eTmpText + ((scriptZuender.count_sprengstoff[1] - scriptZuender.used_sprengstoff[1]) * 100) + "\n";
                    eTmpText = eTmpText + ((scriptZuender.count_sprengstoff[2] - scriptZuender.used_sprengstoff[2]) * 200) + "\n";
                    eTmpText = eTmpText + ((scriptZuender.count_sprengstoff[3] - scriptZuender.used_sprengstoff[3]) * 500) + "\n";
                    eTmpText = eTmpText + ((scriptZuender.count_sprengstoff[4] - scriptZuender.used_sprengstoff[4]) * 1000) + "\n";
                    eTmpText = eTmpText + hinweis_hspunkte;
                    UnityEngine.GUI.Label(new UnityEngine.Rect(200, 20, 180, 120), eTmpText);

                }

                UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.MiddleLeft;

                UnityEngine.GUI.Label(new UnityEngine.Rect(10, 120, 380, 40), scriptLang._LANG("lang_filename_highlight"));
                // TextField returns the edited string each frame, limited to 20 characters; the
                // name is used only when an OK button is pressed.
                hinweis_dateiname = UnityEngine.GUI.TextField(new UnityEngine.Rect(10, 160, 280, 20), hinweis_dateiname, 20);

                // Nur Highscore-Spiel und wenn Punkte erreicht wurden:
                UnityEngine.Debug.Log("scriptData.build: " + scriptData.build);
                // The highscore name and list toggles appear only in hs_spiel with a score above 0
                // and a build other than 3.
                if (mission_modus == "hs_spiel" && hinweis_hspunkte > 0 && scriptData.build != 3)
                {

					UnityEngine.GUI.Label(new UnityEngine.Rect(10, 190, 380, 40), scriptLang._LANG("lang_username_highscore"));
                    hinweis_hsname = UnityEngine.GUI.TextField(new UnityEngine.Rect(10, 230, 100, 20), hinweis_hsname, 20);

                    UnityEngine.GUI.contentColor = UnityEngine.Color.white;
                    lokal_eintrag = UnityEngine.GUI.Toggle(new UnityEngine.Rect(120, 230, 120, 20), lokal_eintrag, scriptLang._LANG("lang_local_highscore"));
                    world_eintrag = UnityEngine.GUI.Toggle(new UnityEngine.Rect(240, 230, 200, 20), world_eintrag, scriptLang._LANG("lang_world_highscore"));


                }

                // In build 3 a label takes the place of the highscore fields.
                if (mission_modus == "hs_spiel" && scriptData.build == 3)
                    UnityEngine.GUI.Label(new UnityEngine.Rect(10, 190, 380, 40), scriptLang._LANG("lang_only_fullversion"));


                break;
        }

        UnityEngine.GUI.skin = customSkin;
        UnityEngine.GUI.contentColor = UnityEngine.Color.white;

        // Same size rule as GUI_Hinweis, needed here to place the buttons relative to the window.
        int eBreite;
        int eHoehe;

        if (hinweis_nr == 90)
        {
            eBreite = 400;
            eHoehe = 300;
        }
        else
        {
            eBreite = 300;
            eHoehe = 200;
        }

        UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.MiddleCenter;

        // Failure notices 1, 2 and 5 reset all objects on OK before closing.
        if (hinweis_nr >= 1 && hinweis_nr <= 5)
        {
            if (UnityEngine.GUI.Button(new UnityEngine.Rect((eBreite - 100) / 2, eHoehe - 30, 100, 20), scriptLang._LANG("lang_ok")))
            {
                switch (hinweis_nr)
                {
                    case 1:
                        scriptZuender.Reset_All();
                        break;
                    case 2:
                        scriptZuender.Reset_All();
                        break;
                    case 5:
                        scriptZuender.Reset_All();
                        break;
                }

                hinweis_nr = 0;

            }
        }

        // Notice 80 only closes.
        if (hinweis_nr == 80 && UnityEngine.GUI.Button(new UnityEngine.Rect((eBreite - 100) / 2, eHoehe - 30, 100, 20), scriptLang._LANG("lang_ok"))) hinweis_nr = 0;

        // Result notice: each button saves the highlight if a name was typed, then closes the
        // notice. Career success also records progress, and the next-mission button moves on.
        if (hinweis_nr == 90)
        {
            if (mission_modus == "karriere")
            {
                if (scriptZuender.erreichte_quote >= scriptZuender.mindest_quote)
                {

                    // Endlos spielen...
                    if (UnityEngine.GUI.Button(new UnityEngine.Rect(10, eHoehe - 30, 100, 20), scriptLang._LANG("lang_ok")))
                    {
                        Update_Karriere();
                        Speicher_Highlight();
                        hinweis_nr = 0;

                    }

                    // hinweis_nr is cleared before Naechste_Mission because Init_Hinweis ignores
                    // calls while a notice is open; this lets the last mission still show notice
                    // 80.
                    if (UnityEngine.GUI.Button(new UnityEngine.Rect(eBreite - 150, eHoehe - 30, 140, 20), scriptLang._LANG("lang_next_mission")))
                    {
                        Update_Karriere();
                        Speicher_Highlight();
                        hinweis_nr = 0;
                        Naechste_Mission();
                    }
                }
                else // erreichte_quote < mindest_quote
                {
                    // Below the minimum only the highlight is saved, and the profile stays
                    // unchanged.
                    if (UnityEngine.GUI.Button(new UnityEngine.Rect((eBreite - 100) / 2, eHoehe - 30, 100, 20), scriptLang._LANG("lang_ok")))
                    {
                        Speicher_Highlight();
                        hinweis_nr = 0;
                    }
                }
            }

            if (mission_modus == "hs_spiel")
            {
                if (UnityEngine.GUI.Button(new UnityEngine.Rect((eBreite - 100) / 2, eHoehe - 30, 100, 20), scriptLang._LANG("lang_ok")))
                {
                    // An empty name or a zero score skips both lists, but the highlight is still
                    // saved.
                    if (hinweis_hspunkte > 0 && hinweis_hsname != System.String.Empty)
                    {
                        if (lokal_eintrag) scriptHighscore.HS_Make_Eintrag("mission_" + mission_nr, hinweis_hsname, hinweis_hspunkte);
                        // The world entry runs as a coroutine on the highscore component and takes
                        // the mission number, not the mission_ key used for the local list.
                        if (world_eintrag) scriptHighscore.StartCoroutine(scriptHighscore.HS_WorldEintrag(mission_nr, hinweis_hsname, hinweis_hspunkte));

                    }

                    Speicher_Highlight();
                    hinweis_nr = 0;
                }
            }

        }

    }

    /// <summary>
    /// Saves the current setup as a highlight when a name was typed. Example: mission 3 and name
    /// test give m03_test.hil.
    /// </summary>
    public void Speicher_Highlight()
    {

        if (hinweis_dateiname != System.String.Empty)
        {
            string filename = "m" + mission_nr.ToString("d2") + "_" + hinweis_dateiname + ".hil";
            UnityEngine.Debug.Log("Speichere Highlight: " + filename);

            scriptZuender.Save_Spielstand(filename);
        }

    }
    // #### Hinweis ####

    // #### Videoplayer ####

    public void Video_Play()
    {
        // Example: with camera 2 active, the stored line is video_player;2;, which Make_Action
        // runs after the next Start.
        Set_Next_Action("video_player;" + akt_kamera + ";");
        // The mode is stored in PlayerPrefs, so the next Start reads highlights and shows only the
        // replay controls.
        UnityEngine.PlayerPrefs.SetString("modus", "highlights");

        // Reset_All is called last, after the action and the mode are stored.
        scriptZuender.Reset_All();
    }

    /// <summary>
    /// Stops by starting ZuenderScript's Reset_Objekte coroutine with false as its argument.
    /// </summary>
    public void Video_Stop()
    {

        scriptZuender.StartCoroutine(scriptZuender.Reset_Objekte(false));

    }

    /// <summary>
    /// Moves the player to a viewpoint: 1 to 3 are scene cameras under kameras, and 4 is the pose
    /// saved by Video_SetzeKamera. Other numbers only set akt_kamera.
    /// </summary>
    public void Video_Kamera(object nr)
    {
        // Stored first, so Video_Play records the chosen camera even if its object is missing.
        akt_kamera = (int) nr;

        if ((int) nr >= 1 && (int) nr <= 3)
        {

            // Finds the child named by the number under kameras by path, e.g. kameras/2.
            UnityEngine.GameObject eCam = UnityEngine.GameObject.Find("kameras/" + nr);

            if (eCam != null)
            {

                UnityEngine.GameObject eObj = UnityEngine.GameObject.Find("First Person Controller");
                eObj.transform.position = eCam.transform.position;

                UnityEngine.Vector3 v = eObj.transform.position;
                v.y = eObj.transform.position.y + 1;
                eObj.transform.position = v;

                eObj.transform.rotation = eCam.transform.rotation;
                // Both the player body and Main Camera turn toward spreng_objekt, so the target is
                // centred whatever the marker's own rotation.
                eObj.transform.LookAt(UnityEngine.GameObject.Find("spreng_objekt").transform);
                UnityEngine.GameObject.Find("Main Camera").transform.LookAt(UnityEngine.GameObject.Find("spreng_objekt").transform);
            }

        }

        if ((int) nr == 4)
        {

            // A zero position means no camera was saved yet.
            if (save_pos_kamera == new UnityEngine.Vector3(0, 0, 0)) return;

            UnityEngine.GameObject eObj = UnityEngine.GameObject.Find("First Person Controller");
            eObj.transform.position = save_pos_kamera;
            eObj.transform.rotation = save_rot_kamera;

            UnityEngine.Vector3 v = eObj.transform.position;
            v.y = eObj.transform.position.y + 1;
            eObj.transform.position = v;

            // Subtracting 180 here undoes the 180 already subtracted in Video_SetzeKamera, so the
            // original heading returns. Example: saved at 30 degrees, stored as 210, restored to
            // 30.
            v = eObj.transform.rotation.eulerAngles;
            v.y = eObj.transform.rotation.eulerAngles.y - 180;
            var q = eObj.transform.rotation;
            q.eulerAngles = v;
            eObj.transform.rotation = q;

        }

        UnityEngine.Debug.Log("Video_Kamera: " + nr);

    }

    /// <summary>
    /// Saves the current player pose as camera 4. The heading is stored turned by 180 degrees,
    /// which Video_Kamera reverses.
    /// </summary>
    public void Video_SetzeKamera()
    {

        UnityEngine.GameObject eObj = UnityEngine.GameObject.Find("First Person Controller");
        save_pos_kamera = eObj.transform.position;
        save_rot_kamera = eObj.transform.rotation;

        UnityEngine.Vector3 v = save_rot_kamera.eulerAngles;
        v.y = save_rot_kamera.eulerAngles.y - 180;
        save_rot_kamera.eulerAngles = v;

    }


    /// <summary>
    /// A replay exists when save/replay can be opened and a line read; any exception counts as no
    /// replay.
    /// </summary>
    public void Check_Replay()
    {
        existReplay = false;

        try
        {

            StreamReader r = new StreamReader("save/replay");

            string zeile = r.ReadLine();

            r.Close();

            existReplay = true;

        }
        catch (Exception)
        {


            existReplay = false;
        }


    }

    // #### Videoplayer ####

    // #### Leiste - Icons ####

    public void GUI_LeisteIcons()
    {

        // Drawing uses Unity's built-in skin until the last line switches back to customSkin.
        UnityEngine.GUI.skin = null;

        int xMax = UnityEngine.Screen.width;
        int yMax = UnityEngine.Screen.height;

        // All icons are 100 px squares except the video player, which is 200 px wide.
        // Update_LeisteIcons tests the same rectangles, so positions must change in both.
        int w = 100;

        float f;
        UnityEngine.Color c;

        // Explosive icons fill the right edge from the top, from type 1 at y 0 to type 4 at y 300.
        for (int i = 0; i <= 3; i = i + 1)
        {
            checked
            {

                int y = i * w;

                // Unselected types are drawn at half opacity and the selected one fully opaque, by
                // changing the alpha of GUI.color.
                f = 0.5f;
                c = UnityEngine.GUI.color;
                c.a = f;
                UnityEngine.GUI.color = c;

                if (sel_sprengstoff == (i + 1)) {
                    f = 1;
                    c = UnityEngine.GUI.color;
                    c.a = f;
                    UnityEngine.GUI.color = c;
                }

                // A type with count 0 is not drawn and its slot stays empty; the number drawn on
                // an icon is the used count.
                if (scriptZuender.count_sprengstoff[i + 1] > 0)
                {
                    UnityEngine.GUI.Label(new UnityEngine.Rect(xMax - w, y, w, w), bmpSprengstoff[i]);
                    customSkin.customStyles[0].normal.textColor = UnityEngine.Color.white;
                    UnityEngine.GUI.Label(new UnityEngine.Rect(xMax - w, y + w - 50, w, 30), scriptZuender.used_sprengstoff[i + 1].ToString(), customSkin.customStyles[0]);
                }

            }
        }

        f = 1.0f;
        c = UnityEngine.GUI.color;
        c.a = f;
        UnityEngine.GUI.color = c;

        // Tool icons appear only with a free cursor and outside highlights mode. The bottom row
        // holds, from the right, alpha, load, save, reset and pult. The left edge has video and
        // camera at the bottom with briefing, portals and highscore above, and end and help sit at
        // the top left.
        if (!UnityEngine.Screen.lockCursor && mission_modus != "highlights")
        {

            int n = 0;
            if (alphaStatus) n = 1;
            // bmpAlpha[1] is drawn while the object is opaque, bmpAlpha[0] while it is half
            // transparent.
            UnityEngine.GUI.Label(new UnityEngine.Rect(xMax - w, yMax - w, w, w), bmpAlpha[n]);
            UnityEngine.GUI.Label(new UnityEngine.Rect(xMax - w * 4, yMax - w, w, w), bmpReset);

            UnityEngine.GUI.Label(new UnityEngine.Rect(xMax - w * 3, yMax - w, w, w), bmpSpeichern);
            UnityEngine.GUI.Label(new UnityEngine.Rect(xMax - w * 2, yMax - w, w, w), bmpLaden);
            UnityEngine.GUI.Label(new UnityEngine.Rect(xMax - w * 5, yMax - w, w, w), bmpPult);
            if (existReplay)
            {
                UnityEngine.GUI.Label(new UnityEngine.Rect(0, yMax - w, w * 2, w), bmpVideoPlayer);
                UnityEngine.GUI.Label(new UnityEngine.Rect(w * 2, yMax - w, w, w), bmpSpielerKamera);
            }
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 0, w, w), bmpEnde);
            UnityEngine.GUI.Label(new UnityEngine.Rect(w, 0, w, w), bmpHilfe);
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, yMax - w * 3, w, w), bmpBriefing);

            if (portal != null && portal.Length > 1) UnityEngine.GUI.Label(new UnityEngine.Rect(0, yMax - w * 2, w, w), bmpPortale);
            if (mission_modus == "hs_spiel") UnityEngine.GUI.Label(new UnityEngine.Rect(0, yMax - w * 4, w, w), bmpHighscore);

        }

        // Highlights mode shows just the video player and the end icon, even with the cursor
        // locked.
        if (mission_modus == "highlights")
        {
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, yMax - w, w*2, w), bmpVideoPlayer);
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 0, w, w), bmpEnde);
        }

        // The quota panel at the top right shows the current destruction percentage, and in career
        // mode the minimum as well.
        UnityEngine.GUI.Label(new UnityEngine.Rect(xMax - w*2, 0, w, w), bmpQuote);

        UnityEngine.GUI.contentColor = UnityEngine.Color.black;
        UnityEngine.GUI.Label(new UnityEngine.Rect(xMax - w * 2, 15, w, 40), scriptZuender.quote_zerstoert + " %", customSkin.customStyles[0]);
        UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.MiddleCenter;
        if (mission_modus == "karriere") UnityEngine.GUI.Label(new UnityEngine.Rect(xMax - w * 2, 70, w, 20), scriptZuender.mindest_quote + " %");

        UnityEngine.GUI.skin = customSkin;

    }

    /// <summary>
    /// Finds which icon region holds the pointer, then acts on it when Fire1 is pressed this frame.
    /// The tests run in order, and a later match overwrites an earlier one.
    /// </summary>
    public void Update_LeisteIcons()
    {
        if (!leisteIcons) return;

        int xMax = UnityEngine.Screen.width;
        int yMax = UnityEngine.Screen.height;

        int w = 100;

        string tmpAction = System.String.Empty;

        if (UnityEngine.Screen.lockCursor)
        {
        }

        if (MausRect(new UnityEngine.Rect(xMax - w, yMax - w, w, w))) tmpAction = "alpha";

        for (int i = 0; i <= 3; i = i + 1)
        {
            checked
            {
                // Explosive regions count only for types with a count above 0, as with the drawn
                // icons.
                int y = i * w;
                // Sprengstoff wählen
                if (MausRect(new UnityEngine.Rect(xMax - w, y, w, w)) && scriptZuender.count_sprengstoff[i+1]>0) tmpAction = "sprengstoff" + (i + 1);

            }
        }
        if (MausRect(new UnityEngine.Rect(xMax - w * 4, yMax - w, w, w))) tmpAction = "reset";
        if (MausRect(new UnityEngine.Rect(xMax - w * 3, yMax - w, w, w))) tmpAction = "save";
        if (MausRect(new UnityEngine.Rect(xMax - w * 2, yMax - w, w, w))) tmpAction = "load";
        if (MausRect(new UnityEngine.Rect(xMax - w * 5, yMax - w, w, w))) tmpAction = "pult";
        if (existReplay && MausRect(new UnityEngine.Rect(0, yMax - w, w * 2, w))) tmpAction = "video";
        if (MausRect(new UnityEngine.Rect(w * 2, yMax - w, w, w))) tmpAction = "spieler_kamera";
        if (MausRect(new UnityEngine.Rect(0, 0, w, w))) tmpAction = "ende";
        if (MausRect(new UnityEngine.Rect(w, 0, w, w))) tmpAction = "hilfe";
        if (MausRect(new UnityEngine.Rect(0, yMax - w * 3, w, w))) tmpAction = "briefing";
        if (MausRect(new UnityEngine.Rect(0, yMax - w * 2, w, w))) tmpAction = "portale";
        if (MausRect(new UnityEngine.Rect(0, yMax - w * 4, w, w)) && mission_modus == "hs_spiel") tmpAction = "highscores";
        

        // In highlights mode every region except video and end is ignored, matching what
        // GUI_LeisteIcons draws there.
        if (mission_modus == "highlights")
        {

            if (tmpAction != "video" && tmpAction != "ende") tmpAction = System.String.Empty;

        }

        // GetButtonDown is true only in the frame the button goes down, so one click triggers one
        // action.
        if (UnityEngine.Input.GetButtonDown("Fire1") && tmpAction != System.String.Empty)
        {
            if (tmpAction == "alpha")
            {

                // The toggle needs spreng_objekt. If it is missing, only a log line is written and
                // alphaStatus stays as it was.
                UnityEngine.GameObject eObj = UnityEngine.GameObject.Find("spreng_objekt");
                if (eObj != null)
                    if (alphaStatus)
                    {
                        alphaStatus = false;
                        scriptZuender.Opacity(eObj.transform, 0.5f);
                    }
                    else
                    {
                        alphaStatus = true;
                        scriptZuender.Opacity(eObj.transform, 1.0f);
                    }
                else
                    UnityEngine.Debug.Log("spreng_objekt nicht gefunden !!!");
            }

			// The length check keeps Substring from failing on shorter names such as save.
			// sprengstoff has 11 letters, so the digit is at index 11.
			if(tmpAction.Length >= 11)
			{
	            if (tmpAction.Substring(0, 11) == "sprengstoff")
	            {
	                checked
	                {
	                    // Example: sprengstoff3 gives 3, and the count is checked again before the
	                    // type is selected.
	                    int xNr = UnityScript.Lang.UnityBuiltins.parseInt(tmpAction.Substring(11,1));

	                    if (scriptZuender.count_sprengstoff[xNr] > 0)  sel_sprengstoff = xNr;
	                }
	            }
			}

            if (tmpAction == "reset")
            {
                UnityEngine.Debug.Log("Reset Objekte");
                scriptZuender.Reset_All();
            }

            // The video icon holds several buttons. Their positions come from a 512 by 256 layout
            // scaled by 100/256 to the 200 by 100 icon as drawn.
            if (tmpAction == "video")
            {
                checked
                {

                    UnityEngine.Debug.Log("video");

                    int objBtnX = 0;
                    int objBtnY = yMax - w;

                    // Example: Play covers x 15 to 81 and y yMax-85 to yMax-54, from 40, 170 and
                    // 80 times 0.390625, truncated.
                    float objFactor = (float)w / 256;
                    float objFactor_Y = (float)w / 256;

                    // Play-Button
                    int x = (int)(objBtnX + 40 * objFactor);
                    int y = (int)(objBtnY + 40 * objFactor_Y);

                    int eBreite = (int)(170 * objFactor);
                    int eHoehe = (int)(80 * objFactor_Y);

                    if (MausRect(new UnityEngine.Rect(x, y, eBreite, eHoehe)))
                    {
                        UnityEngine.Debug.Log("Play");
                        Video_Play();

                    }

                    // Stop-Button
                    x = (int)(objBtnX + 40 * objFactor);
                    // Stop sits below Play with the same size, starting at y yMax-46.
                    y = (int)(objBtnY + 140 * objFactor_Y);

                    if (MausRect(new UnityEngine.Rect(x, y, eBreite, eHoehe)))
                    {
                        UnityEngine.Debug.Log("stop");
                        Video_Stop();

                    }

                    // Kamera 1
                    x = (int)(objBtnX + 302 * objFactor);
                    y = (int)(objBtnY + 66 * objFactor_Y);

                    // The camera buttons are smaller, 33 by 31 px, in a two-by-two grid: 1 and 2
                    // above, 3 and S below.
                    eBreite = (int)(87 * objFactor);
                    eHoehe = (int)(80 * objFactor_Y);

                    if (MausRect(new UnityEngine.Rect(x, y, eBreite, eHoehe)))
                    {
                        UnityEngine.Debug.Log("1");
                        Video_Kamera(1);
                    }

                    // Kamera 2
                    x = (int)(objBtnX + 390 * objFactor);
                    y = (int)(objBtnY + 68 * objFactor_Y);

                    if (MausRect(new UnityEngine.Rect(x, y, eBreite, eHoehe)))
                    {
                        UnityEngine.Debug.Log("2");
                        Video_Kamera(2);
                    }

                    // Kamera 3
                    x = (int)(objBtnX + 303 * objFactor);
                    y = (int)(objBtnY + 152 * objFactor_Y);

                    if (MausRect(new UnityEngine.Rect(x, y, eBreite, eHoehe)))
                    {
                        UnityEngine.Debug.Log("3");
                        Video_Kamera(3);
                    }

                    // Kamera S
                    x = (int)(objBtnX + 390 * objFactor);
                    y = (int)(objBtnY + 152 * objFactor_Y);

                    if (MausRect(new UnityEngine.Rect(x, y, eBreite, eHoehe)))
                    {
                        UnityEngine.Debug.Log("S");
                        Video_Kamera(4);
                    }
                }
            }

            // Saving the camera pose does not depend on existReplay, so it works whenever the
            // click lands in that region.
            if (tmpAction == "spieler_kamera") Video_SetzeKamera();

            if (tmpAction == "save") Init_Mission_Speichern();

            if (tmpAction == "load") Init_Mission_Laden();

            if (tmpAction == "pult") Init_Zuendkasten();

            if (tmpAction == "ende") Mission_Ende();

            if (tmpAction == "portale") Init_Portale();

            if (tmpAction == "hilfe") Init_Hilfe();

            if (tmpAction == "highscores") scriptHighscore.HS_Zeigen("mission_" + mission_nr, 1);

            if (tmpAction == "briefing") Init_Briefing();


        }

        // Hovering over any icon sets focus, even without a click.
        if (tmpAction != System.String.Empty) has_focus = true;
    }

    // #### Menue-Icons ####

    public void Init_Mission_Speichern()
    {
        // Clears the name field and opens the save dialog, which OnGUI then shows instead of the
        // icon bar.
        UnityEngine.Debug.Log("Init_Mission_Speichern()");
        has_focus = true;
        mission_datei_eingabe = System.String.Empty;
        winMissionSpeichern = true;
    }

    /// <summary>
    /// A 600 by 300 px window with id 21, which the load dialog shares; only one of them is drawn
    /// at a time.
    /// </summary>
    public void GUI_Mission_Speichern()
    {
        UnityEngine.GUI.skin = customSkin;

        int eBreite = 600;
        int eHoehe = 300;
        int eX = (UnityEngine.Screen.width - eBreite) / 2;
        int eY = (UnityEngine.Screen.height - eHoehe) / 2;

        string eWinTitle = "";

        UnityEngine.GUI.Window(21, new UnityEngine.Rect(eX, eY, eBreite, eHoehe), id => eventMissionSpeichern(), eWinTitle);
    }

    public void eventMissionSpeichern()
    {
        UnityEngine.GUI.Label(new UnityEngine.Rect(10, 10, 580, 20), scriptLang._LANG("lang_filename_mission") + ":");

        // The text field is drawn centred with Unity's built-in skin, then customSkin is restored
        // for the buttons.
        UnityEngine.GUI.skin = null;
        UnityEngine.GUI.skin.textField.alignment = UnityEngine.TextAnchor.MiddleCenter;
        // Names are limited to 40 characters.
        mission_datei_eingabe = UnityEngine.GUI.TextField(new UnityEngine.Rect(30, 80, 540, 40), mission_datei_eingabe, 40);

        UnityEngine.GUI.skin = customSkin;

        if (UnityEngine.GUI.Button(new UnityEngine.Rect(10, 300 - 50, 120, 40), scriptLang._LANG("lang_cancel"))) winMissionSpeichern = false;
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(470, 300 - 50, 120, 40), scriptLang._LANG("lang_save")))
        {
            object aktLadungen = scriptZuender.anzahl_ladung;
            UnityEngine.Debug.Log("speichern ... anzahl_ladung: " + aktLadungen);

            // Example: mission 3 and name bridge give m03_bridge.txt; Init_Mission_Laden lists
            // files by that m03 prefix and txt ending.
            string tmpDatei = "m" + mission_nr.ToString("d2") + "_" + mission_datei_eingabe.ToString() + ".txt";
            UnityEngine.Debug.Log("Speichern: " + tmpDatei);
            scriptZuender.Save_Spielstand(tmpDatei);

            winMissionSpeichern = false;
        }

    }

    public void Init_Mission_Laden()
    {
        UnityEngine.Debug.Log("Init_Mission_Laden()");

        // Datei-Namen holen
        mission_file = new string[1000];
        // mission_file has just been replaced, so entries from an earlier opening do not linger.
        mission_count = 0;

        DirectoryInfo info;
        // The Windows player reads ./save and other platforms read save; both are relative to the
        // working directory.
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer) info = new DirectoryInfo("./save");
        else info = new DirectoryInfo("save");

        FileSystemInfo[] fileInfo = info.GetFileSystemInfos();
        UnityEngine.Debug.Log("infos: " + fileInfo.Length);

        for (int i = 0; i < fileInfo.Length; i = i + 1)
        {

            string tmpFilename = fileInfo[i].Name;

            UnityEngine.Debug.Log("FileName: " + tmpFilename);

            // Only names ending in txt count, which leaves out .hil highlights, replay and
            // next_action.
            if (tmpFilename.Substring(tmpFilename.Length - 3) == "txt")
            {

                // The first three characters must match m plus the two-digit mission number, so
                // saves from other missions are hidden.
                if (tmpFilename.Substring(0, 3) == "m" + mission_nr.ToString("d2"))
                {

                    UnityEngine.Debug.Log("datei: " + tmpFilename);
                    // Counting before storing puts the first match at index 1.
                    mission_count = (int) mission_count + 1;
                    mission_file[(int) mission_count] = tmpFilename;

                    int tmpNumber = UnityScript.Lang.UnityBuiltins.parseInt(tmpFilename.Substring(1, 2));
                }
            }
        }

        seiteLaden = 1;
        // Pages hold ten entries each, rounded up. Example: 23 files give 3 pages. With no files
        // there is still one empty page, so the arrows stay on page 1.
        seiteLadenMax = (int) mission_count / 10;
        if (((int) mission_count % 10) > 0 || (int) mission_count == 0) ++seiteLadenMax;
        UnityEngine.Debug.Log("Seiten: " + seiteLadenMax);

        has_focus = true;
        winMissionLaden = true;
    }

    /// <summary>
    /// A 600 by 500 px window with the translated title.
    /// </summary>
    public void GUI_Mission_Laden()
    {
        UnityEngine.GUI.skin = customSkin;

        int eBreite = 600;
        int eHoehe = 500;
        int eX = (UnityEngine.Screen.width - eBreite) / 2;
        int eY = (UnityEngine.Screen.height - eHoehe) / 2;

        string eWinTitle = (string)scriptLang._LANG("lang_load_mission");

        UnityEngine.GUI.Window(21, new UnityEngine.Rect(eX, eY, eBreite, eHoehe), id => eventMissionLaden(), eWinTitle);
    }

    public void eventMissionLaden()
    {

        string tmpStr = (string)scriptLang._LANG("lang_select_mission");
        UnityEngine.GUI.Label(new UnityEngine.Rect(10, 10, 580, 20), tmpStr + ":");

        checked
        {
            UnityEngine.GUI.skin.button.alignment = UnityEngine.TextAnchor.MiddleLeft;

            for (int i = 1; i <= 10; i++)
            {

                // Example: page 2, row 3 shows entry 13.
                int tmpNr = (seiteLaden - 1) * 10 + i;
                // Rows past the last file show an empty name, and clicking one loads nothing.
                string tmpInfo = (tmpNr + ". ") + mission_file[tmpNr];

                if (UnityEngine.GUI.Button(new UnityEngine.Rect(10, 40 + (i - 1) * 40, 580, 30), tmpInfo) && mission_file[tmpNr] != null)
                {
                    UnityEngine.Debug.Log("Lade_Mission: " + mission_file[tmpNr]);
                    scriptZuender.Load_Spielstand(mission_file[tmpNr]);
                    winMissionLaden = false;

                }

            }

            UnityEngine.GUI.skin.button.alignment = UnityEngine.TextAnchor.MiddleCenter;

            // The arrows wrap: back on page 1 goes to the last page, and forward on the last page
            // goes to page 1.
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(10, 440, 50, 30), "<"))
            {
                if (seiteLaden > 1) seiteLaden = seiteLaden - 1;
                else seiteLaden = seiteLadenMax;
            }

            if (UnityEngine.GUI.Button(new UnityEngine.Rect(540, 440, 50, 30), ">"))
            {
                if (seiteLaden < seiteLadenMax) seiteLaden = seiteLaden + 1;
                else seiteLaden = 1;
            }

            if (UnityEngine.GUI.Button(new UnityEngine.Rect(240, 500 - 50, 120, 40), scriptLang._LANG("lang_cancel"))) winMissionLaden = false;
        }
    }
    // #### Menue-Icons ####


    // #### Portale ####

    public void Hole_Portale()
    {

        // Portals are the children of an object named portale. Without it, portal stays null and
        // the portal features stay off.
        UnityEngine.GameObject objPortale = UnityEngine.GameObject.Find("portale");

        if (objPortale != null)
        {

            UnityEngine.Debug.Log("Hole Portale Anzahl: " + objPortale.transform.childCount);

            portal = new UnityEngine.GameObject[objPortale.transform.childCount];

            int i = 0;
            foreach (UnityEngine.Transform child in objPortale.transform)
            {

                UnityEngine.Debug.Log("Portal: " + child.name);
                portal[i] = child.gameObject;
                // Their renderers are switched off, so the markers are invisible while their
                // transforms still serve as targets.
                child.gameObject.renderer.enabled = false;

                i++;
            }

        }

    }

    // #### Kameras ####

    public void Hole_Kameras()
    {

        // Same pattern for camera markers under kameras. Video_Kamera finds them again by path
        // rather than through this array.
        UnityEngine.GameObject objKameras = UnityEngine.GameObject.Find("kameras");

        // Vorbereiten

        if (objKameras != null)
        {

            UnityEngine.Debug.Log("Hole Kamera Anzahl: " + objKameras.transform.childCount);

            kamera = new UnityEngine.GameObject[objKameras.transform.childCount];

            int i = 0;
            foreach (UnityEngine.Transform child in objKameras.transform)
            {

                UnityEngine.Debug.Log("kamera: " + child.name);
                kamera[i] = child.gameObject;
                child.gameObject.renderer.enabled = false;

                i++;
            }

        }

    }



    // #### Kameras ####


    // #### Szene ####

    public void Setze_Kamera(object nr)
    {

        // The index is 0-based into the kamera array. The player takes the marker's pose turned by
        // 180 degrees, with no change in height.
        UnityEngine.GameObject eObj = UnityEngine.GameObject.Find("First Person Controller");
        eObj.transform.position = kamera[(int) nr].transform.position;
        eObj.transform.rotation = kamera[(int) nr].transform.rotation;

        UnityEngine.Vector3 v = eObj.transform.rotation.eulerAngles;
        v.y = eObj.transform.rotation.eulerAngles.y - 180;
        var q = eObj.transform.rotation;
        q.eulerAngles = v;
        eObj.transform.rotation = q;

    }

    // #### Szene ####

    // #### allgemeine hilfs-Funktionen ####
    public bool MausRect(UnityEngine.Rect r)
    {
        // Input.mousePosition counts y from the bottom and GUI rectangles count from the top; with
        // height 600, a mouse y of 550 becomes 50.
        float xPos = UnityEngine.Input.mousePosition.x;
        float yPos = UnityEngine.Mathf.Abs(UnityEngine.Input.mousePosition.y - UnityEngine.Screen.height);

        // Edges are excluded, so a point exactly on a border counts as outside.
        if (xPos > r.x && xPos < r.x + r.width && yPos > r.y && yPos < r.y + r.height) return true;
        else return false;
    }
    // #### allgemeine hilfs-Funktionen ####
}
