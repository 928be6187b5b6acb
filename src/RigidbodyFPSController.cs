/*
 * Moves a rigidbody from the input axes and applies its own gravity force. On each physics step
 * while grounded, it pushes the horizontal velocity toward the input direction scaled by speed and
 * can set a jump speed. FixedUpdate clears grounded at the end of each step, and OnCollisionStay
 * sets it again.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
[RequireComponent (typeof (CapsuleCollider))]
public class RigidbodyFPSController : MonoBehaviour {

	public float speed = 10.0f;
	public float gravity = 10.0f;
	public float maxVelocityChange = 10.0f;
	public bool canJump = true;
	public float jumpHeight = 2.0f;
	bool grounded = false;
	Rigidbody rigidbody;
	
	void Awake() {
		rigidbody = GetComponent<Rigidbody>();
		// Built-in gravity is turned off because FixedUpdate applies a downward force of gravity
		// times mass.
		rigidbody.useGravity = false;
	}
	
	void FixedUpdate () {
		if (grounded) {
			Vector3 targetVelocity = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
			targetVelocity = transform.TransformDirection(targetVelocity);
			targetVelocity *= speed;
			
			Vector3 velocity = rigidbody.velocity;
			Vector3 velocityChange = (targetVelocity - velocity);
			// Clamping limits how far the horizontal velocity can change in one step. The y
			// component is left to gravity and to jumps.
			velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
			velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
			velocityChange.y = 0;
			rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
			
			if (canJump && Input.GetButton("Jump")) {
				rigidbody.velocity = new Vector3(velocity.x, CalculateJumpVerticalSpeed(), velocity.z);
			}
		}
		rigidbody.AddForce(new Vector3 (0, -gravity * rigidbody.mass, 0));
		grounded = false;
		// Rotation stays frozen only during steps in which OnCollisionStay ran.
		rigidbody.freezeRotation = false;
	}
	
	void OnCollisionStay () {
		grounded = true;
		rigidbody.freezeRotation = grounded;
	}
	
	float CalculateJumpVerticalSpeed () {
		// This is v = sqrt(2gh). With jumpHeight 2 and gravity 10, it gives sqrt(40), about 6.3
		// upward.
		return Mathf.Sqrt(2 * jumpHeight * gravity);
	}
}
