/*
 * At start, sets the rigidbody's world-space z velocity to 20 and keeps its x and y velocity.
 */
using System;
using UnityEngine;

[Serializable]
public class StossScript : MonoBehaviour
{
	public StossScript()
	{
	}

	public void Update()
	{
	}

	public void Start()
	{
		int speed = 20;
		Vector3 velocity = rigidbody.velocity;
		velocity.z = speed;
		rigidbody.velocity = velocity;
	}

	public void Main()
	{
	}
}
