/*
 * Keeps a 100-place high score table in three parallel arrays and shows it in Unity IMGUI windows,
 * ten places per page. Local lists are text files under save/, and HS_Check writes a blank file
 * when one cannot be opened. HS_Make_Eintrag reloads the file, inserts the new score and rewrites
 * it. A world list is fetched by a coroutine and parsed into the same arrays, so the table shows
 * whichever list loaded last. HS_Eintrag stores a pending score and opens a dialog whose confirm
 * button calls HS_Make_Eintrag.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class HiscoreScript : MonoBehaviour
{
	string hs_world_url = "http://www.highscores.example/__Wii-HS__/hiscore.php";

	public GUISkin customSkin;

	int hs_modus = 0;
	
	/// <summary>
	/// Index 0 is unused: places 1 to 100 sit in slots 1 to 100, so each array holds 101.
	/// </summary>
	public string[] hs_name = new string[101];
	public int[] hs_punkte = new int[101];
	public string[] hs_datum = new string[101];

	/// <summary>
	/// Current page, 1 to 10; page n shows places (n-1)*10+1 to n*10.
	/// </summary>
	int hs_seite = 1;

	object hs_datei;

	string hs_eintrag_datei;

	string hs_eintrag_name;
	/// <summary>
	/// Boxed int set by HS_Eintrag; DrawEintragWindow unboxes it with a cast.
	/// </summary>
	object hs_eintrag_punkte;

	object winHighscore;
	public bool anHighscore = false;

	object winEintrag;
	bool anEintrag = false;

	int selMission = 1;

	// Script
	object scriptMain;
	DialogScript scriptDialog;
	LanguageScript scriptLang;
	
	void Start()
	{
		GameObject main_var = GameObject.Find("MAIN_VAR");

		if(main_var != null)
			scriptMain = GameObject.Find("MAIN_VAR").GetComponent("MainVarScript");

		// Needs a _MAIN object carrying DialogScript; its mission_nr names the lists and its
		// has_focus is set when the table opens.
		scriptDialog = (DialogScript)GameObject.Find("_MAIN").GetComponent("DialogScript");

		scriptLang = (LanguageScript)this.GetComponent("LanguageScript");
	}
	
	void OnGUI()
	{
		GUI.skin = customSkin;

		int fensterbreite;
		int fensterhoehe;
		int posX;
		int posY;
		string title;

		// The two flags are independent, so both windows can be drawn in one frame; ids 98 and 99
		// keep them apart.
		if(anHighscore)
		{
			title = "";
			
			fensterbreite = 600;
	    	fensterhoehe = 440;
	    
    		// Centres the window; on a 1280-wide screen, (1280-600)/2 = 340.
    		posX = (Screen.width - fensterbreite) / 2;
    		posY = (Screen.height - fensterhoehe) / 2;
			
    		winHighscore = GUI.Window(98, new Rect(posX, posY, fensterbreite, fensterhoehe), id => DrawHighscoreWindow(), title);
		}

		if(anEintrag)
		{
			title = scriptLang._LANG("lang_hs_entry");

			fensterbreite = 300;
	    	fensterhoehe = 200;
	    
    		posX = (Screen.width - fensterbreite) / 2;
    		posY = (Screen.height - fensterhoehe) / 2;
			
    		winEintrag = GUI.Window(99, new Rect(posX, posY, fensterbreite, fensterhoehe), id => DrawEintragWindow(), title);
		}
	}

	public void DrawHighscoreWindow()
	{
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;

		GUI.Label(new Rect(10, 10, 580, 20), scriptLang._LANG("lang_hs_page") + " " + hs_seite);

		if(GUI.Button(new Rect(10, 40, 120, 20), scriptLang._LANG("lang_hs_local_list")))
		{
			HS_Read("mission_" + scriptDialog.mission_nr);
		}
		
		if(GUI.Button(new Rect(600-130, 40, 120, 20), scriptLang._LANG("lang_hs_world_list")))
		{
			StartCoroutine(HS_WorldRead(scriptDialog.mission_nr));
		}

		for(int i = 1; i <= 10; i++)
		{
			// Place number for this row; on page 3, row 1 gives (3-1)*10+1 = 21.
			int p = (hs_seite-1) * 10 + i;
			
			GUI.skin.label.alignment = TextAnchor.MiddleRight;
			GUI.Label(new Rect(10,   80 + (i-1) * 30,  40, 30), p.ToString());
			
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.Label(new Rect(50,   80 + (i-1) * 30, 340, 30), hs_name[p]);
			GUI.Label(new Rect(390,  80 + (i-1) * 30, 100, 30), hs_punkte[p].ToString());
			GUI.Label(new Rect(490,  80 + (i-1) * 30, 100, 30), hs_datum[p]);
		}

		if(GUI.Button(new Rect(250, 400, 100, 20), scriptLang._LANG("lang_ok")))
		{
			anHighscore = false;
		}

		if(GUI.Button(new Rect(10, 400, 40, 20), "<"))
		{
			// Paging wraps: back from page 1 goes to 10, forward from 10 goes to 1.
			if(hs_seite > 1)
				hs_seite--;
			else
				hs_seite = 10;
		}
		
		if(GUI.Button(new Rect(550, 400, 40, 20), ">"))
		{
			if(hs_seite < 10)
				hs_seite++;
			else
				hs_seite = 1;
		}

		GUI.BringWindowToFront(98);
	}

	public void DrawEintragWindow()
	{
		GUI.Label(new Rect(10, 30, 280, 40), scriptLang._LANG("lang_hs_scored") + ": " + hs_eintrag_punkte.ToString());
		
		GUI.Label(new Rect(10, 50, 280, 40), scriptLang._LANG("lang_hs_enter_name") + ".");
		
		GUI.Label(new Rect(10, 100, 100, 200), scriptLang._LANG("lang_hs_name") + ":");

		// The text field uses the default skin, then the custom skin is restored for the buttons
		// below.
		GUI.skin = null;

		hs_eintrag_name = GUI.TextField(new Rect(10, 120, 280, 20), hs_eintrag_name);
		
		GUI.skin = customSkin;

		if(GUI.Button(new Rect(190, 170, 100, 20), scriptLang._LANG("lang_hs_make_entry")))
		{
			// Writes to the local file named when the dialog opened, not to the world list.
			HS_Make_Eintrag(hs_eintrag_datei, hs_eintrag_name, (int)hs_eintrag_punkte);
			
			anEintrag = false;
		}

		if(GUI.Button(new Rect(10, 170, 100, 20), scriptLang._LANG("lang_cancel")))
		{
			anEintrag = false;
		}

		GUI.BringWindowToFront(99);
	}

	public IEnumerator HS_WorldRead(object mnr)
	{
		string dateiname = "spreng_" + mnr.ToString();
		
		// Time.time makes each request URL differ from the last.
		string data_url = hs_world_url + "?art=hs_zeigen&id=" + dateiname + "&time=" + Time.time;
		
		Debug.Log("HS_WordlRead: data_url " + data_url);
		
		WWW data_post = new WWW(data_url);
		
		yield return data_post;
		
		Debug.Log("HS_WorldRead: " + data_post.data + " " + data_post.bytes.Length);
		
		UTF8Encoding	encoding = new UTF8Encoding(); 
		Debug.Log(encoding.GetString(data_post.bytes)); 
		
		string front = encoding.GetString(data_post.bytes);
		Debug.Log("wo: " + front);
		
		// The reply is read as '&'-joined key=value pairs: n1..n100 names, p scores, d dates; a
		// missing key gives an empty string.
		for(int i = 1; i <= 100; i++)
		{
			hs_name[i] = RWert("n"+i.ToString(), front);
			
			string pkt = RWert("p"+i.ToString(), front);
			// An empty place, or a failed request, has no score: it counts as 0.
			int.TryParse(pkt, out hs_punkte[i]);
			
			hs_datum[i] = RWert("d"+i.ToString(), front);
			
			Debug.Log(hs_name[i] + " - " + hs_punkte[i] + " - " + hs_datum[i]);
		}

		hs_seite = 1;
		
		scriptDialog.has_focus = true;
		
		anHighscore = true;
	}

	public IEnumerator HS_WorldEintrag(object mnr, string pseudo, int punkte)
	{
		string dateiname = "spreng_" + mnr;
		
		string data_url = hs_world_url + "?art=hs_eintrag&data=" + codieren("art=hs_eintrag&id=" + dateiname + "&pseudo=" + pseudo + "&punkte=" + punkte);
		
		WWW data_post = new WWW(data_url);

		yield return data_post;

		Debug.Log("HS_WorldEintrag: " + data_url);
	}

	public string codieren(object was)
	{
		string erg = "";
		string text = was.ToString();
		
		for(int i = 0; i < text.Length; i++)
		{
			string ch = "";
			// Each character becomes three digits: its code plus 13, left-padded to three digits,
			// then rotated so the last digit comes first. For 'a', 97+13 = 110 gives "011"; for
			// 'A', 65+13 = 78 pads to "078" and gives "807".
			int p = System.Convert.ToInt32(text.Substring(i, 1)[0]);
			
			p += 13;
			
			ch = p.ToString();
			
			if(ch.Length < 3)
				ch = "0" + ch;
			
			string ch2 = "";
			
			ch2 = ch.Substring(2, 1) + ch.Substring(0, 1) + ch.Substring(1, 1);

			erg += ch2;
		}

		return erg;
	}
	
	public string RWert(object was, object wo)
	{
		// Splits on '&', then on '='; if a key appears more than once the last value wins, and no
		// match returns an empty string.
		string[] strings = wo.ToString().Split("&"[0]);
		string erg = "";
		
		for(int i = 0; i < strings.Length; i++)
		{
			string[] substrings = strings[i].Split("="[0]);
			
			if(object.Equals(substrings[0], was))
				erg = substrings[1];
		}

		return erg;
	}

	public void HS_Zeigen(string datei, object modus)
	{
		// modus must hold a boxed int, or the cast throws.
		hs_modus = (int)modus;
		hs_seite = 1;
		
		// HS_Check makes sure a file exists, blank if it could not be opened, before HS_Read loads
		// it.
		HS_Check(datei);
		HS_Read(datei);

		scriptDialog.has_focus = true;
		anHighscore = true;
	}

	public void HS_Eintrag(string datei, string name, int punkte)
	{
		hs_eintrag_datei = datei;
		hs_eintrag_punkte = punkte;
		hs_eintrag_name = name;
		
		anEintrag = true;
	}
	
	public void HS_Make_Eintrag(string datei, string name, int punkte)
	{
		HS_Check(datei);

		int	platz = -1;

		// Scans from the bottom, so platz ends as the highest place whose score is not above
		// punkte, and a tie goes above the existing equal score. Scores 500, 300, 300 with punkte
		// 300 give platz 2. If punkte beats none, platz stays -1 and the list is rewritten
		// unchanged.
		for(int i = 100; i >= 1; i--)
			if(punkte >= hs_punkte[i])
				platz = i;

		if(platz >= 1)
		{
			Debug.Log("platz: " + platz);

			// Moves each place from platz to 99 down one; the old place 100 is dropped.
			for(int i = 100; i > platz; i--)
			{
				hs_punkte[i] = hs_punkte[i-1];
				hs_datum[i] = hs_datum[i-1];
				hs_name[i] = hs_name[i-1];
			}
			
			hs_punkte[platz] = punkte;
			hs_name[platz] = name;

			string m_datum = DateTime.Now.ToString("dd.MM.yy");
			hs_datum[platz] = m_datum;

			Debug.Log("datum: " + m_datum);
		}

		HS_Write(datei);
	}

	public void HS_Check(string datei)
	{
		string dateiname = "save/" + datei + ".dat";

		try
		{
			StreamReader sr;
			
			// Opening only tests for a readable file; any failure resets the arrays and writes a
			// blank list.
			sr = File.OpenText(dateiname);
			sr.Close();

			HS_Read(datei);
		}
		catch(Exception)
		{
			Debug.Log("Konnte Datei " + datei + " nicht lesen!");
			
			HS_Reset();
			HS_Write(datei);
		}
	}

	public void HS_Reset()
	{
		for(int i = 1; i <= 100; i++)
		{
			hs_name[i] = "---";
			hs_punkte[i] = 0;
			hs_datum[i] = "";
		}
	}
	

	public void HS_Write(string datei)
	{
		string dateiname = "save/" + datei + ".dat";

		try
		{
			StreamWriter sw = new StreamWriter(dateiname);

			// File layout is 300 lines: name, score and date for each place in order, which
			// HS_Read expects.
			for(int i = 1; i <= 100; i++)
			{
				sw.WriteLine(hs_name[i]);
				sw.WriteLine(hs_punkte[i]);
				sw.WriteLine(hs_datum[i]);
			}

			sw.Close();

			Debug.Log("HS_Write() fertig!");
		}
		catch(Exception)
		{
			Debug.Log("Konnte Datei " + datei + " nicht schreiben!");
		}
	}

	public void HS_Read(string datei)
	{
		string dateiname = "save/" + datei + ".dat";

		try
		{
			using StreamReader sr = new StreamReader(dateiname);

			for(int i = 1; i <= 100; i++)
			{
				hs_name[i] = sr.ReadLine();
				// A missing or non-numeric score line throws. Earlier places and this place's name
				// are then already replaced, and later places keep their old values.
				hs_punkte[i] = int.Parse(sr.ReadLine());
				hs_datum[i] = sr.ReadLine();
			}

			sr.Close();

			Debug.Log("HS_Read() fertig!");
		}
		catch(Exception)
		{
			Debug.Log("Konnte Datei " + datei + " nicht lesen!");	
		}
	}
}
