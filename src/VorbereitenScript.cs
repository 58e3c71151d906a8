/*
 * Gives physics to the pieces of the object named "spreng_objekt". It walks that object's
 * transform hierarchy depth-first. Each child whose name starts with "Box" or "Cyl" and has no
 * rigidbody gets a Rigidbody, a BoxCollider with low-friction material, and an ExplosionScript.
 * Every child is then searched recursively, whether or not it was changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class VorbereitenScript : MonoBehaviour
{
	public void Start()
	{
		// If no object has this name, Find returns null and reading its transform fails.
		this.Make_Physics(GameObject.Find("spreng_objekt").transform);
	}

	public void Make_Physics(object trans)
	{
		// A new material is made on each call. Siblings share one instance, while each recursion
		// level gets its own.
		PhysicMaterial physicMaterial = new PhysicMaterial("Stone Material");
		physicMaterial.dynamicFriction = 0.25f;
		physicMaterial.staticFriction = 0.25f;
		IEnumerator children = UnityRuntimeServices.GetEnumerator(trans);
		while (children.MoveNext())
		{
			object child = children.Current;
			object childRigidbody = RuntimeServices.GetProperty(child, "rigidbody");
			// A child that already has a rigidbody is left unchanged, but its descendants are
			// still visited below.
			if (!RuntimeServices.ToBool(childRigidbody))
			{
				// Only the start of the name is compared, so "Box" and "Cyl" match any name
				// starting that way; a shorter name matches neither.
				if (RuntimeServices.ToBool(RuntimeServices.Invoke(RuntimeServices.GetProperty(child, "name"), "StartsWith", new object[]
				{
					"Box"
				})) || RuntimeServices.ToBool(RuntimeServices.Invoke(RuntimeServices.GetProperty(child, "name"), "StartsWith", new object[]
				{
					"Cyl"
				})))
				{
					UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(child, "gameObject"), "AddComponent", new object[]
					{
						typeof(Rigidbody)
					}, typeof(MonoBehaviour));
					UnityRuntimeServices.Update(children, child);
					UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(child, "gameObject"), "AddComponent", new object[]
					{
						typeof(BoxCollider)
					}, typeof(MonoBehaviour));
					UnityRuntimeServices.Update(children, child);
					object childObject = RuntimeServices.GetProperty(child, "gameObject");
					// The collider read here is the BoxCollider just added, so the material lands
					// on it.
					object childCollider = RuntimeServices.GetProperty(childObject, "collider");
					RuntimeServices.SetProperty(childCollider, "material", physicMaterial);
					UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]
					{
						new UnityRuntimeServices.MemberValueTypeChange(childObject, "collider", childCollider),
						new UnityRuntimeServices.MemberValueTypeChange(child, "gameObject", childObject)
					});
					UnityRuntimeServices.Update(children, child);
					UnityRuntimeServices.Invoke(RuntimeServices.GetProperty(child, "gameObject"), "AddComponent", new object[]
					{
						typeof(ExplosionScript)
					}, typeof(MonoBehaviour));
					UnityRuntimeServices.Update(children, child);
				}
			}
			// Recursion runs for every child, so grouped pieces at any depth are reached.
			this.Make_Physics(child);
			UnityRuntimeServices.Update(children, child);
		}
	}

	public void Main()
	{
	}
}
