/*
 * Drives an EVP VehicleController from the mouse while the left button is held and no GUI control
 * is active. The cursor is projected onto a horizontal plane at the car's height. Throttle grows
 * with the distance to that point, and steering goes full left or right when the point is off the
 * forward direction. These values are turned into motor, brake and handbrake inputs and written to
 * the controller every frame. A continuous forward/reverse scheme is used, or a Control key for
 * reverse.
 */
using UnityEngine;

using EVP;

public class EdyCarMouseController : MonoBehaviour
{
    private VehicleController target;
    private Transform myTransform;
    private Camera cam;

    public bool continuousForwardAndReverse = true;

    private bool m_doReset;


    void Start()
    {
        myTransform = GetComponent<Transform>();
        target = GetComponent<VehicleController>();
        cam = Camera.main;
    }


    void Update()
    {
        float steer = 0;
        float throttle = 0;

        if (Input.GetMouseButton(0) && GUIUtility.hotControl == 0)
        {
            // The plane has an upward normal through the car. If the cursor ray is parallel to it
            // or points away, Raycast fails and steer and throttle stay 0.
            Plane playerPlane = new Plane(Vector3.up, myTransform.position);
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            float hitdist = 0.0f;
            if (playerPlane.Raycast(ray, out hitdist))
            {
                Vector3 targetPoint = ray.GetPoint(hitdist);

                Vector3 targetPos = ray.GetPoint(hitdist);
                float mouseDist = (targetPoint - myTransform.position).magnitude;
                Vector3 wantedDir = (targetPoint - myTransform.position);
                float angle = Vector3.Dot(myTransform.forward, (wantedDir).normalized);

                Vector3 localTargetPoint = transform.InverseTransformPoint(targetPoint);

                // Throttle scales with cursor distance and is not clamped here: a point 25 units
                // away gives 0.5, and 100 units gives 2.
                throttle = mouseDist / 50;
                // The dot product of forward with the unit direction is the cosine of the angle
                // between them. Below 0.975 (roughly 13 degrees off), steering goes to full lock
                // toward the side given by the target's local x.
                if (angle < 0.975f)
                {
                    if (localTargetPoint.x < 0.0f)
                    {
                        steer = -1;

                    }
                    else if (localTargetPoint.x > 0.0f)
                    {
                        steer = +1;
                    }
                }
            }
        }

        target.steerInput = steer;

        float brake = 0;
        float motor = 0;
        float brakes = 0;
        float handbrake = 0;

        float releaseSpeed = 0.1f;
        float releaseBrake = 0.1f;



        // With no mouse input the handbrake is fully applied, so the car holds still.
        if (throttle == 0)
            handbrake = 1;

        if (continuousForwardAndReverse)
        {
            // Above 0.1 forward speed, throttle drives the motor. Otherwise, throttle above 0.1
            // brakes a car rolling backwards faster than 0.1, or else drives it forward. A cursor
            // 4 units away gives 0.08, which at low speed leaves the motor at 0.
            if (target.speed > releaseSpeed)
            {
                motor = throttle;
                brakes = brake;
            }
            else if (brake > releaseBrake)
            {
                motor = -brake;
                brakes = 0;
            }
            else if (throttle > releaseBrake)
            {
                if (target.speed < -releaseSpeed)
                {
                    motor = 0;
                    brakes = throttle;
                }
                else
                {
                    motor = throttle;
                    brakes = 0;
                }
            }
        }
        else
        {
            // In this scheme, holding either Control key reverses the motor at the same throttle.
            bool reverseKeyDown = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);

            if (!reverseKeyDown)
            {
                motor = throttle;
                brakes = brake;
            }
            else
            {
                motor = -throttle;
                brakes = 0;
            }
        }

        target.throttleInput = motor;
        target.brakeInput = brakes;
        target.handbrakeInput = handbrake;


        if (m_doReset)
        {
            target.ResetVehicle();
            m_doReset = false;
        }
    }
}
