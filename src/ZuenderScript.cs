/*
 * Runs one demolition mission in a Unity scene. Start reads the mission's settings from a
 * MissionData component and prepares ground, skybox, sound and scenery. It then records every leaf
 * object under "spreng_objekt" into parallel 1-based arrays indexed up to count, which the
 * physics, reset, scoring and check code all iterate. The player places charges by a ray from the
 * screen centre; each charge is a sphere named "sprengstoff" plus its number, and its type,
 * circuit, position and parent are stored at that same number. Haupt_Zuendung fires circuits 1 to
 * 5 in turn, after which Update polls Get_Punkte, the target area and player hits until
 * Sprengung_Fertig ends the blast. Collaborators are reached through dynamic and string-named
 * components, so their members resolve only at run time.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.IO;
using System;
using Random = UnityEngine.Random;

/// <summary> Zuender Script 
/// Zuender.cs
/// 
/// Steuert den Spieler in den einzelnen
/// Missionen. Alle Sprengungen werden hier
/// geregelt, Staubwolken, etc.
/// </summary>
[System.Serializable]
public class ZuenderScript : MonoBehaviour
{ 
    // Farbige Schatten Blur Effekt
    private float blurEnde;
    /// <summary>
    /// The camera's "BlurEffect" component. Each circuit that fires switches it on for half a
    /// second. blurEnde holds the Time.time at which Update switches it off again; zero means it
    /// was never set.
    /// </summary>
    private dynamic funcBlur;

    private TextAsset mission_ini;
    /// <summary>
    /// alpha_shader is used for the target area, the horizon planes and Opacity so that colour
    /// alpha takes effect; diffuse_shader is used for rubble blocks and joint markers.
    /// </summary>
    private Shader alpha_shader = Shader.Find("Transparent/Diffuse");
    private Shader diffuse_shader = Shader.Find("Diffuse");
    /// <summary>
    /// Prefabs assigned in the Inspector. bomben_staubwolke serves both dust cloud kinds,
    /// feuer_wolke the fire cloud, and truemmer the concrete rubble block in Make_Truemmer.
    /// </summary>
    public GameObject bomben_staubwolke;
    public GameObject feuer_wolke;
    public GameObject truemmer;
    public GameObject truemmer_cube1;
    /// <summary>
    /// Counts rubble blocks, which are named "truemmer1" to "truemmerN". Remove_Truemmer and
    /// Sprengung_Fertig find them only through these names, so the counter and the names must stay
    /// in step.
    /// </summary>
    private int truemmer_teile = 0;
    /// <summary>
    /// Upper bound for the "swolke_" name lookup in Count_Staubwolken, which overwrites it with the
    /// number of objects still found.
    /// </summary>
    private int anz_staubwolken = 0;
    private int anz_real_staubwolken = 0;
    private float timer_count_staubwolken = 0.0f;
    /// <summary>
    /// Texture laid onto every concrete rubble block.
    /// </summary>
    private Texture2D truemmer_tex = (Texture2D)Resources.Load("tex/3c");

// *********************************************
// Daten zum Resetten der Bauwerke

    private dynamic xPos;
    /// <summary>
    /// Both are set on each OnGUI call to a point 260 pixels left of the right screen edge and 180
    /// pixels above the bottom.
    /// </summary>
    private dynamic yPos;

    /// <summary>
    /// Parallel arrays describing the recorded building parts. Make_Array fills slots 1 to count
    /// and leaves slot 0 empty, so at most 999 parts fit.
    /// </summary>
    private Vector3[] save_pos = new Vector3[1000];
	/// <summary>
	/// Position seen at the previous Get_Punkte call, used to decide whether a part still moves.
	/// Reset_Objekte sets it back to save_pos.
	/// </summary>
	private Vector3[] last_pos = new Vector3[1000];
    private Quaternion[] save_rot = new Quaternion[1000];
    /// <summary>
    /// Get_Material searches these names for a part's material; with duplicate names the first slot
    /// wins.
    /// </summary>
    private string[] save_name = new string[1000];
    private GameObject[] save_obj = new GameObject[1000];
    /// <summary>
    /// One of "beton", "holz" or "stahl", taken from the name prefix most recently seen while
    /// Make_Array walks the hierarchy.
    /// </summary>
    private string[] save_mat = new string[1000];
	private int[] save_render_queue = new int[1000];
	private int[] save_zustand = new int[1000];
    /// <summary>
    /// Mass of each part: the x, y and z sizes of its mesh bounds multiplied and truncated to int,
    /// or 1 without a MeshFilter. For example, a 2 by 3 by 0.5 mesh gives 3. gesamt_masse is their
    /// sum and the denominator of the destruction quota.
    /// </summary>
    private int[] save_masse = new int[1000];
    private int gesamt_masse = 0;
    /// <summary>
    /// Carries the material prefix between parts during the Make_Array walk. Start sets it to
    /// "beton" first, so a part with no prefix on its path counts as concrete.
    /// </summary>
    private string material = "";
    /// <summary>
    /// Number of recorded parts and the upper bound of every loop over save_obj.
    /// </summary>
    private int count = 0;

// *********************************************

private float timerQuote = 0.0f;
/// <summary>
/// timerQuote stays zero until ignition has finished. From then on, Update calls Get_Punkte
/// whenever Time.time passes it and moves it one second further, so the quota is refreshed about
/// once a second.
/// </summary>
public int quote_zerstoert = 0;		// Wieviel % zerstoert
/// <summary>
/// Highest quota Get_Punkte has returned so far; it only ever rises.
/// </summary>
public int erreichte_quote = 0;		// Zusaetzliche Info falls nicht Quote erricht wird
/// <summary>
/// Highest charge number handed out. Removed charges leave gaps, so loops over 1 to anzahl_ladung
/// look each name up and skip the missing ones; ignition refuses to start while it is zero.
/// </summary>
public int anzahl_ladung = 0;

// *********************************************
// Zielflaeche

private int ziel_x = 0;				// Breite und Laenge
/// <summary>
/// Half the width and depth of the target area, truncated to int. For example, an area 9.6 wide
/// gives 4. A value of zero in ziel_x switches Check_Zielflaeche off.
/// </summary>
private int ziel_z = 0;
private float timer_zielflaeche = 0.0f;
/// <summary>
/// Centre of the target area, taken from its transform.
/// </summary>
private Vector3 pos_zielflaeche;

// *********************************************
// Klang
private int klang_nr = 0;

// *********************************************
// Mission Start
public bool gezuendet = false;
/// <summary>
/// Keeps a second ignition from starting while the coroutine is still waiting between circuits.
/// gezuendet becomes true only after all five circuits have run.
/// </summary>
private bool zuendung_laeuft = false;	// Hauptzuendung laeuft gerade
/// <summary>
/// Get_Punkte waits three seconds past this time before it declares the blast finished.
/// </summary>
private float spreng_start = 0.0f;		// Zeit im Sek. beim Start der Sprengung
/// <summary>
/// Set when debris reaches the player or a part leaves the target area. Both checks stop once it is
/// set.
/// </summary>
private bool mission_abgebrochen = false;
public int mission_nr = 0;
public string mission_name = "";
public int mindest_quote = 0;
/// <summary>
/// Becomes the mission number plus "_hiscore" once the mission is found.
/// </summary>
private string mission_hs_datei = "test";
/// <summary>
/// Scene name that Reset_All reloads.
/// </summary>
public string mission_datei;
/// <summary>
/// Folder names under Resources for the skybox and horizon textures.
/// </summary>
private string mission_skybox;
private string mission_horizont;

// *********************************************
// Objekte laden und Sprengstoffe hinzufuegen
private dynamic funcDialog;

/// <summary>
/// Index 0 is unused; slots 1 to 4 hold the allowance for each explosive type. Reset_Sprengstoff
/// copies it into used_sprengstoff, which holds what is still available: placing a charge subtracts
/// one and removing one adds one back.
/// </summary>
public int[] count_sprengstoff = new int[4 + 1];	// Vorgabe von Menge Sprengstoff lvl 1-4
public int[] used_sprengstoff = new int[]{0, 0, 0, 0, 0};		// verbrauchte Sprengstoff pro Art
    
/// <summary>
/// Seconds to wait before each circuit; index 0 is unused and 1 to 5 are the circuits. With these
/// values circuit 1 fires at once and each later one a second after the previous, so circuit 5
/// fires after 4 seconds. Load_Spielstand may overwrite them.
/// </summary>
public float[] zuendkreis_delay = new float[]{0.0f, 0.0f, 1.0f, 1.0f, 1.0f, 1.0f};
/// <summary>
/// Circuit of charge number n. Removing a charge sets it to 0, which matches no circuit from 1 to
/// 5, so that number never fires.
/// </summary>
private int[] zuendkreis = new int[1000];
private int[] bombe_typ = new int[1000];
/// <summary>
/// World position and parent object name of charge n, as written to the replay file.
/// </summary>
private Vector3[] pos_sprengstoff = new Vector3[1000];
private string[] spreng_parent = new string[1000];

// *********************************************
// Sonstiges
private bool sprengplatz_frei = false;
/// <summary>
/// Klang skips a sound that follows the previous one within 0.1 seconds unless it is forced.
/// </summary>
private float last_klang_time = 0.0f;
/// <summary>
/// Time stamps of the last dust clouds; Make_StaubwolkeKlein allows at most one small cloud per 0.1
/// seconds.
/// </summary>
private float last_staubwolke_gross = 0.0f;
private float last_staubwolke_klein = 0.0f;
private float timer_check_joints = Time.time + 2.0f;
/// <summary>
/// Next time Check_Spieler_Getroffen scans for debris near the player; it is advanced by 0.5
/// seconds per scan.
/// </summary>
private float timer_spieler_check = 0.0f;
/// <summary>
/// Toggled by Objekt_Struktur; while true, parts are coloured by their name prefix.
/// </summary>
private bool objekt_cheat = false;

/// <summary>
/// LanguageScript on the same object; Make_SpecialLanguage reads its lang_pfad.
/// </summary>
private dynamic scriptLang;

// *********************************************

    /// <summary>
    /// Die Start Funktion wird beim erstellen des Objektes ausgefuehrt.
    /// In ihr werden Mission, Spieldaten, sowie alle Objekte erstellt,
    /// Physics gesetzt etc ...
    /// </summary>
    
    public void Start()
    {
        // Farbiger Schatten Blur Effekt
		funcBlur = GameObject.Find("Main Camera").GetComponent("BlurEffect");
		// The blur stays off until a circuit fires.
		funcBlur.enabled = false;

		// DialogScript and LanguageScript are looked up by name on this same GameObject, so their
		// members are resolved only when used.
		funcDialog = GetComponent("DialogScript");
		scriptLang = GetComponent("LanguageScript");

		// Must run first. The skybox, horizon, background sound and explosive allowances all
		// depend on the mission fields it fills.
		Get_Mission();

        Make_RenderSettings();
        Make_Boden();
        Make_Skybox();
        Make_BG_Sound();
        // Scenery and barriers get kinematic bodies before the building itself is recorded.
        Make_SzeneObjekte();
        Setze_Sperre();
        Make_SpecialLanguage();
        Setze_StartSpieler();

        // Default material for parts whose names carry no prefix.
        material = "beton";

		GameObject obj_spreng = GameObject.Find("spreng_objekt");
        // Fills the save arrays that every later step iterates. Without a "spreng_objekt", count
        // stays 0 and those loops do nothing.
        if (obj_spreng != null) Make_Array(obj_spreng.transform);
    
		Debug.Log("gesamt_masse: " + gesamt_masse);
		
		// Adds colliders and rigidbodies, then makes every body kinematic so the building stands
		// still until ignition; Make_Joints then ties neighbouring parts together.
		Make_Physics(true, true);
		Make_Kinematic(true);
		Make_Joints();
		Make_Zielflaeche();
		
		// Setze_Ladung only acts while the cursor is locked, because the ray is cast through the
		// screen centre.
		Screen.lockCursor = true;
    }

    // ************************************************
    // $UPDATE()

    /// <summary>
    /// Die Funktion Update wird waehrend des Programmlaufes regelmaessig ausgefuehrt.
    /// </summary>
    
    public void Update()
    {
        // Holding left shift turns d, r, w and c into commands: ignite, reload the scene, wake all
        // bodies, and toggle structure colouring.
        if (Input.GetKey("left shift"))
        {
            if (Input.GetKeyUp("d")) StartCoroutine(Haupt_Zuendung());
            if (Input.GetKeyUp("r")) Reset_All();
            if (Input.GetKeyUp("w")) Wake_Up();
            if (Input.GetKeyUp("c")) Objekt_Struktur();
        }
        
        // Tab or the right mouse button toggles the cursor lock. While it is unlocked, clicks
        // cannot place charges, so the dialog can be used.
        if (Input.GetKeyUp("tab") || Input.GetKeyUp("mouse 1"))
        {
            if (Screen.lockCursor) Screen.lockCursor = false;
            else Screen.lockCursor = true;
        }
        
		// Ausgewaehlten Sprengstoff setzen
		if (Input.GetButtonDown("Fire1") && funcDialog.has_focus != true)
        {
		    // Type and circuit are read from the dialog on each click. The position arguments are
		    // zero because Setze_Ladung takes the position from the ray hit.
		    dynamic typ = ((dynamic)gameObject.GetComponent("DialogScript")).sel_sprengstoff;
            dynamic zk = ((dynamic)gameObject.GetComponent("DialogScript")).sel_zuendkreis;
            Setze_Ladung(typ, 0, 0, 0, zk);
        }
        
        // Ablauf farbiger Schatten Blur Effekt
		if (Time.time > blurEnde && blurEnde != 0)
		{
            // Effekt abschalten
            funcBlur.enabled = false;
		}
		
		// timerQuote advances from its old value rather than from now, so after a long pause
		// several following frames each catch up by one second.
		if (Time.time > timerQuote && timerQuote != 0)
        {
            quote_zerstoert = Get_Punkte();
            timerQuote += 1;
        }
        
        // All three run every frame, but each returns early until ignition has finished and then
        // throttles itself with its own timer: 0.5, 1 and 0.5 seconds.
        Count_Staubwolken();
        Check_Zielflaeche();
        Check_Spieler_Getroffen();
    }

    // ************************************************
    // $ONGUI()

    /// <summary>
    /// Die Funktion OnGUI wird bei Anzeige des GUI's ausgefuehrt.
    /// </summary>

    public void OnGUI()
    {
        // Measured from the right and bottom screen edges, so the point follows the window size.
        xPos = Screen.width - 260;
        yPos = Screen.height - 180;
    
    	GUI.contentColor = new Color(1, 1, 1);
    	GUI.contentColor = Color.white;
	}
	
    // ************************************************
    // $SETZE_SAVELADUNG()

    /// <summary>
    /// Setzt einen Sprengstoff beim Starten des Spieles.
    /// </summary>

    public void Setze_SaveLadung(dynamic typ, dynamic px, dynamic py, dynamic pz, dynamic zk, dynamic obj_parent)
    {
        // Rebuilds a charge from a replay line without a raycast. The number is raised first, so
        // the first charge is "sprengstoff1", which matches the loops that start at 1.
        anzahl_ladung++;
		GameObject ladung = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		ladung.transform.position = new Vector3((float)px, (float)py, (float)pz);
		ladung.name = "sprengstoff" + anzahl_ladung;
		
		// BombenScript is added by name, and its typ is set so that removal and ignition can read
		// the type back from the charge.
		ladung.AddComponent("BombenScript");
		((dynamic)ladung.GetComponent("BombenScript")).typ = typ;
		bombe_typ[anzahl_ladung] = typ;
		
		// Farben zuweisen
		switch ((int)typ)
		{
			// Type 1 is red, 2 green, 3 magenta and 4 blue; any other type keeps the primitive's
			// default colour.
			case 1: ladung.renderer.material.color = Color.red; break;
			case 2: ladung.renderer.material.color = Color.green; break;
			case 3: ladung.renderer.material.color = Color.magenta; break;
			case 4: ladung.renderer.material.color = Color.blue; break;
		}

		zuendkreis[anzahl_ladung] = zk;
		// Counts the charge against the remaining allowance of its type, as Setze_Ladung does.
		used_sprengstoff[typ] = used_sprengstoff[typ] - 1;
		
		// An empty parent name leaves the charge at the scene root. Otherwise it is attached to
		// the first object found with that name and moves with it.
		if (obj_parent != string.Empty) ladung.transform.parent = GameObject.Find((string)obj_parent).transform;
		spreng_parent[anzahl_ladung] = obj_parent;
		// Stores the position as passed in, in world coordinates, for the next Save_Spielstand.
		pos_sprengstoff[anzahl_ladung] = new Vector3((float)px, (float)py, (float)pz);
	  	Debug.Log("Setze_SaveLadung Load: " + typ + " : " + px + " " + py + " " + pz);
    }
    
    // ************************************************
    // $SETZE_LADUNG()

    /// <summary>
	/// Setzt benoetigte Ladung.
	/// </summary>
	
    public void Setze_Ladung(dynamic typ, dynamic px, dynamic py, dynamic pz, dynamic zk)
    {
    	// Once the blast has been fired, the charge layout can no longer change.
    	if (gezuendet) return;

		Debug.Log("Versuche Ladung zu setzen ...");
		
		// The ray goes through the screen centre, the aiming point while the cursor is locked. The
		// px, py and pz arguments appear only in the log line.
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		RaycastHit hit = new RaycastHit();
    	if (Physics.Raycast(ray, out hit) && Screen.lockCursor == true)
		{
		    Debug.Log("hit: " + hit.transform.name);
		    // Only parts below this object can take a charge.
		    GameObject sprengObjekt = GameObject.Find("spreng_objekt");
		    
		    // Entferne Ladung
			if (hit.transform.name.Length > 11 && hit.transform.name.Substring(0, 11) == "sprengstoff")
			{
		  		// The hit object is a charge if its name is longer than 11 characters and starts
		  		// with "sprengstoff"; the rest of the name is its number. For "sprengstoff7" the
		  		// number is 7, zuendkreis[7] becomes 0 and its type's allowance goes up by one.
		  		// Destroy takes effect at the end of the frame, so the name can still be read
		  		// afterwards.
		  		Debug.Log("Remove: " + hit.transform.name);
				typ = ((dynamic)hit.transform.gameObject.GetComponent("BombenScript")).typ;
                Destroy(hit.transform.gameObject);
                used_sprengstoff[typ] = used_sprengstoff[typ] + 1;
                zuendkreis[int.Parse(hit.transform.name.Substring(11))] = 0;
		    }

			// Setze Ladung		    
		    else
			if (hit.transform.IsChildOf(sprengObjekt.transform))
			{
    			// A click on a part is ignored without a message when no charge of the selected
    			// type remains.
    			if (used_sprengstoff[typ] > 0)
    			{
					anzahl_ladung++;
					GameObject ladung = GameObject.CreatePrimitive(PrimitiveType.Sphere);
					ladung.transform.position = hit.point;
					// The hit point is stored in world space; Save_Spielstand writes it out and
					// Setze_SaveLadung places the charge there again.
					pos_sprengstoff[anzahl_ladung] = hit.point;
					ladung.name = "sprengstoff" + anzahl_ladung;
					
					ladung.AddComponent("BombenScript");
					((dynamic)ladung.GetComponent("BombenScript")).typ = typ;
					bombe_typ[anzahl_ladung] = typ;
					
					// Farben zuweisen
					switch ((int)typ)
					{
						case 1: ladung.renderer.material.color = Color.red; break;
						case 2: ladung.renderer.material.color = Color.green; break;
						case 3: ladung.renderer.material.color = Color.magenta; break;
						case 4: ladung.renderer.material.color = Color.blue; break;
					}
	
					used_sprengstoff[typ] = used_sprengstoff[typ] - 1;
					zuendkreis[anzahl_ladung] = zk;
					// Only the part's name is kept. On reload, Setze_SaveLadung attaches the
					// charge to the first object that GameObject.Find returns for that name.
					spreng_parent[anzahl_ladung] = hit.transform.name;
					// Parenting makes the charge follow the part once the physics starts.
					ladung.transform.parent = hit.transform;
	    			Debug.Log("Setze_Ladung " + typ + " : " + px + " " + py + " " + pz);
    			}
			}
		}
    }

    // ************************************************
    // $CHECK_HAUPT_ZUENDUNG()

    /// <summary>
    /// Startet die eigentliche Hauzuendung, es wird eine
    /// Schleife gestartet welche 5 mal ausgefuert wird.
    /// Die delay Vorgabe je Zuendkreis regelt dann die eigentliche
    /// Verzoegerungszeit und zuendet den Zuendkreis.
    /// </summary>
    
    public IEnumerator Haupt_Zuendung()
    {
		Debug.Log("hauptzuendung()");
    
  		// Ignition can happen only once per setup, not while it runs, and needs at least one
  		// placed charge.
  		if (gezuendet || zuendung_laeuft || anzahl_ladung == 0) yield break;
  		// spreng_sperre aside, sprengplatz_frei false marks the blast as running;
  		// Check_Spieler_Getroffen and the finish checks in Get_Punkte depend on it.
  		zuendung_laeuft = true;
  		sprengplatz_frei = false;
    
        // The layout is saved before anything moves, and the result tells the dialog whether a
        // replay file exists.
        funcDialog.existReplay = Save_Spielstand("replay");
        
  		// Bodies become dynamic, except those with "*" in their name, and are then woken so that
  		// resting ones react to the blast.
  		Make_Kinematic(false);
  		
  		Debug.Log("Ladungen: " + anzahl_ladung);
  		Wake_Up();
  		
  		// Circuits 1 to 5 run in order: wait for the circuit's delay, then scan all charge numbers
  		// for that circuit. With the default delays, circuit 2 fires one second after circuit 1.
  		int i = 1;
  		while(i <= 5)
  		{
	  		yield return new WaitForSeconds(zuendkreis_delay[i]);
	  		int anz_gezuendet = 0;
	  		int anz_klang = 0;
    
	  		// Suche ausgewaehlten Zuendkreis
	    	int i2 = 1;
	    	while(i2 <= anzahl_ladung)
	    	{
                // Removed charges no longer exist under their name and are skipped.
                GameObject ladung = GameObject.Find("sprengstoff" + i2);
                if (ladung != null)
                {
                    if (zuendkreis[i2] == i)
    				{
						dynamic bombe = ladung.GetComponent("BombenScript");
						// The charge runs its own Zuende_Bombe coroutine on its BombenScript.
						bombe.StartCoroutine(bombe.Zuende_Bombe());
    					var s_typ = ((dynamic)ladung.GetComponent("BombenScript")).typ;
    					// At most three explosion sounds per circuit; the clip name is "bombe"
    					// plus the type, and the true flag forces the sound past the 0.1 second
    					// throttle.
    					if (anz_klang < 3) Klang("bombe" + s_typ, ladung.transform.position, true, true);

						anz_klang += 1;
						// The small dust cloud is throttled to one per 0.1 seconds, so within one
						// circuit usually only the first charge gets one. The collider is removed
						// so that rays and physics no longer hit the charge.
						Make_Staub(ladung, 1);
                        Destroy(ladung.collider);
    					anz_gezuendet += 1;
    				}
                }
		    	i2++;
	    	}
	    	
	    	// The blur is switched on only for circuits that actually fired a charge, and Update
	    	// switches it off half a second later.
	    	if (anz_gezuendet > 0)
            {
                funcBlur.enabled = true;
            
                // Blur ausschalten
                blurEnde = Time.time + 0.5f;
            }

	    	i++;
	    }

		// Timer fuer Abfrage der Hoehe/Position
		spreng_start = Time.time;
		// Score polling and the three second finish wait both start from the end of the last
		// circuit.
		timerQuote = Time.time;

		// From here on Update's checks become active and Setze_Ladung refuses changes.
		gezuendet = true;
		zuendung_laeuft = false;
		mission_abgebrochen = false;
    
		yield return 1;
    }
    
    // ************************************************
    // $SPRENGUNG_FERTIG()

    /// <summary>
    /// Platzfrei melden, und truemmer mit Collider setzen.
    /// </summary>

    public void Sprengung_Fertig()
    {
		Debug.Log("Sprengung_Fertig();");
		// sprengplatz_frei stops Get_Punkte from calling this again and stops the player check.
		// The bodies are frozen, and the rubble blocks get mesh colliders so the player can walk
		// on them.
		sprengplatz_frei = true;
		Make_Kinematic(true);
		
        for (int i = 1; i <= truemmer_teile; i++)
        {
            GameObject obj_t = GameObject.Find("truemmer" + i);
            if (obj_t != null) obj_t.AddComponent(typeof(MeshCollider));
        }
        
		((dynamic)gameObject.GetComponent("DialogScript")).Init_Hinweis(90);
    }

    // ************************************************
    // $RESET_ALL()

    /// <summary>
    /// Reset der Mission.
    /// </summary>

    public void Reset_All()
    {
		// Reloading the scene discards all state in this component. Reset_Objekte is the in-place
		// alternative.
		Application.LoadLevel(mission_datei);
    }

    // ************************************************
    // $RESET_OBJEKTE()

    /// <summary>
    /// Objekte werden auf ihre Ursprungswerte zurueck gesetzt.
    /// </summary>
	
	public IEnumerator Reset_Objekte(dynamic mit_sprengstoff)
	{
		// Rubble and dust from the previous blast go first.
		Remove_Truemmer();
		Reset_Staubwolken();
		
		int i = 1;
		// Restores each recorded part. Parts named "joint..." get no collider, material or
		// renderer change.
		while (i <= count)
		{
		    bool ignore = false;
		    if (save_obj[i].name.Length >= 5 && save_obj[i].name.Substring(0, 5) == "joint") ignore = true;

			Component[] c;
			// The joints from the last run are removed before the parts are moved back, since
			// Make_Joints builds them anew.
			c = save_obj[i].GetComponents(typeof(FixedJoint));
			foreach (Component t in c) Destroy(t);

		    // A missing rigidbody is added again, and every part stays kinematic until the next
		    // ignition.
		    if (save_obj[i].rigidbody == null) save_obj[i].AddComponent(typeof(Rigidbody));
		    save_obj[i].rigidbody.isKinematic = true;
		    
            // Clearing isTruemmer lets Make_Truemmer break the part again and stops Get_Punkte
            // from counting it as destroyed.
            if (save_obj[i].GetComponent("ExplosionScript") != null)
				((dynamic)save_obj[i].GetComponent("ExplosionScript")).isTruemmer = false;
            
            // Make_Material sets the collider's material, so a collider must exist before it runs.
            if (save_obj[i].collider == null && !ignore)
            {
                save_obj[i].AddComponent(typeof(BoxCollider));
            }
            
            if (!ignore) Make_Material(i);
			save_obj[i].transform.position = save_pos[i];
			// Resetting last_pos makes the next movement check measure from the starting position.
			last_pos[i] = save_pos[i];
			save_obj[i].transform.rotation = save_rot[i];
            
            // Renderers come back on because Make_Truemmer hides broken parts.
            if (save_obj[i].renderer != null && !ignore) save_obj[i].renderer.enabled = true;
        	i++;
		}

		// Destroy takes effect at the end of the frame. Waiting lets the old FixedJoints disappear
		// before Make_Joints checks whether a part already has one.
		yield return new WaitForSeconds(1);
		Make_Joints();
		// A true mit_sprengstoff also removes all charges and restores the allowances.
		if (mit_sprengstoff) Reset_Sprengstoff();

		// Setzen aller Variablen
		quote_zerstoert = 0;
		timerQuote = 0.0f;
    
		gezuendet = false;
		mission_abgebrochen = false;
		sprengplatz_frei = true;
		Debug.Log("Reset_Objekte() fertig !!!");
    
		yield return 1;
	}

    // ************************************************
    // $RESET_SPRENGSTOFF()

    /// <summary>
    /// Entfernt alle Sprengstoff Objekte
    /// </summary>

	public void Reset_Sprengstoff()
	{
		// Available charges go back to the mission's allowance for each of the four types.
		for(int i = 1; i <= 4; i++) used_sprengstoff[i] = count_sprengstoff[i];
		// Looked up by name, so numbers already removed are skipped.
		for(int i = 1; i <= anzahl_ladung; i++)
        {
            GameObject ladung = GameObject.Find("sprengstoff" + i);
            if (ladung != null) Destroy(ladung);
        }
		// Numbering starts again at 1, and later placements overwrite the old slots.
		anzahl_ladung = 0;
	}
    
    // ************************************************
    // $CHECK_SPIELER_GETROFFEN()

    /// <summary>
    /// Prueft ob der Spieler wirklich von einem Trümmer Teil getroffen wird,
    /// wenn ja, wird die Mission abgebrochen.
    /// </summary>
	
	public void Check_Spieler_Getroffen()
	{
	    // Active only between ignition and the end of the blast, and not again after an abort.
	    if (!gezuendet || mission_abgebrochen || sprengplatz_frei) return;
        
	    if (Time.time > timer_spieler_check)
	    {
    	    // Every 0.5 seconds, each part with a collider is measured from the player's position
    	    // to the nearest point of its axis-aligned world bounds. Any part within 1 unit,
    	    // whether it has moved or not, aborts the mission. For example, a player 0.8 from a
    	    // box's bounds is hit.
    	    for (int i = 1; i <= count; i++)
    	    {
    		    if (save_obj[i].collider != null)
    		    {
        		    Vector3 player = GameObject.Find("First Person Controller").transform.position;
        		    Vector3 closestPoint = save_obj[i].collider.ClosestPointOnBounds(player);
        		    float distance = Vector3.Distance(closestPoint, player);

        		    if (distance < 1)
        		    {
        		        Debug.Log("Spieler von Truemmer getroffen!");
        		        mission_abgebrochen = true;
        		        funcDialog.Init_Hinweis(2);
        		    }
    		    }
    	    }
    	    
            // The timer moves only when a scan runs, so scans are at least 0.5 seconds apart.
            timer_spieler_check = Time.time + 0.5f;
        }
	}

	// ************************************************
	// $MAKE_ZIELFLAECHE()

    /// <summary>
    /// Zielflaeche mit Kastenmarkierung wird generiert, falls in
    /// der Welt vorhanden.
    /// </summary>

    public void Make_Zielflaeche()
    {
    	// The target area is optional; without it ziel_x stays 0 and no area check runs.
    	GameObject zielflaeche = GameObject.Find("zielflaeche");
    	
    	if (zielflaeche != null)
    	{
    		// A temporary BoxCollider is used only to measure the world bounds and is removed
    		// again. An area 20 by 12 gives ziel_x 10 and ziel_z 6.
    		zielflaeche.AddComponent(typeof(BoxCollider));
    		ziel_x = (int)(zielflaeche.collider.bounds.size.x / 2);
    		ziel_z = (int)(zielflaeche.collider.bounds.size.z / 2);
    		Destroy(zielflaeche.collider);
    		// Transparent green at 30 percent alpha, drawn with the alpha shader.
    		zielflaeche.renderer.material.shader = alpha_shader;
    		zielflaeche.renderer.material.color = new Color(0.0f, 1.0f, 0.0f, 0.3f);
   		    Debug.Log("zielflaeche gefunden: : " + ziel_x + " " + ziel_z);
            pos_zielflaeche = zielflaeche.transform.position;
    	}
    }
    
	// ************************************************
	// $CHECK_ZIELFLAECHE()

    /// <summary>
    /// setze von der Zielflaeche vorgebebenen Randbereiche
    /// als Boden, und ueberpruefe ob Teile davon in die
    /// Grenzen hineinragen.
    /// </summary>

    public void Check_Zielflaeche()
    {
    	// Skipped when there is no target area, including areas under 2 units wide because of the
    	// truncation, before ignition has finished, or after an abort.
    	if (ziel_x == 0 || !gezuendet || mission_abgebrochen) return;
    	
    	// Alle 1.0 Sek. auf Zielflaeche pruefen
    if (Time.time > timer_zielflaeche)
    {
	    // Allowed rectangle around the centre. With centre x 5 and ziel_x 10, a part's x must lie
	    // between -5 and 15.
	    float diff_x_pos = pos_zielflaeche.x + ziel_x;
		float diff_x_neg = pos_zielflaeche.x - ziel_x;
		float diff_z_pos = pos_zielflaeche.z + ziel_z;
		float diff_z_neg = pos_zielflaeche.z - ziel_z;
		
		bool ok = true;
		for (int i = 1; i <= count; i++)
		{
			float obj_x = save_obj[i].transform.position.x;
			float obj_z = save_obj[i].transform.position.z;
			// Each part is tested at its pivot position, not its bounds. Parts whose pivot lies
			// below the area's height are ignored.
			float obj_y = save_obj[i].transform.position.y;
			// Check Hoehe

			if (obj_y >= pos_zielflaeche.y)
			{
				// ist ausserhalb Zielflaeche ???
				if (obj_x > diff_x_pos ||
					obj_x < diff_x_neg ||
					obj_z > diff_z_pos ||
					obj_z < diff_z_neg)
				{
					Debug.Log("########## Ausserhalb " + save_obj[i].name + " Grenze: X: " + diff_x_pos + " " + diff_x_neg + " Z: " + diff_z_pos + " " + diff_z_neg);
					ok = false;
				}
			}
		}
		
		// ausserhalb Zielbereich, Einsatz ist fehlgeschlagen
		if (!ok)
		{
		    // A single part outside the area aborts the mission. Otherwise the next check comes
		    // one second later.
		    mission_abgebrochen = true;
		    funcDialog.Init_Hinweis(5);
		}
	    
	    else timer_zielflaeche = Time.time + 1.0f;
	}
    }

    // ************************************************
    // $MAKE_STAUB()

    /// <summary>
    /// Erstellt Staub am Objekt.
    /// </summary>

    public void Make_Staub(dynamic source, dynamic typ)
    {
        // The typ argument is not used; every call makes a small cloud at the source.
        Make_StaubwolkeKlein(source);
    }

    // ************************************************
    // $MAKE_STAUBWOLKEGROSS()

    /// <summary>
    /// Erstellt die grosse Staubwolke
    /// </summary>

    public void Make_StaubwolkeGross(dynamic src)
    {
        // The large cloud stays where it was spawned, since it has no parent.
        dynamic partikel = Instantiate(bomben_staubwolke, src.transform.position, src.transform.rotation);
  		partikel.name = "bomben_staubwolke";
  		last_staubwolke_gross = Time.time;
        partikel.GetComponent(typeof(ParticleEmitter)).emit = true;
    }

    // ************************************************
    // $MAKE_STAUBWOLKEKLEIN()

    /// <summary>
    /// Erstellt die kleine Staubwolke
    /// </summary>

    public void Make_StaubwolkeKlein(dynamic src)
    {
        // muss Zeit haben dazwischen, sonst zu viele instanzen von prefab -> StackOverflow -> Unity Absturz !!!
        if (Time.time < last_staubwolke_klein + 0.1f) return;
		
    	dynamic partikel = Instantiate(bomben_staubwolke, src.transform.position, src.transform.rotation);
		// Parented to the source, so the cloud follows the falling part.
		partikel.transform.parent = src.transform;

        // Skaliere Partikelwolke je nach Groesse des Objektes
        partikel.GetComponent(typeof(ParticleEmitter)).minEmission = 3;
        partikel.GetComponent(typeof(ParticleEmitter)).maxEmission = 3;
        partikel.GetComponent(typeof(ParticleRenderer)).maxParticleSize = 0.5f;

  		// The time stamp is set only when a cloud was actually made, so the throttle counts from
  		// the last real cloud.
  		last_staubwolke_klein = Time.time;
        partikel.GetComponent(typeof(ParticleEmitter)).emit = true;
    }

    // ************************************************
    // $MAKE_FEUERWOLKE()

    /// <summary>
    /// Erstellt die Feuerwolke
    /// </summary>

    public void Make_Feuerwolke(dynamic src)
    {
        // Spawns the fire cloud at the source's position and rotation without a parent.
        dynamic partikel = Instantiate(feuer_wolke, src.transform.position, src.transform.rotation);
        partikel.GetComponent(typeof(ParticleEmitter)).emit = true;
    }

    // ************************************************
    // $SETZE_STAUBWOLKE()

    /// <summary>
    /// Setzt die Staubwolke und stimmt die Eigenschaften
    /// auf die Partikel ab.
    /// </summary>

    public void Setze_Staubwolke(dynamic src, dynamic sz)
    {
		// The red default is always replaced. Pixel (1,1) of the main texture sets the tint for
		// ARGB32 and RGB24 textures; any other format gives white.
		float r = 1;
		float g = 0;
		float b = 0;

		var texformat = src.renderer.material.mainTexture.format;
		if (texformat == TextureFormat.ARGB32 || texformat == TextureFormat.RGB24)
		{
			Color c = src.renderer.material.mainTexture.GetPixel(1,1);
			r = c.r;
			g = c.g;
			b = c.b;
    	}
    	else
    	{
			r = 1.0f;
			g = 1.0f;
			b = 1.0f;
		}

        // sz is the largest particle size and half of it the smallest; sz 4 gives particles from 2
        // to 4.
        src.GetComponent(typeof(ParticleEmitter)).minSize = sz / 2;
        src.GetComponent(typeof(ParticleEmitter)).maxSize = sz;
        src.GetComponent(typeof(ParticleEmitter)).minEnergy = 5;
        src.GetComponent(typeof(ParticleEmitter)).maxEnergy = 10;
        src.GetComponent(typeof(ParticleEmitter)).minEmission = 1;
        src.GetComponent(typeof(ParticleEmitter)).maxEmission = 2;
        src.GetComponent(typeof(ParticleEmitter)).useWorldSpace = true;
        src.GetComponent(typeof(ParticleEmitter)).localVelocity = new Vector3(0.0f, 0.01f, 0.0f);
        Color[] color;
        color = (Color [])src.GetComponent(typeof(ParticleAnimator)).colorAnimation;
        // Five colour steps at 0.2 to 0.6 of the tint, with alpha falling from 0.7 to 0, so the
        // cloud grows lighter and fades out.
        color[0] = new Color(r * 0.2f, g * 0.2f, b * 0.2f, 0.7f);
        color[1] = new Color(r * 0.3f, g * 0.3f, b * 0.3f, 0.5f);
        color[2] = new Color(r * 0.4f, g * 0.4f, b * 0.4f, 0.3f);
        color[3] = new Color(r * 0.5f, g * 0.5f, b * 0.5f, 0.2f);
        color[4] = new Color(r * 0.6f, g * 0.6f, b * 0.6f, 0.0f);
        src.GetComponent(typeof(ParticleAnimator)).colorAnimation = color;
        src.GetComponent(typeof(ParticleAnimator)).doesAnimateColor = true;
        src.GetComponent(typeof(ParticleAnimator)).sizeGrow = 0.1f;
        // A constant downward force with damping makes the particles sink slowly.
        src.GetComponent(typeof(ParticleAnimator)).force = new Vector3(0.0f, 0.8f * -1, 0.0f);
        src.GetComponent(typeof(ParticleAnimator)).damping = 0.2f;
        src.GetComponent(typeof(ParticleRenderer)).maxParticleSize = 1;
        src.GetComponent(typeof(ParticleRenderer)).castShadows = false;
        src.GetComponent(typeof(ParticleRenderer)).receiveShadows = false;
    }

    // ************************************************
    // $RESET_STAUBWOLKEN()

    /// <summary>
    /// Entfernt alle Staubwolken
    /// </summary>
    
    public void Reset_Staubwolken()
    {
    	// Looks up the fixed names "swolke_1" to "swolke_500" and destroys each one found.
    	for(int i = 1; i <= 500; i++)
    	{
    		if (GameObject.Find("swolke_" + i)) Destroy(GameObject.Find("swolke_" + i));
   		}
   		anz_staubwolken = 0;
    }

    // ************************************************
    // $COUNT_STAUBWOLKEN()

    /// <summary>
    /// Zaehlt die aktiven Partikel
    /// </summary>
    
    public void Count_Staubwolken()
    {
    	// After ignition, every 0.5 seconds it counts how many "swolke_" objects from 1 up to the
    	// current count still exist.
    	if (gezuendet == false) return;
    	if (Time.time > timer_count_staubwolken)
    	{
    		int anz = 0;
    		for(int i = 1; i <= anz_staubwolken; i++)
    		{
    			GameObject obj = GameObject.Find("swolke_" + i);
    			if (obj) anz += 1;
    		}
    		
    		anz_real_staubwolken = anz;
    		anz_staubwolken = anz;
    		timer_count_staubwolken = Time.time + 0.5f;
    	}
    }

    // ************************************************
    // $MAKE_TRUEMMER()

    /// <summary>
    /// Erstelle Truemmer und aktiviere KinematicJoints
    /// </summary>
	
    public void Make_Truemmer(dynamic obj, dynamic typ)
    {
		// The part must carry an ExplosionScript. Once its isTruemmer is set, further calls return
		// at once until Reset_Objekte clears it.
		var script = obj.GetComponent("ExplosionScript");
		if (script.isTruemmer) return;
		
		// Looked up by object name among the recorded parts; unknown names count as "beton".
		string mat = Get_Material(obj.name);

		// Steel and wood parts become scattered beams; all others become concrete rubble or dust.
		if (mat == "stahl")
		{
			script.isTruemmer = true;
			Make_TruemmerBalken(obj);
		}
		else
		if (mat == "holz")
		{
			script.isTruemmer = true;
			Make_TruemmerBalken(obj);
		}
		else
		{
			PhysicMaterial trueMat = new PhysicMaterial("Stone Material");
			trueMat.dynamicFriction = 0.5f;
			trueMat.staticFriction = 0.5f;
			
			// The rubble block is placed below the part at height 0.
			dynamic xPos = obj.transform.position.x;
			int yPos = 0;
			dynamic zPos = obj.transform.position.z;
			int rotY = 0;

            dynamic mesh = obj.GetComponent(typeof(MeshFilter)).mesh;

            // verkleinern, so dass Einzelteile nciht mehr in einander ragen
            float xSize = mesh.bounds.size.x / 4;
            float ySize = mesh.bounds.size.y / 4;
            float zSize = mesh.bounds.size.z / 4;
            
            // Groesste x y z auf kleinste, sortieren !
            if (ySize > xSize) { float tmp = ySize; ySize = xSize; xSize = tmp; }
            if (ySize > zSize) { float tmp = ySize; ySize = zSize; zSize = tmp; }
            
            // kleinste Splitterstuecke
            if (ySize < 2) ySize = 2;

			dynamic Stein = null;

			// typ 1 zeroes the part's x and z tilt and gives it a random yaw from 1 to 359; the
			// rubble block takes over that rotation.
			if (typ == 1)
			{
				Quaternion drehung;
				Vector3 winkel;

				int rotX = 0;
				drehung = obj.transform.rotation;
				winkel = drehung.eulerAngles;
				winkel.x = rotX;
				drehung.eulerAngles = winkel;
				obj.transform.rotation = drehung;

				int rotZ = 0;
				drehung = obj.transform.rotation;
				winkel = drehung.eulerAngles;
				winkel.z = rotZ;
				drehung.eulerAngles = winkel;
				obj.transform.rotation = drehung;

				int rot = Random.Range(1, 360);
				drehung = obj.transform.rotation;
				winkel = drehung.eulerAngles;
				winkel.y = rot;
				drehung.eulerAngles = winkel;
				obj.transform.rotation = drehung;
				
				trueMat.bouncyness = 0.0f;
				
				Stein = Instantiate(truemmer, new Vector3((float)xPos, yPos, (float)zPos), obj.transform.rotation);
				Stein.transform.localScale = new Vector3(xSize, ySize, zSize);
				Stein.renderer.material.shader = diffuse_shader;
                Stein.renderer.material.mainTexture = truemmer_tex;

                Color TruemmerFarbe;
			    TextureFormat texformat;
			    if (obj.renderer.material.mainTexture != null)
                    texformat = obj.renderer.material.mainTexture.format;
			    // An integer from 6 to 9 divided by 10 gives a grey between 0.6 and 0.9.
			    float color2 = System.Convert.ToSingle(Random.Range(6, 10)) / 10;
                TruemmerFarbe = new Color(color2, color2, color2, 1);
                Stein.renderer.material.color = TruemmerFarbe;

                Make_Staub(obj, 2);
                
				script.isTruemmer = true;
				// Both colliders are removed and the part is hidden. The rubble gets a
				// MeshCollider only in Sprengung_Fertig.
				Destroy(Stein.gameObject.collider);
				Destroy(obj.gameObject.collider);
				obj.gameObject.renderer.enabled = false;
			}
			
			// typ 2 only makes dust and hides the part, without creating rubble.
			if (typ == 2)
			{
                Make_Staub(obj, 2);

				script.isTruemmer = true;
				Destroy(obj.gameObject.collider);
				obj.gameObject.renderer.enabled = false;
			}
			
			// Truemmerstuecke aendern sich nicht mehr
			if (Stein != null)
			{
				truemmer_teile += 1;
				Stein.name = "truemmer" + truemmer_teile;
			}
		}
    }

    // ************************************************
    // $MAKE_TRUEMMERBALKEN()

    /// <summary>
    /// Erstelle Truemmer und aktiviere KinematicJoints
    /// </summary>

    public void Make_TruemmerBalken(dynamic obj)
    {
        dynamic mesh = obj.GetComponent(typeof(MeshFilter)).mesh;

        // verkleinern, so dass Einzelteile nciht mehr in einander ragen
        float sx = mesh.bounds.size.x / 2;
        float sy = mesh.bounds.size.y / 2;
        float sz = mesh.bounds.size.z / 2;
        float anz_balken = sx * sy * sz;
        dynamic tex = obj.renderer.material.mainTexture;
		for(int i = 1; i <= anz_balken; i++)
		{
			// Each beam is a 5 by 0.1 by 0.1 cube named "t_balken" with a random yaw, shifted by
			// an integer from -3 to 2 on x and z and set to height 0.
			GameObject pfeil = GameObject.CreatePrimitive(PrimitiveType.Cube);
			pfeil.name = "t_balken";
			pfeil.transform.localScale = new Vector3(5.0f, 0.1f, 0.1f);
			Quaternion drehung = pfeil.transform.rotation;
			drehung.eulerAngles = new Vector3(0, Random.Range(0, 360), 0);
			pfeil.transform.rotation = drehung;
			pfeil.transform.position = obj.transform.position + new Vector3(Random.Range(-3, 3), 0, Random.Range(-3, 3));
			Vector3 position = pfeil.transform.position;
			position.y = 0;
			pfeil.transform.position = position;
			// Beams take the part's texture when it has one.
			if (tex != null)
				pfeil.renderer.material.mainTexture = tex;
		}
		

		// The original part loses its collider and is hidden, as with rubble.
		Destroy(obj.gameObject.collider);
		obj.gameObject.renderer.enabled = false;
    }

    // ************************************************
    // $REMOVE_TRUEMMER()

    /// <summary>
    /// Entfernt die Truemmer der letzten Sprengung.
    /// </summary>

    public void Remove_Truemmer()
    {
		// Found by their names "truemmer1" to "truemmerN". Destroy is deferred, so the log line
		// can still read the name.
		for(int i = 1; i <= truemmer_teile; i++)
		{
			GameObject tobj = GameObject.Find("truemmer" + i);
			if (tobj != null)
			{
				Destroy(tobj);
				Debug.Log("destroy: " + tobj.name);
			}
		}
		
		// Rubble numbering starts again at 1 for the next blast.
		truemmer_teile = 0;
    }

    // ************************************************
    // $OBJEKT_STRUKTUR()

    /// <summary>
    /// Faerbt die Objekte je nach Prefix ihres Namens ein
    /// oder setzt sie wieder auf weiss.
    /// </summary>

    public void Objekt_Struktur()
    {
		// ausschalten
		if (objekt_cheat) objekt_cheat = false;
		else objekt_cheat = true;
		
		// While the toggle is on, the first two name characters pick the colour: A_ red, B_ green,
		// C_ magenta, D_ blue, E_ yellow. Switching off sets every part to white rather than back
		// to its earlier colour.
		for(int i = 1; i <= count; i++)
		{
		    if (save_obj[i].name.Length >= 2 && save_obj[i].renderer != null)
            {
    			if (objekt_cheat)
    			{
    			   	string teil = save_obj[i].name.Substring(0, 2);
    			   	if (teil == "A_") save_obj[i].renderer.material.color = Color.red;
    			   	if (teil == "B_") save_obj[i].renderer.material.color = Color.green;
    			   	if (teil == "C_") save_obj[i].renderer.material.color = Color.magenta;
    			   	if (teil == "D_") save_obj[i].renderer.material.color = Color.blue;
    			   	if (teil == "E_") save_obj[i].renderer.material.color = Color.yellow;
				}
				else save_obj[i].renderer.material.color = Color.white;
			}
		}
    }
    
    // ************************************************
    // $CHECK_FIXEDJOINTS()

    /// <summary>
    /// wenn neues Objekt von Spieler angefahren wird, entfernen
    /// alle FixedJoints zu dem Objekt, ansonsten kann es passieren
    /// dass der Spieler Stundenlang versucht das Objekt wegzubewegen.
    /// </summary>

	public void Check_FixedJoints(dynamic hit)
	{
		// Removes the hit object's FixedJoint and every recorded part's FixedJoint connected to
		// its rigidbody. GetComponent returns one joint per object, so only the first joint on
		// each is checked.
		if (hit.GetComponent(typeof(FixedJoint)) != null) Destroy(hit.GetComponent(typeof(FixedJoint)));
        
        for (int i = 1; i <= count; i++)
        {
        	if (save_obj[i].GetComponent(typeof(FixedJoint)) != null)
        	{
        		if (((FixedJoint)save_obj[i].GetComponent(typeof(FixedJoint))).connectedBody == hit.rigidbody)
				    Destroy(save_obj[i].GetComponent(typeof(FixedJoint)));
        	}
        }
	}

    // ************************************************
    // $CHECK_JOINTS()

    /// <summary>
    /// Joints die auf ihre Verbindung (welche Teile) ueberprueft
    /// werden und die Verbindung zu den einzelnen benachbarten
    /// FixedJoints aufgebaut werden.
    /// </summary>

	public void Make_Joints()
	{
		Debug.Log("Check_Joints");
		
		// Joint markers must be children of an object named "joints".
		if (GameObject.Find("joints") == null)
		{
			Debug.Log("keine Joints gefunden!");
			return;
		}

		Transform jo = GameObject.Find("joints").transform;
		foreach(Transform joint in jo)
		{
		    if (joint.name.Substring(0, 5) == "joint")
		    {
                // Joint Groesse lesen
		    	int force = 0;
		    	// The text after "joint" up to the first dot is the break force. "joint50.3" gives
		    	// 50. Plain "joint" or text that does not parse leaves 0, which means the default
		    	// of 20 below.
		    	if (joint.name.Length > 5)
		    	{
					string[] words = joint.name.Split("."[0]);
		    	    try
		    	    {
					    force = UnityBuiltins.parseInt(words[0].Substring(5));
                    } catch (Exception)
                    {
                    }
		    	}
                 
          	    // Suche benachbarte Joints
		    	Collider[] hitColliders = Physics.OverlapSphere(joint.gameObject.transform.position, 1f);
		    	int i = 0;
				Rigidbody erster = null;
		    	foreach (Collider coll in hitColliders)
		    	{
					if (coll.name == "Terrain" || coll.name == "_MAIN") continue;
					
					// eigenes Objekt und der anderen joints ignorieren
					bool foundjoint = false;
                    if (coll.name.Length >= 5 && coll.name.Substring(0, 5) == "joint") foundjoint = true;
					if (coll.name != joint.name && !foundjoint)
					{
						i++;
						if (i == 1) erster = coll.gameObject.rigidbody;
						if (i == 2)
						{
							Debug.Log("Verbinde Joints: " + coll.gameObject.name + " mit " + erster.gameObject.name);
							dynamic joint1;
							// The joint goes on the second part unless it already has one; then it
							// goes on the first part instead, connected to the second.
							if (coll.gameObject.GetComponent(typeof(FixedJoint)) == null)
							{
 								joint1 = coll.gameObject.AddComponent(typeof(FixedJoint));
								joint1.connectedBody = erster;
							}
							else
							{
								joint1 = erster.gameObject.AddComponent(typeof(FixedJoint));
								joint1.connectedBody = coll.gameObject.rigidbody;
							}
							
							// Force and torque share one limit, so the connection breaks when
							// either is exceeded.
							if (force > 0)
							{
							    joint1.breakForce = force;
							    joint1.breakTorque = force;
                            }
                            else
                            {
							    joint1.breakForce = 20;
							    joint1.breakTorque = 20;
                            }
						}
					}
		    	}
		            	
				// Joints unsichtbar machen
				joint.renderer.enabled = false;
				joint.gameObject.rigidbody.isKinematic = true;
				joint.renderer.material.color = Color.red;
				joint.renderer.material.shader = diffuse_shader;
				Destroy(joint.collider);
		    }
		}
		Debug.Log("************");
	}

    // ************************************************
    // $GET_MATERIAL()

    /// <summary>
    /// Gibt das Meterial des Objektes zurueck.
    /// </summary>
    
    public string Get_Material(dynamic was)
    {
    	// A linear search in which the first matching name wins; an unknown name yields "beton".
    	for(int i = 1; i <= count; i++)
    	{
    		if (save_name[i] == was) return save_mat[i];
    	}
    	return "beton";
    }
    
    // ************************************************
    // $JOINTS_KINEMATIC()

    /// <summary>
    /// Setzen IsKinematic aller Joints, wichtig damit
    /// die Joints die Objecktteile *zusammen binden*
    /// solange die Objektteile gleich verhalten wie die 
    /// Joints.
    /// </summary>

	public void Joints_Kinematic(dynamic zustand)
	{
		// Only direct children of "joints" whose names start with "joint" and that have a
		// rigidbody are changed.
		if (GameObject.Find("joints") == null) return;
		foreach(Transform joint in GameObject.Find("joints").transform)
		{
		    if (joint.name.Substring(0, 5) == "joint" && joint.rigidbody != null)
		    {
			    joint.rigidbody.isKinematic = (bool)zustand;
			}
		}
	}

    // ************************************************
    // $WAKE_UP()

    /// <summary>
    /// Wecken aller Objekte.
    /// </summary>

	public void Wake_Up()
	{
		// Wakes every recorded part that has a rigidbody, so bodies at rest react to a change.
		for(int i = 1; i <= count; i++)
		{
            if (save_obj[i].rigidbody != null) save_obj[i].rigidbody.WakeUp();
		}
	}

    // ************************************************
    // $MAKE_KINEMATIC()

    /// <summary>
    /// Deaktivieren aller Objekte.
    /// </summary>

	public void Make_Kinematic(dynamic zustand)
	{
		// A "*" anywhere in a part's name keeps that part kinematic whatever zustand asks for. For
		// example, "stahl*stuetze" stays fixed.
		for(int i = 1; i <= count; i++)
		{
            if (save_obj[i].rigidbody != null)
            {
                save_obj[i].rigidbody.isKinematic = (bool)zustand;
                if (save_obj[i].name.IndexOf("*") > -1)
                {
					Debug.Log("Festes Kinemtatic Objekt gefunden!");
                    save_obj[i].rigidbody.isKinematic = true;
                }
            }
		}
	}

    // ************************************************
    // $MAKE_MATERIAL()

    /// <summary>
    /// Materialeigenschaften setzen.
    /// </summary>
    
    public void Make_Material(dynamic obj_nr)
    {
        // New physic materials are created on each call. Concrete has friction 0.5, wood 0.45 and
        // steel 0.25, and wood and steel do not bounce.
        PhysicMaterial beton_mat = new PhysicMaterial("Stone Material");
        beton_mat.dynamicFriction = 0.5f;
        beton_mat.staticFriction = 0.5f;
        
        PhysicMaterial holz_mat = new PhysicMaterial("Holz Material");
        holz_mat.dynamicFriction = 0.45f;
        holz_mat.staticFriction = 0.45f;
        holz_mat.bouncyness = 0f;

        PhysicMaterial stahl_mat = new PhysicMaterial("Stahl Material");
        stahl_mat.dynamicFriction = 0.25f;
        stahl_mat.staticFriction = 0.25f;
        stahl_mat.bouncyness = 0f;
        
        // Any other material name leaves the collider's material unchanged.
        if (save_mat[obj_nr] == "beton") save_obj[obj_nr].collider.material = beton_mat;
        if (save_mat[obj_nr] == "holz") save_obj[obj_nr].collider.material = holz_mat;
        if (save_mat[obj_nr] == "stahl") save_obj[obj_nr].collider.material = stahl_mat;
    }

    // ************************************************
    // $MAKE_PHYSICS()

    /// <summary>
    /// Physik setzen.
    /// </summary>

    public void Make_Physics(dynamic rigid, dynamic coll)
    {
        // Global physics settings: gravity of 10 downward and a small penetration tolerance.
        Physics.minPenetrationForPenalty = 0.1f;
        Physics.gravity = new Vector3(0, -10, 0);
        PhysicMaterial beton_mat = new PhysicMaterial("Stone Material");
        beton_mat.dynamicFriction = 0.5f;
        beton_mat.staticFriction = 0.5f;
        
        PhysicMaterial holz_mat = new PhysicMaterial("Stone Material");
        holz_mat.dynamicFriction = 0.45f;
        holz_mat.staticFriction = 0.45f;
        holz_mat.bouncyness = 0f;

        PhysicMaterial stahl_mat = new PhysicMaterial("Stahl Material");
        stahl_mat.dynamicFriction = 0.25f;
        stahl_mat.staticFriction = 0.25f;
        stahl_mat.bouncyness = 0f;
        
        // Only parts without a collider get a BoxCollider, the matching physic material and an
        // ExplosionScript that carries the material name. A rigidbody is added where one is
        // missing.
        for(int i = 1; i <= count; i++)
        {
        	bool ignore = false;
		    if (save_obj[i].name.Length >= 5 && save_obj[i].name.Substring(0, 5) == "joint") ignore = true;

            // Boxenform, default =10
            int force = 10;
            
            // setze Colliders und Masse
        	if (!save_obj[i].collider && coll)
        	{
             	save_obj[i].AddComponent(typeof(BoxCollider));
                force = (int)(save_obj[i].collider.bounds.size.x / 2 * save_obj[i].collider.bounds.size.y / 2 * save_obj[i].collider.bounds.size.z / 2);
        	   
        	   if (save_mat[i] == "beton") save_obj[i].collider.material = beton_mat;
        	   if (save_mat[i] == "holz") save_obj[i].collider.material = holz_mat;
               if (save_mat[i] == "stahl") save_obj[i].collider.material = stahl_mat;
				save_obj[i].AddComponent(typeof(ExplosionScript));
				((dynamic)save_obj[i].GetComponent(typeof(ExplosionScript))).mat = save_mat[i];
        	}
        	
            if (!save_obj[i].rigidbody && rigid) save_obj[i].AddComponent(typeof(Rigidbody));
        }
    }
    
    // ************************************************
    // $OPACITY()

    /// <summary>
    /// Alpha of Objekten.
    /// </summary>

    public void Opacity(dynamic obj, dynamic wert)
    {
        // Walks the transform tree recursively. Only leaves get the alpha shader and the new alpha
        // in their material colour.
        foreach(dynamic son in obj)
        {
            if (son.childCount == 0)
            {
				son.gameObject.renderer.material.shader = alpha_shader;
				Color farbe = son.gameObject.renderer.material.color;
				farbe.a = wert;
				son.gameObject.renderer.material.color = farbe;
				Debug.Log("Opacity " + son.name + " " + son.gameObject.renderer.material.color.a);
			}
			
			Opacity(son, wert);
        }
    }    
    
    // ************************************************
    // $SETZE_SPERRE()

    /// <summary>
    /// Sperre um das Spielfeld.
    /// </summary>

    public void Setze_Sperre()
    {
        // Barriers "sperre1" to "sperre20" are optional. Each found one gets a kinematic body and
        // a box 50 units high, centred 25 up, in local units.
        for (int i = 1; i <= 20; i++)
        {
            GameObject so = GameObject.Find("sperre" + i);
            if (so != null)
            {
                so.AddComponent(typeof(Rigidbody));
                so.AddComponent(typeof(BoxCollider));
                BoxCollider box = (BoxCollider)so.collider;
                Vector3 groesse = box.size;
                groesse.y = 50;
                box.size = groesse;
                Vector3 mitte = box.center;
                mitte.y = 25;
                box.center = mitte;
                so.rigidbody.isKinematic = true;
            }
        }
    }
    
    // ************************************************
    // $SETZE_SZENEOBJEKTE()

    /// <summary>
    /// Objekte mit Collider + Rigidbody versehen.
    /// </summary>

    public void Make_SzeneObjekte()
    {
        // Scenery is optional; without it only the log line is written.
        GameObject so = GameObject.Find("szene_objekte");
        if (so == null) Debug.Log("Keine szene_objekte gefunden!!!");
        else Setze_Collider(so.transform);
    }

    /// <summary>
    /// Leaves of the scenery tree get a kinematic rigidbody without gravity and a BoxCollider, so
    /// they block falling parts without moving.
    /// </summary>
    public void Setze_Collider(dynamic obj)
    {
        foreach(dynamic son in obj)
        {
            if (son.childCount == 0)
            {
         		son.gameObject.AddComponent(typeof(Rigidbody));
         		son.gameObject.AddComponent(typeof(BoxCollider));
				
				son.gameObject.rigidbody.useGravity = false;
				son.gameObject.rigidbody.isKinematic = true;
			}
			
			Setze_Collider(son);
        }
    }
    // ************************************************
    // $SET_START_SPIELER()

    /// <summary>
    /// Start Position des Spielers setzen.
    /// </summary>
    
    public void Setze_StartSpieler()
	{
		// Needs an object "Start" under "portale" and the "First Person Controller"; otherwise the
		// player stays where the scene put him.
		GameObject portaldummy = GameObject.Find("portale/Start");
		if (portaldummy != null)
		{
			GameObject spieler = GameObject.Find("First Person Controller");
			
			if (spieler != null)
			{
				// The player stands 2 units above the portal marker.
				spieler.transform.position = portaldummy.transform.position;
				Vector3 position = spieler.transform.position;
				position.y = spieler.transform.position.y + 2;
				spieler.transform.position = position;
				
                if (GameObject.Find("spreng_objekt") != null)
                {
                    spieler.transform.LookAt(GameObject.Find("spreng_objekt").transform);
                    // In both branches the final facing is the portal's rotation turned 180
                    // degrees about the vertical axis. A portal yaw of 90 gives -90, which is 270.
                    spieler.transform.rotation = portaldummy.transform.rotation;
					Quaternion drehung = spieler.transform.rotation;
					Vector3 winkel = drehung.eulerAngles;
					winkel.y = spieler.transform.rotation.eulerAngles.y - 180;
					drehung.eulerAngles = winkel;
					spieler.transform.rotation = drehung;
                }
                else
                {
                    // setze Spieler in die Richtung des Portalstarts
                    spieler.transform.rotation = portaldummy.transform.rotation;
					Quaternion drehung = spieler.transform.rotation;
					Vector3 winkel = drehung.eulerAngles;
					winkel.y = spieler.transform.rotation.eulerAngles.y - 180;
					drehung.eulerAngles = winkel;
					spieler.transform.rotation = drehung;
				}
				
				Debug.Log("Setze_Start_Spieler()");
			}
		}
	}
	
    // ************************************************
    // $MAKE_RENDERSETTINGS()

    /// <summary>
    /// Setup der nebligen Lichtverhaeltnisse
    /// und der Taschenlampe.
    /// </summary>
    
    public void Make_RenderSettings()
    {
		    // Grauton
        float y = 0.5f;
        // A neutral mid-grey ambient light.
        RenderSettings.ambientLight = new Color(y, y, y);
    }

    // ************************************************
    // $MAKE_BODEN()

    /// <summary>
    /// Weisst aktuellem Boden ein Rigidbody zu und setzt es Kinematisch.
    /// </summary>
    
    public void Make_Boden()
    {
        // The ground gets a kinematic rigidbody without gravity and a BoxCollider, so parts come
        // to rest on it.
        GameObject boden = GameObject.Find("Boden");
		if (boden != null)
		{
			boden.AddComponent(typeof(Rigidbody));
			boden.AddComponent(typeof(BoxCollider));
			
			boden.rigidbody.useGravity = false;
			boden.rigidbody.isKinematic = true;
        }
        else Debug.Log("Konnte Boden nicht finden!");
    }

    // ************************************************
    // $MAKE_SKYBOX()

    /// <summary>
    /// Erstellt das Skybild je nach Skyboxdaten.
    /// </summary>

    public void Make_Skybox()
	{
		// Faces are loaded from "skybox/<name>/f 0001" to "f 0006"; 0002 is front, 0004 back, 0003
		// left, 0001 right, 0005 up and 0006 down. The front face must exist, and the down face is
		// optional.
		Debug.Log("Make Skybox: " + mission_skybox);
		dynamic skybox_script = GameObject.Find("Main Camera").GetComponent(typeof(Skybox));
		if (skybox_script != null && Resources.Load("skybox/" + mission_skybox + "/f 0002"))
		{ 
		  	Texture2D front  = ((Texture2D)Resources.Load("skybox/" + mission_skybox + "/f 0002"));
		    Texture2D back  = ((Texture2D)Resources.Load("skybox/" + mission_skybox + "/f 0004"));
          	Texture2D left = ((Texture2D)Resources.Load("skybox/" + mission_skybox + "/f 0003"));
          	Texture2D right = ((Texture2D)Resources.Load("skybox/" + mission_skybox + "/f 0001"));
			Texture2D up = ((Texture2D)Resources.Load("skybox/" + mission_skybox + "/f 0005"));
        	Texture2D down = ((Texture2D)Resources.Load("skybox/" + mission_skybox + "/f 0006"));

			// Clamped wrapping keeps each face from sampling the opposite edge at its seams.
			front.wrapMode = TextureWrapMode.Clamp;
			back.wrapMode = TextureWrapMode.Clamp;
			left.wrapMode = TextureWrapMode.Clamp;
			right.wrapMode = TextureWrapMode.Clamp;
			up.wrapMode = TextureWrapMode.Clamp;

			skybox_script.material.SetTexture("_FrontTex", front);
			skybox_script.material.SetTexture("_BackTex", back);
			skybox_script.material.SetTexture("_LeftTex", left);
			skybox_script.material.SetTexture("_RightTex", right);
			skybox_script.material.SetTexture("_UpTex", up);
			if (down != null)
			{
				skybox_script.material.SetTexture("_DownTex", down);
				down.wrapMode = TextureWrapMode.Clamp;
			}
		}
		else Debug.Log("Skybox Objekt Main Camera nicht gefunden!!!!");

        // The far clip is raised so that the horizon, scaled to 1000, stays visible.
        GameObject.Find("Main Camera").camera.farClipPlane = 10000;

        // Horizont
        Debug.Log("Make Horizont: " + mission_horizont);
		// The horizon is built only when its first texture exists.
		dynamic bmpCheck = Resources.Load("horizont/" + mission_horizont + "/1");
		if (bmpCheck == null) return;
        GameObject horizont = (GameObject)Resources.Load("horizont/hrz");
        dynamic obj = Instantiate(horizont, new Vector3(0, 0, 0), Quaternion.identity);
        obj.name = "horizont";
        int gr = 1000;
        obj.transform.localScale = new Vector3(gr, gr, gr);
        // Positionstest der Ebenen im 3D Max !!! abgestimmt auf Skybox_M1
        int YPos = gr * -1 / 10;
        Vector3 hoehe = obj.transform.position;
        hoehe.y = YPos;
        obj.transform.position = hoehe;
        
        Texture2D[] tex = new Texture2D[3 + 1];
        for(int i = 1; i <= 3; i++)
        {
        	tex[i] = (Texture2D)Resources.Load("horizont/" + mission_horizont + "/" + i);
        	tex[i].wrapMode = TextureWrapMode.Clamp;
        }
        int h_nr = 1;
        // Planes "Ebene.1" to "Ebene.11" are optional, and textures 1, 2, 3 are handed out in turn
        // among the planes found. If Ebene.2 is missing, Ebene.3 gets texture 2.
        for(int i = 1; i <= 11; i++)
        {
            GameObject ebene = GameObject.Find("horizont/Ebene." + i);
            if (ebene != null)
            {
            	ebene.renderer.material.shader = alpha_shader;
        		ebene.renderer.material.mainTexture = tex[h_nr];
        		ebene.renderer.castShadows = false; 
        		ebene.renderer.receiveShadows = false; 
        		h_nr += 1;
        		if (h_nr > 3) h_nr = 1;
        	}
        }
	}

    // ************************************************
    // $GET_PUNKTE()

    /// <summary>
    /// Berechnet wieviel Punkte erreicht wurden.
    /// </summary>
    
    public int Get_Punkte()
    {
        int sum_zerstoert = 0;
        int sum_unbewegt = 0;
        int sum_masse = 0;
        
        for (int i = 1; i <= count; i++)
        {
        	// A part counts as destroyed when its ExplosionScript marks it as rubble or it has no
        	// renderer.
        	bool abzug = false;
        	bool abzug_masse = false;
        	bool truemmer = false;

			var obj = save_obj[i];
			dynamic script_truemmer = obj != null ? (dynamic)obj.GetComponent("ExplosionScript") : null;
			if (script_truemmer != null && script_truemmer.isTruemmer) truemmer = true;
			
			if (obj != null && obj.renderer == null) abzug_masse = true;
			
            if (obj != null)
			{
    			// A part that moved less than 0.3 units since the previous call, or fell below y
    			// -10, counts as at rest. Since calls come about a second apart, this is movement
    			// per second.
    			float dist = Vector3.Distance(obj.transform.position, last_pos[i]);
    			if ((Mathf.Abs(dist) < 0.3f) || obj.transform.position.y < -10) sum_unbewegt += 1;
    			last_pos[i] = obj.transform.position;
  			}
  			
  			if (abzug || truemmer || abzug_masse)
  			{
  				sum_zerstoert += 1;
  				sum_masse += save_masse[i];
  			}
  		}
  
    	// Integer percentage of the destroyed mass. 450 destroyed out of 1200 gives 45000 / 1200 =
    	// 37.
    	int quote = (int)(sum_masse * 100 / gesamt_masse);
    	if (quote > erreichte_quote) erreichte_quote = quote;
    	
    	// alle Teile stehen.
    	if (sum_unbewegt >= count && !sprengplatz_frei && Time.time > spreng_start + 3.0f)
    	{
    		Debug.Log("****  FERTIG!!! keine Teile bewegen sich mehr!");
    		Sprengung_Fertig();
		}
		
		// 100% Quote erreicht, Sprengung ist fertig
		if (quote >= 100 && !sprengplatz_frei && Time.time > spreng_start + 3.0f)
		{
    		Debug.Log("****  FERTIG!!! 100% Sprengquote erreicht!");
    		Sprengung_Fertig();
		}
  	    
  		return quote;
   }

    // ************************************************
    // $MAKE_ARRAY()

    /// <summary>
    /// Macht Array aus allen Objekten.
    /// </summary>
    
    public void Make_Array(dynamic trans)
    {
        // The container's own name prefix sets the material for its children.
        if (trans.gameObject.name.Length >= 5 && trans.gameObject.name.Substring(0, 5) == "stahl") material = "stahl";
        
        if (trans.gameObject.name.Length >= 5 && trans.gameObject.name.Substring(0, 5) == "beton") material = "beton";
        if (trans.gameObject.name.Length >= 4 && trans.gameObject.name.Substring(0, 4) == "holz") material = "holz";
        
        // Each child's prefix overrides the material. Leaves are recorded, and other children are
        // walked recursively. material is not restored when a recursive call returns, so later
        // siblings without their own prefix keep the value the subtree set last.
        foreach (dynamic so in trans)
        {
        	var prefix = so.name.Substring(0, 1);
        	prefix = string.Empty;	// hier hat wohl mal geladenes prefix geblockt
        	
			if (so.name.Length >= 5 && so.name.Substring(0, 5) == "stahl") material = "stahl";
			if (so.name.Length >= 5 && so.name.Substring(0, 5) == "beton") material = "beton";
			if (so.name.Length >= 4 && so.name.Substring(0, 4) == "holz") material = "holz";
						
			// Objekt sichern
			if (so.childCount == 0 || (prefix == "+" && prefix != "-"))
			{
				count += 1;
				save_obj[count] = so.gameObject;
				save_pos[count] = so.gameObject.transform.position;
				last_pos[count] = so.gameObject.transform.position;
				save_rot[count] = so.gameObject.transform.rotation;
				save_name[count] = so.name;
				
				// setze Groesse
				if (so.gameObject.GetComponent(typeof(MeshFilter)) != null)
            	{
	            dynamic mesh = so.gameObject.GetComponent(typeof(MeshFilter)).mesh;
				Bounds mesh_bounds = mesh.bounds;
				
				dynamic xSize = mesh_bounds.size.x;
				dynamic ySize = mesh_bounds.size.y;
				dynamic zSize = mesh_bounds.size.z;

            	// Example: bounds 2 by 2 by 5 give a mass of 20, which adds 20 to gesamt_masse.
            	save_masse[count] = (int)(xSize * ySize * zSize);
	            } else save_masse[count] = 1; 
				
				int anz_balken = 1;
				gesamt_masse += save_masse[count] * anz_balken;

				// Standartwerte mit prefix
				save_zustand[count] = 3;		// Physics und Colliders zuweisen
    			if (so.name.Length >= 5 && so.name.Substring(0, 5) == "stahl") material = "stahl";
                if (so.name.Length >= 5 && so.name.Substring(0, 5) == "beton") material = "beton";
                if (so.name.Length >= 4 && so.name.Substring(0, 4) == "holz") material = "holz";
				
                // The part keeps the material in force at this point of the walk.
                save_mat[count] = material;
			}
			else Make_Array(so);
		}
    }
    
    // ************************************************
    // $GET_MISSION()

    /// <summary>
    /// Daten der Mission werden geholt.
    /// </summary>

    public void Get_Mission()
    {
    	string loaded_level = Application.loadedLevelName;
    	Debug.Log("Level_Name: " + loaded_level);
    	// MissionData on "_MAIN" holds 1-based arrays up to mission_anzahl. The mission is found
    	// by comparing main_mission_datei with the loaded scene name; if several match, the last
    	// one wins.
    	dynamic f = GameObject.Find("_MAIN").GetComponent("MissionData");
    	
    	if (f == null) Debug.Log("keine MissionData gefunden!");
    	
    	bool found = false;
    	for(int i = 1; i <= f.mission_anzahl; i++)
    	{
    		if (f.main_mission_datei[i] == loaded_level)
    		{
    			count_sprengstoff[1] = f.sp1[i];
				count_sprengstoff[2] = f.sp2[i];
				count_sprengstoff[3] = f.sp3[i];
    			count_sprengstoff[4] = f.sp4[i];
    			mission_nr = i;
    			mission_name = f.main_mission_name[i];
    			mindest_quote = f.main_mission_mquote[i];
    			// For example, mission 3 gets "3_hiscore".
    			mission_hs_datei = mission_nr + "_hiscore";
    			mission_skybox = f.main_mission_skybox[i];
    			mission_horizont = f.main_mission_horizont[i];
    			mission_datei = f.main_mission_datei[i];
    			found = true;
    			
    			Debug.Log("Missionsdaten gefunden! name: " + mission_name + " quote: " + mindest_quote + " sp1: " + count_sprengstoff[1]);
    		}
    	}
    	
		// An unknown scene gets 99 charges of each type and fixed skybox and horizon names.
		if (!found)
		{
			mission_skybox = "faint_clouds";
			mission_horizont = "nix";
			count_sprengstoff[1] = 99;
			count_sprengstoff[2] = 99;
			count_sprengstoff[3] = 99;
			count_sprengstoff[4] = 99;
		}
		
		string modus = PlayerPrefs.GetString("modus");
		// The "modus" value in PlayerPrefs can also lift the allowances to 99, whatever the
		// mission says.
		if (modus == "hs_spiel")
		{
			count_sprengstoff[1] = 99;
			count_sprengstoff[2] = 99;
			count_sprengstoff[3] = 99;
			count_sprengstoff[4] = 99;
		}
		
		// Turns the allowances into the currently available counts and clears any charges.
		Reset_Sprengstoff();
    }
    
    // ************************************************
    // $SAVE_SPIELSTAND()

    /// <summary>
    /// Erstellt die Replay Save Datei.
    /// </summary>

    public bool Save_Spielstand(string datei)
    {
    	Debug.Log("Save_Spielstand() " + datei + " " + anzahl_ladung);
    	// The path is relative to the working directory; the old file is removed before writing.
    	File.Delete("save/" + datei);
    	
		try
		{
			StreamWriter sw = new StreamWriter("save/" + datei);
			// Five lines in the form "zuendkreis;2;1.0;", with each delay written to one decimal
			// place.
			for (int i = 1; i <= 5; i++)
			{
				string inhalt = "zuendkreis" + ";" + i + ";";
				inhalt = inhalt + zuendkreis_delay[i].ToString("f1") + ";";
				
				Debug.Log("write: " + inhalt);
				sw.WriteLine(inhalt);
			}
			
	    	// One line per existing charge, for example "sprengstoff;2;3;1.5;4;-2;wand1;": type,
	    	// circuit, x, y, z and parent name. Removed numbers are skipped, so a reload numbers
	    	// the charges without gaps.
	    	for (int i = 1; i <= anzahl_ladung; i++)
	    	{
                GameObject ob = GameObject.Find("sprengstoff" + i);
                if (ob != null)
                {
		    	    dynamic typ = bombe_typ[i];
	            	string inhalt = "sprengstoff" + ";" + typ + ";";
	            	
	            	int zk = zuendkreis[i];
	            	inhalt = inhalt + zk + ";";
	            	inhalt = inhalt + pos_sprengstoff[i].x + ";";
	            	inhalt = inhalt + pos_sprengstoff[i].y + ";";
	            	inhalt = inhalt + pos_sprengstoff[i].z + ";";
				
				    dynamic parent_obj = spreng_parent[i];
	            	inhalt = inhalt + parent_obj + ";";
	            	
            	    Debug.Log("write: " + inhalt);
					sw.WriteLine(inhalt);
	    		}
			}
			
			sw.Close();
			// True only when every line was written; any exception returns false after the log
			// line.
			return true;
		}
		catch(Exception)
		{
			Debug.Log("Konnte Datei nicht schreiben!");
			return false;
		}
	}
	
    // ************************************************
    // $LOAD_SPIELSTAND()

    /// <summary>
    /// Laden des Replays, die alle Sprengstoff gesetzt werden.
    /// </summary>

    public void Load_Spielstand(string datei)
    {
    	Debug.Log("Load_Spielstand()");
    	// Existing charges are cleared and the allowances restored; each saved charge then takes a
    	// fresh number from 1.
    	Reset_Sprengstoff();
    	string[] words = new string[100];
    	int j = 0;
		try
		{
			StreamReader sr = new StreamReader("save/" + datei);
			string s = sr.ReadLine();
			
			bool weiter = false;
			while (weiter == false)
			{
				// Lines of three characters or fewer are skipped. The first field, before a
				// semicolon, selects the kind of line.
				if (s != null && s.Length > 3)
				{
					words = s.Split(";"[0]);
					string typ = words[0];
					
					if (typ == "sprengstoff")
					{
						int die_typ = UnityBuiltins.parseInt(words[1]);
						int die_zk = UnityBuiltins.parseInt(words[2]);
						float die_px = UnityBuiltins.parseFloat(words[3]);
						float die_py = UnityBuiltins.parseFloat(words[4]);
						float die_pz = UnityBuiltins.parseFloat(words[5]);
						string die_parent = words[6];
						Setze_SaveLadung(die_typ, die_px, die_py, die_pz, die_zk, die_parent);
						Debug.Log("Setze Sprengstoff");
					}
	    			
					if (typ == "zuendkreis")
					{
						int die_zk = UnityBuiltins.parseInt(words[1]);
						float die_delay = UnityBuiltins.parseFloat(words[2]);
						// A saved delay replaces the delay of its circuit.
						zuendkreis_delay[die_zk] = die_delay;
						Debug.Log("Setze Zündkreis");
					}
					
				}
		    	
				s = sr.ReadLine();
				// Reading stops at the end of the file. On a read error, charges already placed
				// remain.
				if (s == null) weiter = true;
			}

			Debug.Log("******************");
			sr.Close();
		}
		catch (Exception)
		{
			Debug.Log("Konnte Datei nicht lesen! " + datei);
		}
	}
	
	// ************************************************
	// $KLANG()

    /// <summary>
    /// Spielt am angegebenen Ort einen Sampel ab.
    /// </summary>

	public AudioSource Klang(dynamic datei, Vector3 position, bool pitchen, bool auf_jeden_fall)
  	{
        AudioSource source = null;
        
        // A sound within 0.1 seconds of the last one is dropped unless it is forced, and then null
        // is returned.
        if (Time.time < last_klang_time + 0.1f && !auf_jeden_fall) return source;
        AudioClip my_sound = null;
        klang_nr++;

	    // Each sound gets its own object at the given position. When the clip is found, that
	    // object is destroyed two seconds after the clip ends.
	    GameObject go = new GameObject("One shot audio " + klang_nr);
	    go.transform.position = position;
	    source = (AudioSource) go.AddComponent(typeof(AudioSource));
	    if (source == null) return null;

	    my_sound = (AudioClip)Resources.Load((string)("sound/" + datei));
		if (my_sound != null)
		{
            source.clip = my_sound;
            float pitch;
            // Pitch varies randomly from 0.5 to 1.2 when requested, which makes repeated blasts
            // sound different.
            if (pitchen) pitch = Random.Range(0.5f, 1.2f);
            else pitch = 1.0f;
            source.pitch = pitch;
            source.volume = 1.0f;

            source.Play();
            Destroy(go, my_sound.length + 2);
        }
        // The throttle time is updated even for forced sounds.
        last_klang_time = Time.time;
        
        return source;
  	}
  	
	// ************************************************
	// $MAKE_BG_SOUND()

    /// <summary>
    /// Erstellt beim Start die Mission Hintergrundsounds.
    /// </summary>
    
    public void Make_BG_Sound()
    {
      	string sound = "";
	    dynamic f = GameObject.Find("_MAIN").GetComponent("MissionData");
      	// Indexed by mission_nr, which stays 0 when the scene matched no mission.
      	sound = f.main_mission_sound[mission_nr];
    	Debug.Log("BG_Klang(): " + sound + " " + mission_nr);
    	
        AudioClip my_sound = null;
  		
	    GameObject go = new GameObject("bg audio");
	    AudioSource sourcebg = (AudioSource) go.AddComponent(typeof(AudioSource));

	    // Loops quietly at volume 0.3; when the clip is missing, the object stays silent.
	    my_sound = (AudioClip)Resources.Load("bg_sound/" + sound);
		if (my_sound != null)
		{
            sourcebg.clip = my_sound;
            sourcebg.volume = 0.3f;
            sourcebg.loop = true;

            sourcebg.Play();
        }

    }

	// ************************************************
	// $MAKE_SPECIALLANGUAGE()

    /// <summary>
    /// Fuer Sondertexturen in der Missionschule.
    /// </summary>

	public void Make_SpecialLanguage()
    {
    	string loaded_level = Application.loadedLevelName;
    	Debug.Log("Level_Name: " + loaded_level);
    	
    	// Only the scene "uebung" gets language-specific board textures, loaded from the language
    	// path under "schule".
    	if (loaded_level == "uebung")
    	{
    		Debug.Log("Uebung erkannt ... Texturen austauschen");
    		dynamic tex = Resources.Load((string)(scriptLang.lang_pfad + "/schule/tafel1"));
    		GameObject o1 = GameObject.Find("bb1frnt");
    		if (o1 != null) o1.renderer.material.mainTexture = ((Texture)tex);

    		tex = Resources.Load((string)(scriptLang.lang_pfad + "/schule/tafel2"));
    		o1 = GameObject.Find("bb1frnt.2");
    		if (o1 != null) o1.renderer.material.mainTexture = ((Texture)tex);
    		
    		tex = Resources.Load((string)(scriptLang.lang_pfad + "/schule/tafel3"));
    		o1 = GameObject.Find("bb1frnt.3");
    		if (o1 != null) o1.renderer.material.mainTexture = ((Texture)tex);
    	}
    }

	// ************************************************
	// $MAUS()

    /// <summary>
    /// Prueft ob Maus im gemeinten Button Bereich ist.
    /// </summary>
    
	public bool Maus(dynamic px, dynamic py, dynamic br, dynamic h)
	{      
		float mpx = Input.mousePosition.x;
		// The mouse y, measured from the bottom, is turned into a distance from the top to match
		// GUI coordinates.
		float mpy = Mathf.Abs(Input.mousePosition.y - Screen.height);

	    // br and h are half-widths and the bounds are exclusive. With px 100 and br 50, x must lie
	    // strictly between 50 and 150.
	    if (mpx > (px - br) && mpx < (px + br) &&
	      mpy > (py - h) && mpy < (py + h)) return true;
	    else return false;
	}

	public void Main()
	{
	}
}
