using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class destructable : MonoBehaviour
{
	public float resistance = 1.0f;
	public float spreading = 1.0f;
	public GameObject particles;

	/// <summary>
	/// Dents this mesh around the destructor's hit point. hitPos is turned into local space because
	/// the vertices are local.
	/// </summary>
	public void Destruct(object destructorScript)
	{
		float impactRange = RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(destructorScript, "impactRange"));
		impactRange *= spreading;

		Vector3 hitPoint = transform.InverseTransformPoint((Vector3)RuntimeServices.GetProperty(destructorScript, "hitPos"));
		// Dent depth scales with force times resistance.
		float hitForce = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.GetProperty(destructorScript, "force"), resistance));		//resistance: natürliche Struktur-Widerstands-Fähigkeit von Objekt

		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		Vector3[] normals = mesh.normals;
		bool changed = false;

		for(int i =0; i<vertices.Length ; i++)
		{
			Vector3 diff =  hitPoint-vertices[i];
			// Comparing squared lengths avoids a square root for vertices that are out of range.
			if (diff.sqrMagnitude > impactRange*impactRange)
				continue;   // out of range, skip to next vertice
			float dist = Mathf.Sqrt(diff.sqrMagnitude);
			// Linear falloff: range 2, distance 0.5, force 1 gives 0.75. With a range of 0 the
			// result is NaN and the vertex is left unchanged.
			float delta = hitForce * ((impactRange-dist)/impactRange);

			if (delta > 0)
			{
				// Pushed against the normal, i.e. into the surface.
				vertices[i] -= normals[i] * delta; // adjust vertice
				changed = true;
			}
		}


		// if at least one vertice has been adjusted, save changes
		if (changed) 
		{
			mesh.vertices = vertices; // reapply vertices
			mesh.RecalculateBounds(); 
			// The collider is reassigned so collisions follow the dented shape.
			GetComponent<MeshCollider>().sharedMesh = mesh; // reapply mesh for collisions
		}

	}
}
