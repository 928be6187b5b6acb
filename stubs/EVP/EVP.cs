// Stand-in for Edy's Vehicle Physics: VehicleController keeps its inputs and moves its Rigidbody by them each fixed step,
// from the Rigidbody's current speed (so a push from outside counts);
// RigidbodyPause holds the Rigidbody still while paused.
using UnityEngine;

namespace EVP
{
	public class VehicleController : MonoBehaviour
	{
		public float maxSpeedForward = 27.78f;
		public float maxSpeedReverse = 12f;
		public float maxDriveForce = 2000f;
		public float maxBrakeForce = 3000f;
		public float maxSteerAngle = 35f;
		public float steerInput;
		public float throttleInput;
		public float brakeInput;
		public float handbrakeInput;
		public float speed;
		public float wheelSteerAngle;

		public void overrideSteerWheels(float angle)
		{
			wheelSteerAngle = angle;
		}

		public void ResetVehicle()
		{
			Rigidbody rb = GetComponent<Rigidbody>();
			speed = 0f;
			if (rb != null)
				rb.velocity = Vector3.zero;
			transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
		}

		/// <summary>
		/// This stub sets the Rigidbody velocity straight from the inputs along the forward axis,
		/// so sideways motion is dropped every step and there is no wheel grip, slip or suspension;
		/// the real EVP controller drives through its wheel colliders.
		/// </summary>
		void FixedUpdate()
		{
			Rigidbody rb = GetComponent<Rigidbody>();
			if (rb == null)
				return;
			float dt = Time.deltaTime;
			speed = Vector3.Dot(rb.velocity, transform.forward);
			float accel = maxDriveForce / rb.mass * Mathf.Clamp(throttleInput, -1f, 1f);
			float brake = maxBrakeForce / rb.mass * Mathf.Clamp01(Mathf.Max(brakeInput, handbrakeInput)) * dt;
			speed += accel * dt;
			speed = Mathf.Abs(speed) <= brake ? 0f : speed - Mathf.Sign(speed) * brake;
			speed = Mathf.Clamp(speed, -maxSpeedReverse, maxSpeedForward);
			transform.Rotate(0f, Mathf.Clamp(steerInput, -1f, 1f) * maxSteerAngle * speed / maxSpeedForward * dt, 0f);
			rb.velocity = transform.forward * speed;
		}
	}

	public class RigidbodyPause : MonoBehaviour
	{
		public bool pause;
		bool paused;
		Vector3 velocity;

		void FixedUpdate()
		{
			Rigidbody rb = GetComponent<Rigidbody>();
			if (rb == null || pause == paused)
				return;
			paused = pause;
			if (pause)
			{
				velocity = rb.velocity;
				rb.velocity = Vector3.zero;
			}
			else
				rb.velocity = velocity;
			rb.isKinematic = pause;
		}
	}
}
