/*
 * Records the childless objects under "geruest", gives them kinematic physics and hinges "b"-named
 * parts to joint markers, then blows the structure apart when z is pressed. Start fills parallel
 * arrays first, since the physics setup walks them; Explosion frees those bodies, destroys nearby
 * joint markers and pushes rigidbodies outward.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class BummScript : MonoBehaviour
{
	/// <summary>
	/// Parallel arrays filled from slot 1 up to count; slot 0 stays empty, so at most 999 objects
	/// fit.
	/// </summary>
	private Vector3[] save_pos = new Vector3[1000];
	private Quaternion[] save_rot = new Quaternion[1000];
	private string[] save_name = new string[1000];
	private GameObject[] save_obj = new GameObject[1000];
	private int count = 0;

	public void Start()
	{
		Make_Array(GameObject.Find("geruest").transform);
		Make_Physics(true, true);
		Check_Joints();
	}

	public void Update()
	{
		if (Input.GetKeyDown("z"))
			Explosion();
	}

	public void Explosion()
	{
		// Bodies are released before the force is applied so it can move them; "b_fuss" stays
		// kinematic.
		Make_Kinematic();

		int explosionForce = 5;
		int radius = 3;

		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);

		foreach (Collider hit in colliders)
		{
			if (!hit)
				continue;

			// The length check keeps Substring from throwing on names shorter than five
			// characters.
			if (hit.name.Length >= 5 && hit.name.Substring(0, 5) == "joint")
			{
				Debug.Log("Destroy: " + hit.name);
				Destroy(hit.gameObject);
			}

			if (hit.rigidbody)
				hit.rigidbody.AddExplosionForce(explosionForce, explosionPos, radius, 3.0f);
		}
	}

	public void Make_Kinematic()
	{
		for (int i = 1; i <= count; i++)
		{
			if (save_obj[i] != null)
			{
				if (save_obj[i].name != "b_fuss")
				{
					save_obj[i].rigidbody.isKinematic = false;
				}
			}
		}
	}

	public void Check_Joints()
	{
		Debug.Log("Check_Joints");

		HingeJoint addedJoint = null;

		// Markers joint1 to joint16 are hidden, and each marker's rigidbody becomes the connected
		// body of a hinge on every "b"-named collider within radius 1.
		for (int i = 1; i <= 16; i++)
		{
			GameObject go = GameObject.Find("joint" + i);
			go.renderer.enabled = false;

			Debug.Log("************   Wer gehoert zu Joint" + i);

			Collider[] colliders = Physics.OverlapSphere(go.transform.position, 1);
			foreach (Collider other in colliders)
			{
				if (other.name.Substring(0, 1) == "b")
				{
					Debug.Log("collider: " + other.name);
					addedJoint = (HingeJoint)other.gameObject.AddComponent("HingeJoint");
					addedJoint.connectedBody = go.rigidbody;
					// The hinge breaks once force or torque exceeds 10.
					addedJoint.breakForce = 10;
					addedJoint.breakTorque = 10;
					addedJoint.useSpring = true;

					int spring = 20;
					// JointSpring is a struct, so it is copied, changed and assigned back;
					// changing the copy alone would have no effect.
					JointSpring prop = addedJoint.spring;
					prop.spring = spring;
					addedJoint.spring = prop;
					int damper = 1;
					prop = addedJoint.spring;
					prop.damper = damper;
					addedJoint.spring = prop;
				}
			}
		}

		Debug.Log("************");
	}

	public void Make_Physics(object rigid, object coll)
	{
		PhysicMaterial m_mat = new PhysicMaterial("Stone Material");
		m_mat.dynamicFriction = 0.5f;
		m_mat.staticFriction = 0.5f;

		for (int i = 1; i <= count; i++)
		{
			// Components are added only where missing; new rigidbodies start kinematic so the
			// structure stands until Explosion releases it.
			if (!save_obj[i].rigidbody && RuntimeServices.ToBool(rigid))
			{
				save_obj[i].AddComponent(typeof(Rigidbody));
				save_obj[i].rigidbody.isKinematic = true;
			}

			if (!save_obj[i].collider && RuntimeServices.ToBool(coll))
			{
				save_obj[i].AddComponent(typeof(BoxCollider));
				save_obj[i].collider.material = m_mat;
			}
		}
	}

	public void Make_Array(object trans)
	{
		foreach (Transform obj in (IEnumerable)trans)
		{
			string name = obj.name.Substring(0,1);
			name = string.Empty;
			// Childless transforms are stored; the rest are descended into, so only hierarchy
			// leaves are recorded.
			if (0 == obj.childCount || name == "+" && name != "-")
			{
				count++;
				save_obj[count] = obj.gameObject;
				save_pos[count] = obj.gameObject.transform.position;
				save_rot[count] = obj.gameObject.transform.rotation;
				save_name[count] = obj.name;
			}
			else
			{
				Make_Array(obj);
			}
		}
	}

	public void Main()
	{
	}
}
