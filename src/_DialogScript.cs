/*
 * Provides a simpler dialog layer: a top menu of three drop-down windows, an icon bar with fixed
 * counts, a full-screen briefing image and a short button flash. Calls to the ZuenderScript and
 * HiscoreScript components go through the UnityScript and Boo runtime by method or property name.
 * Update clears has_focus each frame, then the menu and the icon bar set it again when the pointer
 * is over them, and OnGUI draws what those flags open. The menu depends on winMissionMenue, which
 * starts false and is not set anywhere in this class.
 */
using UnityEngine;

// ----------------------------------------------------------------------
[System.Serializable]
public class _DialogScript : MonoBehaviour
{
    public GUISkin customSkin;
    
    int eBreite=150;
    
    public Texture2D[] frames;  // Array of frames in the animation
    public int framesPerSecond=10;  // the speed of the animation.
    public int animPX=0;		// Position x
    public int animPY=0;		// Position y
    public float animEnde=0;	// Zeit in Sekunden 0= inaktive
    Texture2D[] bmpSprengstoff;
    /// <summary>
    /// Fixed display counts 12, 8, 4 and 1 for types 1 to 4, set in Awake; this class never changes
    /// them.
    /// </summary>
    int[] count_sprengstoff;
    Texture2D[] bmpAlpha;
    bool alphaStatus=true;
    Texture2D  bmpReset;
    Texture2D  bmpLaden;
    Texture2D  bmpSpeichern;
    Texture2D  bmpPult;
    Texture2D  bmpVideoPlayer;
    Texture2D  bmpSpielerKamera;
    
    // ----------------------------------------------------------------------
    public void  Awake(){
        // Textures are loaded from the resource root, and an asset that is missing or not a
        // texture becomes null through as.
        bmpSprengstoff = new Texture2D[4];
        bmpSprengstoff[0] = 	Resources.Load("sprengstoff_1") as Texture2D;
        bmpSprengstoff[1] = Resources.Load("sprengstoff_2") as Texture2D;
        bmpSprengstoff[2] = Resources.Load("sprengstoff_3") as Texture2D;
        bmpSprengstoff[3] = Resources.Load("sprengstoff_4") as Texture2D;
        
        count_sprengstoff = new int[4];
        count_sprengstoff[0] = 12;
        count_sprengstoff[1] = 8;
        count_sprengstoff[2] = 4;
        count_sprengstoff[3] = 1;
        
        bmpAlpha = new Texture2D[2];
        bmpAlpha[0] = Resources.Load("alpha_0") as Texture2D;
        bmpAlpha[1] = Resources.Load("alpha_100") as Texture2D;
        
        bmpReset= Resources.Load("btn_reset") as Texture2D;
        bmpLaden= Resources.Load("btn_laden") as Texture2D;
        bmpSpeichern= Resources.Load("btn_speichern") as Texture2D;
        bmpPult= Resources.Load("btn_pult") as Texture2D;
        bmpVideoPlayer= Resources.Load("video_player") as Texture2D;
        bmpSpielerKamera= Resources.Load("btn_kamera") as Texture2D;
    }
    
    Rect windowRect = new Rect (10,30,200,200);
    
    // ----------------------------------------------------------------------
    bool winMissionMenue=false;
    // ----------------------------------------------------------------------
    
    bool	winMission=false;
    /// <summary>
    /// Open flags of the three drop-down windows; winVideoPlayer starts true.
    /// </summary>
    bool	winSprengstoff=false;
    bool	winGebaeude=false;
    bool	winVideoPlayer=true;
    
    /// <summary>
    /// Rectangles returned by GUI.Window in OnGUI. The next Update uses them to keep a window open
    /// while the pointer is over it.
    /// </summary>
    Rect 	winMissionRect;
    Rect 	winSprengstoffRect;
    Rect 	winGebaeudeRect;
    Rect 	winVideoPlayerRect;
    
    // -----------------------------
    string[] sprengstoff_typ={"Typ 1","Typ 2","Typ 3","Typ 4"};
    /// <summary>
    /// Selected explosive type, 1 to 4.
    /// </summary>
    int sel_sprengstoff=1;
    
    // -----------------------------
    Texture2D bmpBriefing;
    
    /// <summary>
    /// Set by Zeige_Briefing. While it is set, GUI_MissionMenue draws the briefing image, and the
    /// next Fire1 press closes it.
    /// </summary>
    bool BriefingAn=false;
    
    // -----------------------------
    
    // Script holen
    object scriptZuender=null;
    
    // ----------------------------------------------------------------------
    object CallScript(object target, string method, params object[] args)
    {
        // Calls a method by name on a component whose type is known only at run time, through the
        // UnityScript runtime.
        return UnityScript.Lang.UnityRuntimeServices.Invoke(target, method, args, typeof(MonoBehaviour));
    }
    
    object ScriptProperty(object target, string name)
    {
        // Reads a property or field by name through the Boo runtime.
        return Boo.Lang.Runtime.RuntimeServices.GetProperty(target, name);
    }
    
    // ----------------------------------------------------------------------
    void Start () {
        // ZuenderScript on the same object supplies the info line; without it, the line stays
        // unset.
        scriptZuender=	GetComponent("ZuenderScript");
        if(scriptZuender!=null) info_zeile=ScriptProperty(scriptZuender,"mission_nr")+"  Mission: "+ScriptProperty(scriptZuender,"mission_name")+" Mindestquote: "+ScriptProperty(scriptZuender,"mindest_quote")+" %";
        
        object scriptHiscore=GetComponent("HiscoreScript");
        // HS_Check runs for the mission key mission_<nr>, e.g. mission_4.
        if(scriptHiscore!=null) CallScript(scriptHiscore, "HS_Check", "mission_"+ScriptProperty(scriptZuender,"mission_nr"));
    }
    // ----------------------------------------------------------------------
    bool leisteIcons = true;
    void Update () {
        // Focus is cleared first, then Update_MissionMenue and Update_LeisteIcons set it again if
        // the pointer is over their areas, so it reflects only this frame.
        has_focus=false;
        
        Update_MissionMenue();
        Update_LeisteIcons();
    }
    
    string info_zeile;
    // ------------------------------
    void OnGUI()
    {
        GUI.skin = customSkin;
        GUI_MissionMenue();
        
        if(leisteIcons) GUI_LeisteIcons();
    }
    
    bool has_focus=false;
    // ------------------------------
    public void Update_LeisteIcons()
    {
        // The regions tested here must match GUI_LeisteIcons: explosive icons start 10 px down,
        // and the bottom row has reset, save, load and pult at 500, 400, 300 and 700 px from the
        // right edge.
        if( !leisteIcons ) return;
        int W = Screen.width;
        int H = Screen.height;
        int g = 100;        // Icon-Groesse
        
        string icon="";
        if( MausRect( new Rect(W-g,H-g,g,g) ) ) icon="alpha";
        
        for(int i=0; i<=3; i++)
        {
            int h= i*g+10;
            if( MausRect( new Rect(W-g,h,g,g) ) ) icon="sprengstoff"+(i+1);
        }
        if( MausRect( new Rect(W-g*5,H-g,g,g) ) ) icon="reset";
        if( MausRect( new Rect(W-g*4,H-g,g,g) ) ) icon="save";
        if( MausRect( new Rect(W-g*3,H-g,g,g) ) ) icon="load";
        if( MausRect( new Rect(W-g*7,H-g,g,g) ) ) icon="pult";
        if( MausRect( new Rect(0,H-g,g*2,g) ) ) icon="video";
        
        if( Input.GetButtonDown("Fire1")  && icon!="")
        {
            if( icon=="alpha" )
            {
                // Opacity is called on spreng_objekt, found by name on each click, with 0.5 or 1.
                if( alphaStatus ) {
                    alphaStatus=false;
                    CallScript(scriptZuender, "Opacity", GameObject.Find("spreng_objekt").transform, 0.5f );
                }else{
                    alphaStatus=true;
                    CallScript(scriptZuender, "Opacity", GameObject.Find("spreng_objekt").transform, 1f );
                }
            }
            // sprengstoff1-4
            if(icon.Length>10 && icon.Substring(0,11)=="sprengstoff" )
            {
                // The digit after sprengstoff, at index 11, gives type 1 to 4; no count check
                // applies here.
                sel_sprengstoff=int.Parse( icon.Substring(11,1) );
            }
            if( icon=="reset" ) {
                // Reset calls Reset_Objekte with no arguments.
                CallScript(scriptZuender, "Reset_Objekte");
            }
            if( icon=="video" ) {
                int video_x=0;
                int video_y=H-g;
                // The video icon is 200 by 100 px, a 512 by 256 layout scaled by 100/256. The
                // sub-regions here only write log lines.
                float skalX = (float)g/256;
                float skalY = (float)g/256;
                // Example: the Play region starts at (15, H-85) and is 66×31.
                int x=(int)(video_x+40*skalX);
                int y=(int)(video_y+40*skalY);
                int width=(int)(170*skalX);
                int height=(int)(80*skalY);
                
                if( MausRect( new Rect(x,y, width,height) ) ) Debug.Log("Play");
                
                x=(int)(video_x+40*skalX);
                y=(int)(video_y+140*skalY);
                if( MausRect( new Rect(x,y, width,height) ) ) Debug.Log("stop");
                
                x=(int)(video_x+302*skalX);
                y=(int)(video_y+66*skalY);
                width=(int)(87*skalX);
                height=(int)(80*skalY);
                if( MausRect( new Rect(x,y, width,height) ) ) Debug.Log("1");
                
                x=(int)(video_x+390*skalX);
                y=(int)(video_y+68*skalY);
                if( MausRect( new Rect(x,y, width,height) ) ) Debug.Log("2");
                
                x=(int)(video_x+303*skalX);
                y=(int)(video_y+152*skalY);
                if( MausRect( new Rect(x,y, width,height) ) ) Debug.Log("3");
                
                x=(int)(video_x+390*skalX);
                y=(int)(video_y+152*skalY);
                if( MausRect( new Rect(x,y, width,height) ) ) Debug.Log("S");
            }
        }
        
        if(icon!="") has_focus=true;
    }
    
    // ------------------------------
    public void GUI_LeisteIcons()
    {
        int W = Screen.width;
        int H = Screen.height;
        int g = 100;        // Icon-Groesse
        Color c;
        for(int i=0; i<=3; i++)
        {
            // Each icon sits 10 px below its slot, with its count drawn in the lowest 30 px.
            int h = i*g+10;
            
            // Anzahl Objekte 
            c = GUI.color;
            c.a = 0.5f;
            // The selected type is drawn opaque, the others at half alpha.
            if(sel_sprengstoff==i+1) c.a = 1f;
            GUI.color = c;
            GUI.Label( new Rect(W-g, h, g,g), bmpSprengstoff[i]);
            GUI.contentColor = Color.white;
            GUI.Label( new Rect(W-g,h+g-30, g,30), count_sprengstoff[i].ToString() );
        }
        c = GUI.color;
        c.a = 1f;
        GUI.color = c;
        int alpha=0;
        if(alphaStatus) alpha= 1;
        GUI.Label( new Rect(W-g,H-g,g,g), bmpAlpha[alpha] );
        
        GUI.Label( new Rect(W-g*5,H-g,g,g), bmpReset );
        GUI.Label( new Rect(W-g*4,H-g,g,g), bmpSpeichern );
        GUI.Label( new Rect(W-g*3,H-g,g,g), bmpLaden );
        GUI.Label( new Rect(W-g*7,H-g,g,g), bmpPult );
        GUI.Label( new Rect(0,H-g,g*2,g), bmpVideoPlayer );
        GUI.Label( new Rect(0+g*2,H-g,g,g), bmpSpielerKamera );
        
    }
    
    // ------------------------------
    public void Update_MissionMenue()
    {
        // Nothing happens unless the menu is enabled.
        if( !winMissionMenue ) return;
        
        // Any Fire1 press closes an open briefing, wherever the pointer is.
        if( Input.GetButtonDown("Fire1") && BriefingAn ) BriefingAn=false;
        
        string elem="";
        // Hovering over a header opens its window at once, without a click.
        if( MausRect( new Rect(0,0, eBreite,22) ) ) { has_focus=true; elem="mission"; winMission=true; }
        if( MausRect( new Rect(eBreite,0, eBreite,22) ) ) { has_focus=true; elem="sprengstoff"; winSprengstoff=true; }
        if( MausRect( new Rect(eBreite*2,0, eBreite,22) ) ) { has_focus=true; elem="gebaeude"; winGebaeude=true; }
        
        // An open window stays while the pointer is over its header or its last drawn rectangle;
        // leaving both closes it.
        if( winMission ) { if( MausRect( winMissionRect ) ) has_focus=true; else if( elem!="mission") winMission=false; }
        if( winSprengstoff ) { if( MausRect( winSprengstoffRect ) ) has_focus=true; else if( elem!="sprengstoff") winSprengstoff=false; }
        if( winGebaeude ) { if( MausRect( winGebaeudeRect ) ) has_focus=true; else if( elem!="gebaeude") winGebaeude=false; }
        
        if( BriefingAn ) has_focus=true;	    // Bei Briefing-Monitor: Klick auf leere Bereich geht nicht auf Flaeche hindurch
        if( MausRect( winVideoPlayerRect ) && winVideoPlayer )  has_focus=true; 		    // wenn Maus in VideoWindow: hat_fokus->keine Maus-Aktion auf darunterliegenden Meshes (Spielfeld etc)
    }
    
    // ------------------------------
    public void GUI_MissionMenue()
    {
        if( !winMissionMenue ) return;
        
        GUI.skin = customSkin;
        
        if (GUI.Button (new Rect (0, 0, eBreite,20), "Mission"))
            if( winMission ) winMission=false; else winMission=true;
        // The returned rectangle is kept for the hover test in Update_MissionMenue.
        if( winMission ) winMissionRect = GUI.Window (1, new Rect (0,20, eBreite, 300), id => eventMission(), "");
        
        if (GUI.Button (new Rect (eBreite*1, 0, eBreite, 20), "Sprengstoff"))
            if( winSprengstoff ) winSprengstoff=false; else winSprengstoff=true;
        if( winSprengstoff ) winSprengstoffRect = GUI.Window (2, new Rect (eBreite*1,20, eBreite, 300), id => eventSprengstoff(), "");
        
        if (GUI.Button (new Rect (eBreite*2, 0, eBreite, 20), "Sprengobjekt"))
            if( winGebaeude ) winGebaeude=false; else winGebaeude=true;
        if( winGebaeude ) winGebaeudeRect = GUI.Window (3, new Rect (eBreite*2,20, eBreite, 300), id => eventGebaeude(), "");
        
        if( BriefingAn ) Draw_Briefing();
        
        // Two status lines near the bottom show the data path and the info line built in Start.
        GUI.Label( new Rect(10, Screen.height-60, 400,20), "Path: "+Application.dataPath );
        GUI.Label( new Rect(10, Screen.height-30, 400,20), "Info: "+info_zeile );
        
        // Called from OnGUI, so the flash is drawn in the GUI pass.
        Update_ButtonAnim();
    }
    // ------------------------------
    public void eventVideoPlayer()
    {
        // Play resets, loads the replay file and calls Haupt_Zuendung by name. Stop only resets,
        // and 1 to 3 move the player.
        if (GUI.Button (new Rect (10,20, 50,20), "Play"))
        {
            CallScript(scriptZuender, "Reset_Objekte");
            CallScript(scriptZuender, "Load_Spielstand", "replay");
            CallScript(scriptZuender, "Haupt_Zuendung");
        }
        if (GUI.Button (new Rect (65,20, 50,20), "Stop"))
        {
            CallScript(scriptZuender, "Reset_Objekte");
        }
        
        if (GUI.Button (new Rect (120,20, 20,20), "1"))	Setze_Kamera(1);
        if (GUI.Button (new Rect (145,20, 20,20), "2"))	Setze_Kamera(2);
        if (GUI.Button (new Rect (170,20, 20,20), "3"))	Setze_Kamera(3);
        
    }
    
    // ------------------------------
    public void Setze_Kamera(object nr)
    {
        // Cameras are found as kamera_<nr>, e.g. kamera_2; nothing happens if that object or the
        // player is missing.
        GameObject	obj =  	GameObject.Find("kamera_"+nr);
        GameObject objPlayer =  GameObject.Find("First Person Controller");
        if( (obj!=null) && (objPlayer!=null) ) {
            objPlayer.transform.position = obj.transform.position;
            // The height is fixed at 1.33 rather than taken from the marker.
            float posY= 1.33f;
            Vector3 pos = objPlayer.transform.position;
            pos.y = posY;
            objPlayer.transform.position = pos;
            objPlayer.transform.rotation = obj.transform.rotation;
            // The heading is turned by 90 degrees, not the 180 used in DialogScript: a marker at
            // 90 leaves the player at 0.
            float rot = objPlayer.transform.rotation.eulerAngles.y-90;
            Quaternion r = objPlayer.transform.rotation;
            Vector3 v = r.eulerAngles;
            v.y = rot;
            r.eulerAngles = v;
            objPlayer.transform.rotation = r;
        }
    }
    
    // ------------------------------
    public void  eventMission()
    {
        if (GUI.Button (new Rect (4,10, eBreite-4*2,20), "Briefing"))
        {
            winMission=false;
            // The flash is centred on the Briefing button, at (4+71, 10+10) = (75, 20) with
            // eBreite 150.
            ButtonAnim( new Rect (4,10, eBreite-4*2,20), 1);
            Zeige_Briefing();
        }
        if (GUI.Button (new Rect (4,40, eBreite-4*2,20), "Hilfe"))
        {
            Debug.Log("button1 Hilfe");
            winMission=false;
        }
        if (GUI.Button (new Rect (4,70, eBreite-4*2,20), "Highscores"))
        {
            Debug.Log("button1 Highscores");
            winMission=false;
            
            object scriptHiscore=GetComponent("HiscoreScript");
            // Highscores opens the list for key hiscore3, by name.
            CallScript(scriptHiscore, "HS_Zeigen", "hiscore3");
        }
        if (GUI.Button (new Rect (4,100, eBreite-4*2,20), "Speichern"))
        {
            Debug.Log("button1 Speichern");
            winMission=false;
        }
        if (GUI.Button (new Rect (4,130, eBreite-4*2,20), "Laden"))
        {
            Debug.Log("button1 Laden");
            winMission=false;
        }
        if (GUI.Button (new Rect (4,160, eBreite-4*2,20), "Reset"))
        {
            Debug.Log("button1 Reset");
            winMission=false;
            CallScript(GetComponent("ZuenderScript"), "Reset_Objekte");
        }
        if (GUI.Button (new Rect (4,270, eBreite-4*2,20), "Beenden"))
        {
            Debug.Log("Ende");
            winMission=false;
            // Beenden loads the main_menue scene.
            Application.LoadLevel( "main_menue" );
        }
    }
    // ----------------------------------------------------------------------
    public void  Zeige_Briefing()
    {
        object mis_nr = ScriptProperty(GetComponent("ZuenderScript"), "mission_nr");
        // The briefing image is resource briefing_<nr>, e.g. briefing_4.
        bmpBriefing = Resources.Load("briefing_"+mis_nr, typeof( Texture2D ) ) as Texture2D;
        Debug.Log("Zeige Briefing: "+mis_nr);
        BriefingAn=true;
    }
    // ----------------------------------------------------------------------
    public void Draw_Briefing()
    {
        // Draws the image as the largest centred square: at 1024 by 768 the side is 768, x is 128
        // and y is 0.
        int a;
        if (Screen.width>Screen.height) 
            a=Screen.height;
        else 
            a=Screen.width;
        
        int x = (Screen.width - a)/2;
        int y = (Screen.height - a)/2;
        GUI.Label (new Rect (x,y, a,a), bmpBriefing);
        
    }
    
    // ------------------------------
    public void  eventSprengstoff()
    {
        int vorher = sel_sprengstoff;
        // SelectionGrid takes and returns the 0-based index among the four entries; sel_sprengstoff is 1-based.
        sel_sprengstoff = GUI.SelectionGrid (new Rect (4,10, eBreite-4*2,200), sel_sprengstoff-1 , sprengstoff_typ, 1)+1;
        // wenn aktiv-veraenderte Auswahl, dann Fenster schliessen
        if(vorher!=sel_sprengstoff ) winSprengstoff=false;
    }
    // ------------------------------
    public void  eventGebaeude()
    {
        if (GUI.Button (new Rect (4,20, eBreite-4*2,20), "Button 1"))
        {
            Debug.Log("button1 Gebaeude");
        }
    }
    
    
    // ------------------------------------------------
    
    public void ButtonAnim(Rect r, object typ)
    {
        // Stores the centre of the button rectangle and ends the flash half a second later.
        animPX=(int)(r.x+r.width/2);
        animPY=(int)(r.y+r.height/2);
        animEnde=Time.time+0.5f;
    
    }
    public void Update_ButtonAnim()
    {
        // animEnde 0 means no flash is running.
        if(animEnde==0) return;
        
        // A 128 px frame is centred on the stored point, using frames[0].
        GUI.Label( new Rect(animPX-128/2, animPY-128/2, 128,128), frames[0]);
        
        // Cleared after its end time, so the flash lasts about 0.5 s.
        if(Time.time>animEnde) animEnde=0;
    }
    
    public bool MausRect( Rect r )
    {
        // Same conversion as DialogScript's MausRect: mouse y is flipped to GUI coordinates, and
        // borders count as outside.
        float x = Input.mousePosition.x;
        float y = Mathf.Abs(Input.mousePosition.y-Screen.height);
        
        if( x>r.x && x<r.x+r.width )
            if( y>r.y && y<r.y+r.height )
                return true;
        
        return false;
    }
    
} // class _DialogScript
