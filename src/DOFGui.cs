/*
 * Shows and edits the focal distance and focal range of a DepthOfFieldEffect on the same object.
 * OnGUI prints both values in a small box, and Update nudges them while keys 1 to 4 are held.
 */
using System;
using UnityEngine;

[Serializable]
public class DOFGui : MonoBehaviour
{
	public DOFGui()
	{
	}

	public void OnGUI()
	{
		DepthOfFieldEffect depthOfFieldEffect = (DepthOfFieldEffect)GetComponent(typeof(DepthOfFieldEffect));
		GUILayout.BeginArea(new Rect(5f, 5f, 250f, 80f), GUI.skin.window);
		GUILayout.Label("Focal distance (1/2 to change): " + depthOfFieldEffect.focalDistance.ToString("f1"));
		GUILayout.Label("Focal range (3/4 to change): " + depthOfFieldEffect.focalRange.ToString("f1"));
		GUILayout.EndArea();
	}

	public void Update()
	{
		DepthOfFieldEffect depthOfFieldEffect = (DepthOfFieldEffect)GetComponent(typeof(DepthOfFieldEffect));
		float d = Time.deltaTime;
		if (Input.GetKey("1"))
		{
			depthOfFieldEffect.focalDistance -= 5f * d;
		}
		if (Input.GetKey("2"))
		{
			depthOfFieldEffect.focalDistance += 5f * d;
		}
		if (Input.GetKey("3"))
		{
			depthOfFieldEffect.focalRange -= 5f * d;
		}
		if (Input.GetKey("4"))
		{
			depthOfFieldEffect.focalRange += 5f * d;
		}
		// Holding a key changes its value by 5 per second. Clamping afterwards keeps the distance
		// within 1 to 15 and the range within 1 to 30, including values set elsewhere.
		depthOfFieldEffect.focalDistance = Mathf.Clamp(depthOfFieldEffect.focalDistance, 1f, 15f);
		depthOfFieldEffect.focalRange = Mathf.Clamp(depthOfFieldEffect.focalRange, 1f, 30f);
	}

	public void Main()
	{
	}
}
