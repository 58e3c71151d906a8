/*
 * Grows an explosion wave object to a peak scale and shrinks it back, one step per frame. Start
 * collapses it to zero scale and hides its renderer. Update then moves every axis and the collider
 * radius together until the wave has fully shrunk.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ExplosionWaveScript : MonoBehaviour
{
	/// <summary>
	/// Current uniform scale. The collider radius is kept at a quarter of it.
	/// </summary>
	private float gr;

	/// <summary>
	/// Per-frame change to gr. It is positive while growing and negative while shrinking, so speed
	/// depends on frame rate.
	/// </summary>
	private float ausbreitung;

	/// <summary>
	/// Once true, Update stops touching scale and collider, leaving the last positive size in
	/// place.
	/// </summary>
	private bool fertig;

	public ExplosionWaveScript()
	{
		this.gr = 0.001f;
		this.ausbreitung = 0.1f;
		this.fertig = false;
	}

	public void Start()
	{
		Vector3 scaleX = base.gameObject.transform.localScale;
		scaleX.x = 0f;
		base.gameObject.transform.localScale = scaleX;
		Vector3 scaleY = base.gameObject.transform.localScale;
		scaleY.y = 0f;
		base.gameObject.transform.localScale = scaleY;
		Vector3 scaleZ = base.gameObject.transform.localScale;
		scaleZ.z = 0f;
		base.gameObject.transform.localScale = scaleZ;
		// Nothing in this script re-enables the renderer.
		base.gameObject.renderer.enabled = false;
	}

	public void Update()
	{
		this.gr += this.ausbreitung;
		// From 0.001 in steps of 0.1, gr first exceeds 5 on about the 50th frame. That frame still
		// scales to about 5.001 before shrinking begins.
		if (this.gr > 5f && this.ausbreitung > 0f)
		{
			this.ausbreitung *= -1f;
		}
		// The sign test ensures only the shrinking phase can finish.
		if (this.gr < 0f && this.ausbreitung < 0f)
		{
			this.fertig = true;
		}
		if (!this.fertig)
		{
			Vector3 scaleX = base.gameObject.transform.localScale;
			scaleX.x = this.gr;
			base.gameObject.transform.localScale = scaleX;
			Vector3 scaleY = base.gameObject.transform.localScale;
			scaleY.y = this.gr;
			base.gameObject.transform.localScale = scaleY;
			Vector3 scaleZ = base.gameObject.transform.localScale;
			scaleZ.z = this.gr;
			base.gameObject.transform.localScale = scaleZ;
			// The radius is set by name at run time, so the attached collider must have a radius
			// property.
			RuntimeServices.SetProperty(base.gameObject.collider, "radius", this.gr / 4f);
		}
	}

	public void Main()
	{
	}
}
