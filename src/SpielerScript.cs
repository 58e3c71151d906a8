/*
 * Moves the player through its CharacterController once per physics step. Only while grounded is
 * input read, turned into world space and scaled by speed, three times as much with right shift
 * held, and the jump button sets the upward speed. While airborne, gravity lowers the vertical
 * speed each step. Below a water level found in Start, the player always counts as grounded, so it
 * can steer and jump there.
 */
using System;

[Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.CharacterController))]
public class SpielerScript : UnityEngine.MonoBehaviour
{
	public float speed = 10f;
	public float jumpSpeed = 8f;
	public float gravity = 20f;

	private object scriptZuender;

	private object spreng_objekt;

	private int wasser_grenze = 0;
	private bool wasser_da = false;

	private UnityEngine.Vector3 moveDirection = UnityEngine.Vector3.zero;
	private bool grounded = false;
	
	public void Start()
	{
		this.scriptZuender = UnityEngine.GameObject.Find("_MAIN").GetComponent("ZuenderScript");
		this.spreng_objekt = UnityEngine.GameObject.Find("spreng_objekt");

		if (UnityEngine.GameObject.Find("Daylight Water") != null) {
			// The limit is the water object's y plus one, truncated to an int.
			wasser_grenze = (int)(UnityEngine.GameObject.Find("Daylight Water").transform.position.y + 1);
			wasser_da = true;
		}
	}
	
	public void FixedUpdate()
	{
		if (this.grounded) {
			// Input is re-read only when grounded, so in the air the horizontal velocity from the
			// last grounded step is kept.
			this.moveDirection = new UnityEngine.Vector3(UnityEngine.Input.GetAxis("Horizontal"), 0f, UnityEngine.Input.GetAxis("Vertical"));
			this.moveDirection = this.transform.TransformDirection(this.moveDirection);
			if (UnityEngine.Input.GetKey("right shift")) {
				this.moveDirection *= this.speed * 3f;
			}
			else {
				this.moveDirection *= this.speed;
			}
			if (UnityEngine.Input.GetButton("Jump")) {
				this.moveDirection.y = this.jumpSpeed;
			}
		}
		if (!this.grounded) {
			this.moveDirection.y = this.moveDirection.y - this.gravity * UnityEngine.Time.deltaTime;
		}
		UnityEngine.CharacterController characterController = (UnityEngine.CharacterController)this.GetComponent(typeof(UnityEngine.CharacterController));
		UnityEngine.CollisionFlags collisionFlags = characterController.Move(this.moveDirection * UnityEngine.Time.deltaTime);
		// The grounded state for the next step comes from the collision flags that Move returns.
		this.grounded = ((collisionFlags & UnityEngine.CollisionFlags.CollidedBelow) != UnityEngine.CollisionFlags.None);
		
		if (this.transform.position.y < this.wasser_grenze && this.wasser_da)
			this.grounded = true;
	}
	
	public void OnControllerColliderHit(UnityEngine.ControllerColliderHit hit)
	{
	}
	
	public void Main()
	{
	}
}
