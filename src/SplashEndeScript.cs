/*
 * Shows a language-specific end-screen image in a fixed 700x500 window and reacts to left-button
 * releases on two hotspots: one opens a web page, the other quits. The image path is built from
 * the language saved in PlayerPrefs. Klang plays a sound resource on a new GameObject whose name
 * doubles as a guard against playing the same sound twice.
 */
using System;

[Serializable]
public class SplashEndeScript : UnityEngine.MonoBehaviour
{
	private UnityEngine.Texture2D bmpEndeSplash;
	
	public void Start()
	{
		string data = UnityEngine.PlayerPrefs.GetString("language");
		// The path is "_" plus the saved language plus "/demo_endscreen"; GetString returns an
		// empty string for a missing key.
		this.bmpEndeSplash = (UnityEngine.Texture2D)UnityEngine.Resources.Load(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("_", data), "/demo_endscreen"));
		UnityEngine.Screen.SetResolution(700, 500, false);
	}

	public void Update()
	{
		if (UnityEngine.Input.GetKeyUp("mouse 0")) {
			// Hotspot rects use top-left screen coordinates from MausRect and fit the 700x500
			// window.
			if (this.MausRect(new UnityEngine.Rect(103f, 395f, 420f, 45f))) {
				UnityEngine.Debug.Log("www.product-site.example");
				UnityEngine.Application.OpenURL("http://www.product-site.example");
			}
			if (this.MausRect(new UnityEngine.Rect(573f, 442f, 107f, 45f))) {
				UnityEngine.Application.Quit();
			}
		}
	}

	public void OnGUI()
	{
		// Resetting the skin each pass means the margin and padding edits below act on the default
		// skin.
		UnityEngine.GUI.skin = null;
		this.GUI_EndeSplash();
	}
	
	public void GUI_EndeSplash()
	{
		UnityEngine.GUI.skin.label.margin.right = 0;
		UnityEngine.GUI.skin.label.margin.left = 0;
		UnityEngine.GUI.skin.label.margin.top = 0;
		UnityEngine.GUI.skin.label.margin.bottom = 0;
		UnityEngine.GUI.skin.label.padding.top = 0;
		UnityEngine.GUI.skin.label.padding.bottom = 0;
		UnityEngine.GUI.Label(new UnityEngine.Rect(0f, 0f, 700f, 500f), this.bmpEndeSplash);
	}
	
	public bool MausRect(UnityEngine.Rect r)
	{
		float x = UnityEngine.Input.mousePosition.x;
		float y = UnityEngine.Mathf.Abs(UnityEngine.Input.mousePosition.y - UnityEngine.Screen.height);
		if (x > r.x && x < r.x + r.width && y > r.y && y < r.y + r.height) {
			return true;
		}
		return false;
	}
	
	public UnityEngine.AudioSource Klang(object datei, object loop_an)
	{
		UnityEngine.AudioSource result;
		// If an object named "sound_" plus datei already exists, nothing plays and null is
		// returned.
		if (UnityEngine.GameObject.Find((string)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "sound_", datei), typeof(string)))) {
		}
		else {
			UnityEngine.AudioClip clip = null;
			UnityEngine.GameObject gameObject = new UnityEngine.GameObject((string)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "sound_", datei), typeof(string)));
			UnityEngine.AudioSource audioSource = (UnityEngine.AudioSource)gameObject.AddComponent(typeof(UnityEngine.AudioSource));
			if (!(audioSource == null)) {
				clip = (UnityEngine.AudioClip)UnityEngine.Resources.Load((string)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "sound/", datei), typeof(string)));
				if (clip != null) {
					audioSource.clip = clip;
					float pitch = 1f;
					audioSource.pitch = pitch;
					audioSource.volume = 1f;
					// loop_an decides both whether the source loops and whether its object is
					// destroyed afterwards.
					audioSource.loop = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(loop_an);
					audioSource.Play();
					UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition",
						Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition",
							Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "Klang: ", datei),
							" pitch: "),
						pitch));
					if (!Boo.Lang.Runtime.RuntimeServices.ToBool(loop_an)) {
						// A one-shot sound's object is removed after the clip's length in seconds,
						// which also frees the name for the next call.
						UnityEngine.Object.Destroy(gameObject, clip.length);
					}
				}
				// The source is returned even when the clip failed to load; then it stays silent
				// and its object is not destroyed.
				result = audioSource;
				return result;
			}
		}
		result = null;
		return result;
	}
	
	public void Main()
	{
	}
}
