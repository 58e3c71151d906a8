/*
 * Shows a centered 500x400 splash image for four seconds, then a setup window where the player
 * picks a screen resolution, a quality level, fullscreen or windowed, and optionally a language by
 * clicking flag images. All visible texts come late-bound from the component named
 * "LanguageScript" on the same GameObject, through LangText. OnGUI runs a two-phase state:
 * Init_Splash sets winSplash, and when the time runs out Init_Setup restores saved PlayerPrefs,
 * builds the resolution list from Screen.resolutions and sets winSetup. Both the quit and start
 * buttons save the choices through Write_Prefs; start then applies the chosen resolution and loads
 * the "_main_menue" scene.
 */
using System;

[Serializable]
public class SetupScript : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUISkin customSkin;

	private bool winSetup = false;
	private bool winSplash = false;

	/// <summary>
	/// Placeholder labels; Init_Setup replaces this array with the filtered list of the monitor's
	/// modes before the setup window is drawn.
	/// </summary>
	private string[] myRes = new string[] { "800x600", "1024x768", "1280x1024" };
	/// <summary>
	/// Parallel to myRes: the same index gives the Resolution behind each label; filled only in
	/// Init_Setup.
	/// </summary>
	private UnityEngine.Resolution[] myResReso;
	/// <summary>
	/// Index into myRes and myResReso; -1 means nothing chosen, so Starte_MainMenue keeps the
	/// current resolution and Write_Prefs saves 800x600.
	/// </summary>
	private int selRes = -1;
	private bool selVollbild = true;

	private UnityEngine.Texture2D callatec_logo;
	private float splash_ende = 0f;

	/// <summary>
	/// Index order matches the QualityLevel mapping in Setze_Quality; the texts are overwritten by
	/// Init_Start_Lang.
	/// </summary>
	private string[] myQuali = new string[] { "Grafik: schnellste", "Grafik: schnell", "Grafik: einfach", "Grafik: gut", "Grafik: sehr gut", "Grafik: am besten" };
	private int akt_quali = 3;

	/// <summary>
	/// Sized 4 so that indices 1 to 3 hold the flags; index 0 stays unused.
	/// </summary>
	private UnityEngine.Texture2D[] flag = new UnityEngine.Texture2D[3 + 1];

	private int prefs_width = 0;
	private int prefs_height = 0;
	/// <summary>
	/// Stored fullscreen code: 1 means windowed, 2 fullscreen; 0, as from a missing key, is turned
	/// into 1 by Init_Setup.
	/// </summary>
	private int prefs_vollbild = 0;
	private int prefs_quality = 2;

	private object scriptLang;
	private bool lang_menue = true;

	public void Awake()
	{
		// Awake runs before Start, so the window is already at the splash size before anything is
		// drawn.
		UnityEngine.Screen.SetResolution(500, 400, false);
	}

	public void Start()
	{
		this.scriptLang = this.GetComponent("LanguageScript");
		// Read once here; it decides whether eventWindow draws the flag row and handles clicks on
		// it.
		this.lang_menue = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(Boo.Lang.Runtime.RuntimeServices.GetProperty(this.scriptLang, "lang_menue"));
		this.Init_Start_Lang();
		this.flag[1] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("flag_german");
		this.flag[2] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("flag_usa");
		this.flag[3] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("flag_french");
		this.Setze_Quality();
		this.Init_Splash();
	}

	private string LangText(string key)
	{
		// Late-bound call of the language component's _LANG with the key, coerced to string;
		// scriptLang must be set in Start before any text is requested.
		return (string)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(this.scriptLang, "_LANG", new object[] { key }, typeof(UnityEngine.MonoBehaviour)), typeof(string));
	}

	public void Init_Start_Lang()
	{
		// Runs again after each language switch so that the quality labels follow the new
		// language.
		this.myQuali[0] = this.LangText("lang_graphic_fastest");
		this.myQuali[1] = this.LangText("lang_graphic_fast");
		this.myQuali[2] = this.LangText("lang_graphic_simple");
		this.myQuali[3] = this.LangText("lang_graphic_good");
		this.myQuali[4] = this.LangText("lang_graphic_better");
		this.myQuali[5] = this.LangText("lang_graphic_best");
	}

	public void Init_Splash()
	{
		UnityEngine.Screen.SetResolution(500, 400, false);
		this.callatec_logo = (UnityEngine.Texture2D)UnityEngine.Resources.Load("callatec");
		// The splash lasts four seconds of game time from this call; OnGUI compares Time.time
		// against this value.
		this.splash_ende = UnityEngine.Time.time + 4f;
		this.winSplash = true;
	}

	public void OnGUI()
	{
		if (this.winSplash) {
			// Zero margins and centered alignment let the logo fill the 500x400 rect; these edits
			// change the active skin itself, not a copy.
			UnityEngine.GUI.skin.label.margin.left = 0;
			UnityEngine.GUI.skin.label.margin.top = 0;
			UnityEngine.GUI.skin.label.margin.bottom = 0;
			UnityEngine.GUI.skin.label.margin.right = 0;
			UnityEngine.GUI.skin.label.alignment = UnityEngine.TextAnchor.MiddleCenter;
			// Centers a 500x400 box; on a 1024x768 screen, for example, x = 262 and y = 184.
			int x = (UnityEngine.Screen.width - 500) / 2;
			int y = (UnityEngine.Screen.height - 400) / 2;
			UnityEngine.GUI.Label(new UnityEngine.Rect(x, y, 500f, 400f), this.callatec_logo);
			if (UnityEngine.Time.time > this.splash_ende) {
				this.winSplash = false;
				// winSplash is cleared before Init_Setup sets winSetup, so the two phases never
				// draw together.
				this.Init_Setup();
			}
		}
		if (this.winSetup) {
			UnityEngine.GUI.skin = this.customSkin;
			int x = (UnityEngine.Screen.width - 500) / 2;
			int y = (UnityEngine.Screen.height - 400) / 2;
			// The window is redrawn through eventWindow on every GUI pass; coordinates inside it
			// are relative to the window's top-left corner.
			UnityEngine.GUI.Window(1, new UnityEngine.Rect(x, y, 500f, 400f), windowId => this.eventWindow(), string.Empty);
		}
	}

	public void eventWindow()
	{
		UnityEngine.GUI.Label(new UnityEngine.Rect(10f, 10f, 480f, 20f), this.LangText("lang_make_setup"));

		for (int i = 0; i < this.myRes.Length; i++) {
			int x;
			// Two-column grid: even indices go to x = 30 and odd ones to x = 270, and the row is i
			// / 2; for example i = 3 gives x = 270, y = 65.
			if ((i + 1) % 2 > 0) {
				x = 30;
			}
			else {
				x = 270;
			}
			int y = 40 + i / 2 * 25;
			if (this.selRes == i) {
				// The selected resolution is drawn with green text; the color is reset after the
				// loop so later controls stay white.
				UnityEngine.GUI.contentColor = UnityEngine.Color.green;
			}
			else {
				UnityEngine.GUI.contentColor = UnityEngine.Color.white;
			}
			if (UnityEngine.GUI.Button(new UnityEngine.Rect(x, y, 200f, 20f), this.myRes[i])) {
				this.selRes = i;
			}
		}
		UnityEngine.GUI.contentColor = UnityEngine.Color.white;

		// The bound check comes after the button call, so the button is always drawn and a click
		// at index 0 does nothing; the new level is applied at once.
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(10f, 340f, 20f, 20f), "<") && this.akt_quali > 0) {
			this.akt_quali = this.akt_quali - 1;
			this.Setze_Quality();
		}
		UnityEngine.GUI.Label(new UnityEngine.Rect(40f, 340f, 140f, 20f), this.myQuali[this.akt_quali]);
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(190f, 340f, 20f, 20f), ">") && this.akt_quali < this.myQuali.Length - 1) {
			this.akt_quali = this.akt_quali + 1;
			this.Setze_Quality();
		}

		string vollbildText;
		if (this.selVollbild) {
			vollbildText = this.LangText("lang_fullscreen_true");
		}
		else {
			vollbildText = this.LangText("lang_fullscreen_false");
		}
		// Only flips selVollbild; the mode takes effect in Starte_MainMenue.
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(220f, 340f, 260f, 20f), vollbildText)) {
			if (this.selVollbild) {
				this.selVollbild = false;
			}
			else {
				this.selVollbild = true;
			}
		}

		if (UnityEngine.GUI.Button(new UnityEngine.Rect(10f, 370f, 100f, 20f), this.LangText("lang_quit"))) {
			// Both exit paths save the current choices first, so Init_Setup can restore them at
			// the next launch.
			this.Write_Prefs();
			UnityEngine.Application.Quit();
		}
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(390f, 370f, 100f, 20f), this.LangText("lang_start"))) {
			this.Write_Prefs();
			this.winSetup = false;
			this.Starte_MainMenue();
		}

		if (!this.lang_menue) {
			return;
		}

		int left = 170;
		UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(left, 370f, 40f, 20f), this.flag[1]);
		UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(left + 60, 370f, 40f, 20f), this.flag[2]);
		UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(left + 120, 370f, 40f, 20f), this.flag[3]);

		// DrawTexture positions are window-relative while MausRect works in screen space, so the
		// window's centering offset is added to each hit rect.
		int offsetX = (UnityEngine.Screen.width - 500) / 2;
		int offsetY = (UnityEngine.Screen.height - 400) / 2;
		if (UnityEngine.Input.GetMouseButtonUp(0)) {
			string sprache = string.Empty;
			if (this.MausRect(new UnityEngine.Rect(left + offsetX, 370 + offsetY, 40f, 20f))) {
				UnityEngine.Debug.Log("LANG GERMAN");
				sprache = "deutsch";
			}
			if (this.MausRect(new UnityEngine.Rect(left + 60 + offsetX, 370 + offsetY, 40f, 20f))) {
				UnityEngine.Debug.Log("LANG ENGLISCH");
				sprache = "englisch";
			}
			if (this.MausRect(new UnityEngine.Rect(left + 120 + offsetX, 370 + offsetY, 40f, 20f))) {
				UnityEngine.Debug.Log("LANG FRENCH");
				sprache = "franzoesisch";
			}
			// An empty string means no flag was hit; a match saves the choice, sets sel_language
			// and lang_pfad ("_" plus the language) on the language component, reloads it through
			// GetLanguage and refreshes the quality labels.
			if (sprache != string.Empty) {
				UnityEngine.PlayerPrefs.SetString("language", sprache);
				Boo.Lang.Runtime.RuntimeServices.SetProperty(this.scriptLang, "sel_language", sprache);
				Boo.Lang.Runtime.RuntimeServices.SetProperty(this.scriptLang, "lang_pfad", Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "_", Boo.Lang.Runtime.RuntimeServices.GetProperty(this.scriptLang, "sel_language")));
				UnityScript.Lang.UnityRuntimeServices.Invoke(this.scriptLang, "GetLanguage", new object[0], typeof(UnityEngine.MonoBehaviour));
				this.Init_Start_Lang();
			}
		}
	}

	public void Starte_MainMenue()
	{
		// With no selection the resolution set for the splash stays in effect.
		if (this.selRes >= 0) {
			if (this.selVollbild) {
				UnityEngine.Screen.SetResolution(this.myResReso[this.selRes].width, this.myResReso[this.selRes].height, true);
			}
			else {
				UnityEngine.Screen.SetResolution(this.myResReso[this.selRes].width, this.myResReso[this.selRes].height, false);
			}
		}
		UnityEngine.Debug.Log("Load Level _main_menue");
		UnityEngine.Application.LoadLevel("_main_menue");
	}

	public void Setze_Quality()
	{
		// Maps index 0 to 5 onto QualityLevel; any other value leaves the current level unchanged.
		if (this.akt_quali == 0) UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Fastest;
		if (this.akt_quali == 1) UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Fast;
		if (this.akt_quali == 2) UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Simple;
		if (this.akt_quali == 3) UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Good;
		if (this.akt_quali == 4) UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Beautiful;
		if (this.akt_quali == 5) UnityEngine.QualitySettings.currentLevel = UnityEngine.QualityLevel.Fantastic;
	}

	public void Init_Setup()
	{
		UnityEngine.Debug.Log("Init_Setup()");
		// PlayerPrefs.GetInt returns 0 for missing keys, so on a first launch width and height 0
		// match no mode and quality 0 selects the fastest level.
		this.prefs_width = UnityEngine.PlayerPrefs.GetInt("prefs_width");
		this.prefs_height = UnityEngine.PlayerPrefs.GetInt("prefs_height");
		this.prefs_vollbild = UnityEngine.PlayerPrefs.GetInt("prefs_vollbild");
		this.prefs_quality = UnityEngine.PlayerPrefs.GetInt("prefs_quality");
		// A missing fullscreen pref becomes 1, so a first launch starts with windowed mode
		// selected.
		if (this.prefs_vollbild == 0) this.prefs_vollbild = 1;
		if (this.prefs_vollbild == 1) this.selVollbild = false;
		if (this.prefs_vollbild == 2) this.selVollbild = true;
		this.akt_quali = this.prefs_quality;
		this.Setze_Quality();

		UnityEngine.Debug.Log("Screen Res: " + UnityEngine.Screen.currentResolution.width + " " + UnityEngine.Screen.currentResolution.height);

		// Two passes: the first counts modes of at least 800x600 to size both arrays, the second
		// fills them in the same order.
		UnityEngine.Resolution[] resolutions = UnityEngine.Screen.resolutions;
		int anzahl = 0;
		for (int i = 0; i < resolutions.Length; i++) {
			if (resolutions[i].width >= 800 && resolutions[i].height >= 600) {
				anzahl = anzahl + 1;
			}
		}

		this.myRes = new string[anzahl];
		this.myResReso = new UnityEngine.Resolution[anzahl];
		int index = 0;
		for (int i = 0; i < resolutions.Length; i++) {
			UnityEngine.Debug.Log(resolutions[i].width + " x " + resolutions[i].height);
			if (resolutions[i].width >= 800 && resolutions[i].height >= 600) {
				if (index <= anzahl) {
					this.myRes[index] = resolutions[i].width + " x " + resolutions[i].height;
					this.myResReso[index] = resolutions[i];
					// A mode matching the saved size is preselected; if several modes match, the
					// last one wins.
					if (resolutions[i].width == this.prefs_width && resolutions[i].height == this.prefs_height) {
						this.selRes = index;
					}
				}
				index = index + 1;
			}
		}
		this.winSetup = true;
	}

	public void Write_Prefs()
	{
		// Falls back to 800x600 when no mode was listed or none was chosen.
		if (this.myResReso.Length > 0 && this.selRes >= 0) {
			this.prefs_width = this.myResReso[this.selRes].width;
			this.prefs_height = this.myResReso[this.selRes].height;
		}
		else {
			this.prefs_width = 800;
			this.prefs_height = 600;
		}
		if (!this.selVollbild) {
			this.prefs_vollbild = 1;
		}
		else {
			this.prefs_vollbild = 2;
		}
		this.prefs_quality = this.akt_quali;
		UnityEngine.PlayerPrefs.SetInt("prefs_width", this.prefs_width);
		UnityEngine.PlayerPrefs.SetInt("prefs_height", this.prefs_height);
		UnityEngine.PlayerPrefs.SetInt("prefs_vollbild", this.prefs_vollbild);
		UnityEngine.PlayerPrefs.SetInt("prefs_quality", this.prefs_quality);
		UnityEngine.Debug.Log("write prefs: quality: " + this.prefs_quality);
	}

	public bool MausRect(UnityEngine.Rect r)
	{
		float x = UnityEngine.Input.mousePosition.x;
		// Input.mousePosition has a bottom-left origin; subtracting Screen.height and taking the
		// absolute value flips y to GUI's top-left origin, e.g. y = 100 on a 768-high screen gives
		// 668. Strict comparisons make points on the edge count as outside.
		float y = UnityEngine.Mathf.Abs(UnityEngine.Input.mousePosition.y - UnityEngine.Screen.height);
		if (x > r.x && x < r.x + r.width && y > r.y && y < r.y + r.height) {
			return true;
		}
		return false;
	}

	public void Main()
	{
	}
}
