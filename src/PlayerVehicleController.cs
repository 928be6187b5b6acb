/*
 * Gives one driving interface over two backends: an EVP `VehicleController` on the same object, or
 * a `ManueverBoid` when no controller is present. `Awake` picks the mode; steering and throttle go
 * to either backend, while the brake, handbrake, reset and speed-cap calls do nothing in boid
 * mode. `freezeRigidBody` and `enableRigidBody` toggle `RigidbodyPause`, plus kinematic state or
 * boid freezing.
 */
using UnityEngine;
using EVP;

public class PlayerVehicleController : MonoBehaviour
{
    private new Rigidbody rigidbody;
    private VehicleController vehicleController;
    private bool boidMode = false;
    private ManueverBoid boid;
    private float currWheelSpeed = 1;

    /// <summary>
    /// Re-runs the component lookup and mode choice from `Awake` on demand.
    /// </summary>
    internal void ForceAwake()
    {
        Awake();
    }

    void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        vehicleController = GetComponent<VehicleController>();
        boidMode = (vehicleController == null);
        if (boidMode)
        {
            boid = GetComponent<ManueverBoid>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    internal float getMaxSpeedForward()
    {
        if (boidMode)
        {
            // Boid mode has no controller cap and reports 1.
            return 1f;
        }
        return vehicleController.maxSpeedForward;
    }

    internal void bumbedIntoRunnable()
    {
        // Cuts the current velocity by a quarter on each bump.
        rigidbody.velocity *= 0.75f;
    }

    internal void disable()
    {
        if (boidMode)
        {
            return;
        }
        // Looks the controller up again when the cached field is null before disabling it.
        if (vehicleController == null)
        {
            vehicleController = this.GetComponent<VehicleController>();
            if (vehicleController != null)
            {
                vehicleController.enabled = false;
            }
        }
        else
        {
            vehicleController.enabled = false;
        }
    }

    internal void freezeRigidBody()
    {
        if (boidMode)
        {
            boid.motor.freeze();
            boid.dontMove = true;
            GetComponent<RigidbodyPause>().pause = true;
            return;
        }
        GetComponent<RigidbodyPause>().pause = true;
        if (rigidbody == null)
        {
            rigidbody = GetComponent<Rigidbody>();
        }
        // In controller mode, a kinematic body stops responding to physics forces until
        // `enableRigidBody` clears the flag.
        rigidbody.isKinematic = true; 
    }

    internal void enableRigidBody()
    {
        if (boidMode)
        {
            boid.unfreeze();
            boid.motor.unfreeze();
            boid.dontMove = false;
            GetComponent<RigidbodyPause>().pause = false;
            return;
        }
        rigidbody.isKinematic = false;
        GetComponent<RigidbodyPause>().pause = false;
    }

    internal float getSpeed()
    {
        return rigidbody.velocity.magnitude;
    }

    internal void getRoadSlowDown(float v)
    {
        // Maps v onto the range 0.25 to 1 when v is between 0 and 1: v = 0 gives 0.25, v = 0.5
        // gives 0.625. It affects only later `setMaxSpeedForward` and `setMaxSpeedReverse` calls.
        currWheelSpeed = v * 0.75f + 0.25f;
    }

    internal void setMaxSpeedForward(float maxSpeed)
    {
        if (boidMode)
        {
            return;
        }

        // Example: a cap of 20 with `currWheelSpeed` 0.625 sets `maxSpeedForward` to 12.5.
        vehicleController.maxSpeedForward = maxSpeed * currWheelSpeed;
    }

    internal void setMaxSpeedReverse(float maxSpeed)
    {
        if (boidMode)
        {
            return;
        }
        vehicleController.maxSpeedReverse = maxSpeed * currWheelSpeed;
    }

    internal void setSteerInput(float steerInput)
    {
        if (boidMode)
        {
            boid.setSteer(steerInput);
            return;
        }

        vehicleController.steerInput = steerInput;
    }

    public void overrideSteerWheels(float angle)
    {
        vehicleController.overrideSteerWheels(angle);
    }

    internal void throttleInput(float throttleInput)
    {
        if (boidMode)
        {
            boid.throttle(throttleInput);
            return;
        }
        vehicleController.throttleInput = throttleInput;
    }

    internal void brakeInput(float brakeInput)
    {
        if (boidMode)
        {
            return;
        }
        vehicleController.brakeInput = brakeInput;
    }

    internal void handbrakeInput(float handbrakeInput)
    {
        if (boidMode)
        {
            return;
        }
        vehicleController.handbrakeInput = handbrakeInput;
    }

    internal void ResetVehicle()
    {
        if (boidMode)
        {
            return;
        }
        vehicleController.ResetVehicle();
    }
}
