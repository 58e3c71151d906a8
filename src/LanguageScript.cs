/*
 * Reads a one-line config resource to either fix the language or switch on multi-language mode,
 * then Awake loads that language's "in_game" resource of key;text lines into parallel arrays that
 * _LANG searches by key. In multi mode the language comes from PlayerPrefs "language", falls back
 * to "englisch" when empty, and is saved back after loading. GetConfig separately scans a file on
 * disk for a key.
 */
using UnityEngine;
using System.IO;

[System.Serializable]

public class LanguageScript : MonoBehaviour
{	
public string sel_language;   // *** englisch, deutsch, franzoesisch, .. 
public string lang_pfad;

string[] lang_variable;
string[]  lang_uebersetzung;
int lang_anzahl;

// description
// *** Dependend on config file 
// *** - only one language shown / multi_language -> player can change default with variable sel_langauge
bool multi_language;  
public bool lang_menue;


public LanguageScript()
{
	// Entries live at indexes 1 to lang_anzahl, so index 0 stays unused and at most 999 lines fit.
	lang_variable = new string [1000];
	lang_uebersetzung = new string [1000];
	lang_anzahl = 0;
    
	multi_language = false;
	lang_menue = false;
}

public void Awake() 
{
	Get_ConfigSprache();
		
	// *** load languages		
	if (multi_language == true) 
	{
		sel_language= PlayerPrefs.GetString("language");
		if (sel_language == string.Empty) sel_language = "englisch";
	}
	
	// For example "englisch" gives "_englisch", so GetLanguage loads "_englisch/in_game".
	lang_pfad = "_"+sel_language;

	Debug.Log("language: "+sel_language);
	
	GetLanguage();

 	PlayerPrefs.SetString("language", sel_language);
} // awake





public void Get_ConfigSprache()
{
      TextAsset sprachwahl = (TextAsset) Resources.Load("_sprachwahl");
      Debug.Log ("*** cfg_sprache: "+sprachwahl.text);
      string[] SFen;  
      // Only the first field counts; any other value leaves sel_language as set in the inspector.
      SFen = sprachwahl.text.Split(";"[0]); 
		
      if (SFen[0] == "multi")
      	{
      	multi_language = true;
      	lang_menue = true;
       	Debug.Log ("*** multi");
      	}
		
      if (SFen[0] == "deutsch")       		sel_language = "deutsch";
      if (SFen[0] == "englisch")      		sel_language = "englisch";
      if (SFen[0] == "franzoesisch")   		sel_language = "franzoesisch";
      if (SFen[0] == "ungarisch")   		sel_language = "ungarisch";

}

	

public string _LANG(string was)
{
		string ergebnis = "";
		// The first matching key wins; an unknown key returns "".
		for (int i=1;i<=lang_anzahl;i++)
		{
			if (lang_variable[i] == was) 
			{
				ergebnis = lang_uebersetzung[i];
				break;
			}
		}
		return ergebnis;
		
}

    public void GetLanguage()
    {    	
    	
    	lang_anzahl =0;
    	
    	string dateiname = lang_pfad+"/in_game";
    	TextAsset game = (TextAsset) Resources.Load(dateiname);
    	string[] gfen = game.text.Split("\n"[0]); 
    	
    	// Lines of three characters or fewer are skipped; every kept line needs a ";" so that
    	// sfen[1] exists.
    	for (int i=0;i<gfen.Length;i++) if (gfen[i].Length > 3) {
	    	string[] sfen;  
	    	sfen = gfen[i].Split(";"[0]);  
	    	
	      lang_anzahl++;
	  	 	lang_variable[lang_anzahl]=sfen[0];
	  	 	lang_uebersetzung[lang_anzahl]=sfen[1];
      } // if
	} 


public string GetConfig(string wo, string was) {
  	try {
   	using StreamReader sr = new StreamReader (wo);

		string erg = string.Empty;
		
		string zeile = sr.ReadLine();
		
		// Stops at the first match, but a match with an empty second field lets the scan go on.
		while ((zeile != null)&&(erg == string.Empty))
			{
			string[] SFen;  
		  SFen = zeile.Split(";"[0]); 	

			if (SFen[0] == was) 
				{
				erg = SFen[1];
				}
							
			zeile = sr.ReadLine();			
			}
  		
  		
		sr.Close (); 
		
		return erg;   
    }
  	catch (System.Exception) {
    Debug.Log ("Konnte Datei "+wo+" nicht lesen!");
    return string.Empty;
   }       
}



public void Main() 
	{
	}
	
}
