/*
 * Drives a dust-cloud particle effect: Init_Staubwolke sets the size growth, a fixed two-second
 * particle energy, attaches the cloud to a source object and starts emitting. Update stops
 * emission once two seconds have passed; all particle properties are set late-bound.
 */
using System;

[Serializable]
public class StaubwolkeScript : UnityEngine.MonoBehaviour
{
	private float ende_timer = 0f;

	private UnityEngine.GameObject source;

	public void Update()
	{
		// ende_timer 0 means inactive; it is reset after stopping, so emission stops only once per
		// Init_Staubwolke call.
		if (UnityEngine.Time.time > this.ende_timer && this.ende_timer > 0f) {
			Boo.Lang.Runtime.RuntimeServices.SetProperty(this.gameObject.GetComponent(typeof(UnityEngine.ParticleEmitter)), "emit", false);
			this.ende_timer = 0f;
			return;
		}
	}
	
	public void Init_Staubwolke(object src, object groesse)
	{
		UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "Particle Staubwolke groesse: ", groesse));
		this.source = (UnityEngine.GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(src, typeof(UnityEngine.GameObject));
		this.ende_timer = UnityEngine.Time.time + 2f;
		Boo.Lang.Runtime.RuntimeServices.SetProperty(this.gameObject.GetComponent(typeof(UnityEngine.ParticleAnimator)), "sizeGrow", groesse);
		Boo.Lang.Runtime.RuntimeServices.SetProperty(this.gameObject.GetComponent(typeof(UnityEngine.ParticleEmitter)), "minEnergy", 2);
		Boo.Lang.Runtime.RuntimeServices.SetProperty(this.gameObject.GetComponent(typeof(UnityEngine.ParticleEmitter)), "maxEnergy", 2);
		// Parenting to the source's transform makes the cloud move with it.
		this.transform.parent = (UnityEngine.Transform)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetProperty(src, "transform"), typeof(UnityEngine.Transform));
		Boo.Lang.Runtime.RuntimeServices.SetProperty(this.gameObject.GetComponent(typeof(UnityEngine.ParticleEmitter)), "emit", true);
	}
	
	public void Main()
	{
	}
}
