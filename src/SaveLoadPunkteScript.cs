/*
 * Records the starting pose of every object beneath the object named spreng_objekt when the
 * component wakes. After that, R restores those poses, and P logs how many pieces have drifted
 * more than one unit from them. Make_Array fills four parallel arrays from index 1 up to count, so
 * Get_Punkte and Reset_Objekte read matching slots. Slot 0 stays empty, so slots 1 to 999 hold
 * pieces.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SaveLoadPunkteScript : MonoBehaviour
{
	private Vector3[] save_pos;

	private Quaternion[] save_rot;

	private string[] save_name;

	private GameObject[] save_obj;

	/// <summary>
	/// Number of recorded pieces, which is also the highest filled array index.
	/// </summary>
	private int count;

	public SaveLoadPunkteScript()
	{
		save_pos = new Vector3[1000];
		save_rot = new Quaternion[1000];
		save_name = new string[1000];
		save_obj = new GameObject[1000];
		count = 0;
	}

	public void Update()
	{
		if (Input.GetKeyUp("r"))
		{
			Reset_Objekte();
		}
		if (Input.GetKeyUp("p"))
		{
			Get_Punkte();
		}
	}

	public void Awake()
	{
		// Only descendants of the found object are recorded, not the object itself.
		Make_Array(GameObject.Find("spreng_objekt").transform);
	}

	public void Get_Punkte()
	{
		int moved = 0;
		int i;
		for (i = 1; i <= count; i++)
		{
			// Pieces are kept by reference, so pieces that share a name stay apart.
			GameObject teil = save_obj[i];
			if (teil != null)
			{
				float distance = Vector3.Distance(teil.transform.position, save_pos[RuntimeServices.NormalizeArrayIndex(save_pos, i)]);
				// A piece within one unit of its saved position counts as unmoved.
				if (distance > 1f)
				{
					moved++;
				}
			}
		}
		// Integer division truncates, so 3 moved out of 8 gives 300 / 8 = 37 percent.
		int percent = moved * 100 / count;
		Debug.Log("Bewegte Teile " + moved + " von " + count + " = " + percent + "%");
	}

	public void Reset_Objekte()
	{
		for (int i = 1; i <= count; i++)
		{
			GameObject teil = save_obj[i];
			if (teil != null)
			{
				// Reset re-enables the collider and renderer, where the piece has them, along with
				// restoring the saved pose.
				if (teil.collider != null)
				{
					RuntimeServices.SetProperty(teil.collider, "enabled", true);
				}
				teil.transform.position = save_pos[RuntimeServices.NormalizeArrayIndex(save_pos, i)];
				teil.transform.rotation = save_rot[RuntimeServices.NormalizeArrayIndex(save_rot, i)];
				if (teil.renderer != null)
				{
					teil.renderer.enabled = true;
				}
			}
		}
	}

	public void Make_Array(object trans)
	{
		// Iterates the children of a Transform. The recursive call below records each child's own
		// children right after that child, depth first.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(trans);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			count++;
			save_pos[RuntimeServices.NormalizeArrayIndex(save_pos, count)] = (Vector3)RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(current, "gameObject"), "transform"), "position");
			UnityRuntimeServices.Update(enumerator, current);
			save_rot[RuntimeServices.NormalizeArrayIndex(save_rot, count)] = (Quaternion)RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(current, "gameObject"), "transform"), "rotation");
			UnityRuntimeServices.Update(enumerator, current);
			save_name[RuntimeServices.NormalizeArrayIndex(save_name, count)] = (string)RuntimeServices.Coerce(RuntimeServices.GetProperty(current, "name"), typeof(string));
			UnityRuntimeServices.Update(enumerator, current);
			// This object reference is the one that Reset_Objekte and Get_Punkte later look up by
			// index.
			save_obj[count] = (GameObject)RuntimeServices.GetProperty(current, "gameObject");
			Make_Array(current);
			UnityRuntimeServices.Update(enumerator, current);
		}
	}

	public void Main()
	{
	}
}
