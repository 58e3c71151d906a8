/*
 * Moves the object forward along its local z axis and turns it about y, using the vertical and
 * horizontal input axes.
 */
using System;
using UnityEngine;

[Serializable]
public class BewegungScript : MonoBehaviour
{
	public BewegungScript()
	{
	}

	public void Update()
	{
		float moveSpeed = 10f;
		float turnSpeed = 100f;
		float translation = Input.GetAxis("Vertical") * moveSpeed;
		float rotation = Input.GetAxis("Horizontal") * turnSpeed;
		// Scaling by frame time makes these rates per second rather than per frame.
		translation *= Time.deltaTime;
		rotation *= Time.deltaTime;
		transform.Translate(0f, 0f, translation);
		transform.Rotate(0f, rotation, 0f);
	}

	public void Main()
	{
	}
}
