/*
 * Holds public mode, mission number, last-mode and profile fields on a component, defaulting mode
 * to "mission" and mission and profile to 1, and logs last_modus on Awake.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class MainVarScript : MonoBehaviour
{
	public string main_modus;
	public int main_mission_nr;
	public string last_modus;
	public int akt_profil;

	public MainVarScript()
	{
		main_modus = "mission";
		main_mission_nr = 1;
		akt_profil = 1;
	}

	public void Awake()
	{
		Debug.Log(RuntimeServices.op_Addition("last_modus: ", last_modus));
		if (GameObject.Find("MAIN_VAR") != null)
		{
		}
	}

	public void Main()
	{
	}
}
