/*
 * Detonates a bomb. It uses the component it fetches from "_MAIN" in Awake to spawn fire and dust
 * clouds, hides the bomb, then gathers colliders within a radius set by typ. Each hit that has a
 * rigidbody, sits under "spreng_objekt" and is not named "Boden" gets a strength from its
 * two-character name prefix. Parts stronger than typ are only retextured. Steel or wood parts are
 * pushed and split into debris. Other parts get a splinter texture, wait 0.7 seconds, then lose
 * physics and visibility.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class BombenScript : MonoBehaviour
{
	/// <summary>
	/// Awake must run before Zuende_Bombe, because every spawn and lookup call goes through
	/// scriptZuender.
	/// </summary>
	public void Awake()
	{
		scriptZuender = GameObject.Find("_MAIN").GetComponent("ZuenderScript");
	}

	public IEnumerator Zuende_Bombe()
	{
		Debug.Log("Zuende Bombe! Typ: " + typ);
		UnityRuntimeServices.Invoke(scriptZuender, "Make_Feuerwolke", new object[]
		{
			base.transform
		}, typeof(MonoBehaviour));
		UnityRuntimeServices.Invoke(scriptZuender, "Make_StaubwolkeGross", new object[]
		{
			base.transform
		}, typeof(MonoBehaviour));
		base.renderer.enabled = false;
		// A typ outside 1–4 leaves range at 0, so the sphere has zero radius and the distance test
		// below never passes; for example, typ 3 gives a 20-unit radius.
		int range = 0;
		if (this.typ == 1)
		{
			range = 1;
		}
		else if (this.typ == 2)
		{
			range = 10;
		}
		else if (this.typ == 3)
		{
			range = 20;
		}
		else if (this.typ == 4)
		{
			range = 500;
		}
		Vector3 position = base.transform.position;
		// The sphere radius is the type's range, so stronger bombs reach more parts.
		Collider[] hits = Physics.OverlapSphere(position, range);
		int index = 0;
		// i only counts the remaining hits, while index is the real array position, so index has
		// to advance once per pass, both at the loop end and before the continue.
		for (int i = hits.Length; i > 0; i = i - 1)
		{
			if (hits[index] && (hits[index].gameObject.transform.IsChildOf(GameObject.Find("spreng_objekt").transform) && hits[index].rigidbody) && hits[index].name != "Boden")
			{
				Debug.Log("Bombe hit: " + hits[index].name);
				object material = UnityRuntimeServices.Invoke(scriptZuender, "Get_Material", new object[]
				{
					hits[index].name
				}, typeof(MonoBehaviour));
				int strength = 0;
				int k = 1;
				while (k <= 5)
				{
					// Substring(0, 2) needs names of at least two characters; a part named
					// "C_wall" matches hit_typ[3] and gets strength 3, so typ 1 or 2 leaves it
					// standing while typ 3 or 4 affects it; names matching no prefix keep strength
					// 0 and are always affected.
					string prefix = hits[index].name.Substring(0, 2);
					if (prefix == this.hit_typ[k])
					{
						strength = k;
					}
					k = k + 1;
				}
				if (this.typ < strength)
				{
					Debug.Log(string.Concat(new object[]
					{
						"Sprengung keine Wirkung auf ",
						hits[index].name,
						" bomben-typ: ",
						this.typ,
						" staerke: ",
						strength
					}));
					hits[index].renderer.material.shader = this.detail_shader;
					Texture splitterTex = (Texture)Resources.Load("tex/splitter");
					splitterTex.wrapMode = TextureWrapMode.Repeat;
					hits[index].renderer.material.SetTexture("_Detail", splitterTex);
					hits[index].renderer.material.color = new Color(0.5f, 0.5f, 0.5f);
					// The part resists; the later hits in the array are still processed.
					index = index + 1;
					continue;
				}
				else if (object.Equals(material, "stahl") || object.Equals(material, "holz"))
				{
					hits[index].gameObject.rigidbody.AddForce(new Vector3(500f, 50f, 500f));
					UnityRuntimeServices.Invoke(scriptZuender, "Make_Truemmer", new object[]
					{
						hits[index].gameObject,
						1
					}, typeof(MonoBehaviour));
					UnityRuntimeServices.Invoke(scriptZuender, "Check_FixedJoints", new object[]
					{
						hits[index]
					}, typeof(MonoBehaviour));
				}
				else
				{
					UnityRuntimeServices.Invoke(scriptZuender, "Check_FixedJoints", new object[]
					{
						hits[index]
					}, typeof(MonoBehaviour));
					hits[index].gameObject.renderer.material.shader = this.alpha_shader;
					hits[index].gameObject.renderer.material.color = new Color(0.7f, 0.7f, 0.7f, 1f);
					Texture betonTex = (Texture)Resources.Load("tex/beton_splitter");
					hits[index].gameObject.renderer.material.SetTexture("_MainTex", betonTex);
					// The coroutine pauses once per splintered part, so such parts break one after
					// another; the null check afterwards covers a part destroyed during the wait.
					yield return new WaitForSeconds(0.7f);
					if (hits[index] != null)
					{
						UnityRuntimeServices.Invoke(scriptZuender, "Make_Truemmer", new object[]
						{
							hits[index].gameObject,
							1
						}, typeof(MonoBehaviour));
						UnityEngine.Object.Destroy(hits[index].rigidbody);
						UnityEngine.Object.Destroy(hits[index].collider);
						hits[index].gameObject.renderer.enabled = false;
					}
				}
				RuntimeServices.SetProperty(hits[index].gameObject.GetComponent("ExplosionScript"), "isTruemmer", true);
				// Distance is measured between transform positions rather than collider surfaces,
				// so a hit returned by the overlap can still fail this test.
				float distance = Vector3.Distance(base.transform.position, hits[index].transform.position);
				if (Mathf.Abs(distance) < range)
				{
					Debug.Log("Destroy: " + hits[index].name);
					if (object.Equals(material, "beton"))
					{
						UnityRuntimeServices.Invoke(scriptZuender, "Check_FixedJoints", new object[]
						{
							hits[index]
						}, typeof(MonoBehaviour));
					}
					RuntimeServices.SetProperty(hits[index].gameObject.GetComponent("ExplosionScript"), "isTruemmer", true);
				}
			}
			index = index + 1;
		}
		yield return null;
	}

	public void Main()
	{
	}

	public Material swolke_mat;

	public GameObject bomben_staubwolke;

	public GameObject feuer_wolke;

	private object scriptZuender;

	public int typ = 1;

	private object sphere;

	/// <summary>
	/// Entry k is the name prefix for strength k; index 0 is never compared because the prefix loop
	/// starts at 1.
	/// </summary>
	private string[] hit_typ = new string[]
	{
		string.Empty,
		"A_",
		"B_",
		"C_",
		"D_",
		"E_"
	};

	private Shader alpha_shader = Shader.Find("Transparent/Diffuse");

	private Shader detail_shader = Shader.Find("Diffuse Detail");
}
