/*
 * Handles collisions and trigger contacts for one destructible piece. Impact speed is compared
 * against fixed thresholds to pick a reaction: dust on the ground, debris elsewhere, a grey
 * damaged look and a material sound. References to the ZuenderScript and DialogScript components
 * on "_MAIN" are fetched by name in Awake. All later calls on them go late-bound through the
 * UnityScript/Boo runtime, so a misspelled member name only fails when it is called.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class ExplosionScript : MonoBehaviour
{
	/// <summary>
	/// Typed as object, so every call on it is resolved by member name at runtime.
	/// </summary>
	private object scriptZuender;

	private object scriptDialog;

	private float ende_timer = 0.0f;

	/// <summary>
	/// When true, this piece ignores its own collisions, and other pieces hitting it skip their
	/// handling too.
	/// </summary>
	public bool isTruemmer = false;

	/// <summary>
	/// Sound key checked against "stahl", "beton" and "holz"; any other value gets the "beton"
	/// sound on hard hits.
	/// </summary>
	public string mat;

	private Shader alpha_shader;

	private Shader detail_shader;

	private Shader bump_shader;

	public void Awake()
	{
		scriptZuender = GameObject.Find("_MAIN").GetComponent("ZuenderScript");
		scriptDialog = GameObject.Find("_MAIN").GetComponent("DialogScript");
	}

	public void OnTriggerEnter(Collider colli)
	{
		// The water sound plays only once ZuenderScript reports "gezuendet" as true.
		if(colli.transform.name == "Daylight Water" && RuntimeServices.ToBool(RuntimeServices.GetProperty(scriptZuender, "gezuendet")))
		{
			UnityRuntimeServices.Invoke(scriptZuender, "Klang", new object[] { "water", gameObject.transform.position, true, true }, typeof(MonoBehaviour));
		}
	}

	/// <summary>
	/// Runs as a coroutine so the concrete-on-ground branch can pause 0.3 s before the sound step.
	/// </summary>
	public IEnumerator OnCollisionEnter(Collision collision)
	{
		if(isTruemmer)
		{
			yield break;
		}

		ExplosionScript gegnerScript = collision.gameObject.GetComponent<ExplosionScript>();
		if(gegnerScript != null && gegnerScript.isTruemmer)
		{
			Debug.Log("Das Gegnerteil ist ein Truemmer!");
			yield break;
		}
		if(gameObject.renderer == null)
		{
			yield break;
		}

		// A magnitude is never negative, so the Mathf.Abs calls below leave it unchanged. For
		// example, a speed of 7 passes the threshold and lands in the 5–10 band.
		float explosion_force = collision.relativeVelocity.magnitude;

		// Because of this early exit, the quiet branch at "<= 5" is reached only by a speed of
		// exactly 5.
		if(explosion_force < 5)
		{
			yield break;
		}
		string objectName = collision.transform.name;

		if(objectName.Length >= 5 && objectName.Substring(0,5) == "joint")
		{
			yield break;
		}
		// A ground hit only spawns dust. Any other object gets high angular drag and low sleep
		// thresholds so the piece settles quickly, then joints are checked and debris is made.
		if(objectName == "Terrain" || objectName == "Boden")
		{
			if(Mathf.Abs(explosion_force) >= 5)
			{
				UnityRuntimeServices.Invoke(scriptZuender, "Make_StaubwolkeKlein", new object[] { this }, typeof(MonoBehaviour));
				if(mat == "beton")
				{
					gameObject.renderer.material.shader = alpha_shader;
					gameObject.renderer.material.mainTexture = Resources.Load("tex/beton_splitter") as Texture;
					yield return new WaitForSeconds(0.3f);
				}
			}
		}
		else
		{
			gameObject.rigidbody.angularDrag = 10;
			gameObject.rigidbody.sleepAngularVelocity = 0.1f;
			gameObject.rigidbody.sleepVelocity = 0.1f;
			UnityRuntimeServices.Invoke(scriptZuender, "Check_FixedJoints", new object[] { gameObject }, typeof(MonoBehaviour));
			UnityRuntimeServices.Invoke(scriptZuender, "Make_Truemmer", new object[] { gameObject, 1 }, typeof(MonoBehaviour));
		}

		if(Mathf.Abs(explosion_force) <= 5)
		{
			// The int overload excludes its maximum, so this yields 1 or 2, giving
			// "destruction_001" or "destruction_002".
			int generate_ton = UnityEngine.Random.Range(1,3);

			UnityRuntimeServices.Invoke(scriptZuender, "Klang", new object[] { "destruction_00" + generate_ton, collision.transform.position, true, false }, typeof(MonoBehaviour));
		}
		else
		{
			// For speeds above 5 up to 10, the look matches harder hits, but the sound is "beton"
			// whatever mat holds.
			if(Mathf.Abs(explosion_force) <= 10)
			{
				gameObject.renderer.material.shader = detail_shader;
				Object bumpMap = Resources.Load("tex/bump_map");
				gameObject.renderer.material.SetTexture("_Detail", bumpMap as Texture);
				gameObject.renderer.material.color = new Color(0.7f,0.7f,0.7f);

				UnityRuntimeServices.Invoke(scriptZuender, "Klang", new object[] { "beton", gameObject.transform.position, true, false }, typeof(MonoBehaviour));
			}
			else
			{
				gameObject.renderer.material.shader = detail_shader;
				Object bumpMap = Resources.Load("tex/bump_map");
				gameObject.renderer.material.SetTexture("_Detail", bumpMap as Texture);
				gameObject.renderer.material.color = new Color(0.7f,0.7f,0.7f);

				if(mat == "stahl")
				{
					UnityRuntimeServices.Invoke(scriptZuender, "Klang", new object[] { "stahl", gameObject.transform.position, true, false }, typeof(MonoBehaviour));
				}
				else
				{
					if(mat == "beton")
					{
						UnityRuntimeServices.Invoke(scriptZuender, "Klang", new object[] { "beton", gameObject.transform.position, true, false }, typeof(MonoBehaviour));
					}
					else
					{
						if(mat == "holz")
						{
							UnityRuntimeServices.Invoke(scriptZuender, "Klang", new object[] { "holz", gameObject.transform.position, true, false }, typeof(MonoBehaviour));
						}
						else
						{
							UnityRuntimeServices.Invoke(scriptZuender, "Klang", new object[] { "beton", gameObject.transform.position, true, false }, typeof(MonoBehaviour));
						}
					}
				}
			}
		}
		// Checked after the sound step, so a "sperre" hit above 5 still gets its damage reaction
		// before hint 1 is shown.
		if(objectName.Length >= 6 && objectName.Substring(0,6) == "sperre")
		{
			Debug.Log("Sperre getroffen ... Mission abbrechen");
			if(!RuntimeServices.EqualityOperator(scriptDialog, null))
			{
				UnityRuntimeServices.Invoke(scriptDialog, "Init_Hinweis", new object[] { 1 }, typeof(MonoBehaviour));
			}
		}
	}

	public void Main()
	{
	}

	public ExplosionScript()
	{
		ende_timer = 0.0f;
		isTruemmer = false;

		alpha_shader = Shader.Find("Transparent/Diffuse");
		detail_shader = Shader.Find("Diffuse Detail");
		bump_shader = Shader.Find("Bumped Diffuse");
	}
}
