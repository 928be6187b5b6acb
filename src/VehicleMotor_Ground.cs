/*
 * Moves a rigidbody vehicle toward the direction its Vehicle driver wants. LateUpdate turns
 * targetDirection into a local throttle and steer pair, Update eases the pedal toward that
 * throttle, and FixedUpdate applies acceleration and yaw only while the relevant axles are
 * grounded. In road combat mode, the rigidbody is bypassed and the transform is moved directly. A
 * two-whisker raycast avoidance feeds extra Seek calls back into the driver, and freeze, unfreeze
 * and disableMotor switch the rigidbody between physics and kinematic control.
 */
using UnityEngine;
using System.Collections.Generic;
using EVP;

public class VehicleMotor_Ground : Motor
{
	public List<AxleInfo> axleInfos; // the information about each individual axle

	Vector3[] frontWhiskers = new Vector3[2];
	Vector3[] turnWhiskers = new Vector3[2];

	public GameObject waterTrailParticle;

	EVP.VehicleController vehicleController;
    Vehicle driver;
    Vector3 desiredSteer;
    float pedal;
    float accel;

	public bool doExtraDefaultAvoidance = true;

    /// <summary>
    /// Both start at 0, so rigidBodyState equals RG_State_ON and the motor runs until freeze sets
    /// it to RG_State_OFF.
    /// </summary>
    int rigidBodyState;
    int RG_State_ON;
    int RG_State_OFF = 1;

	public GameObject motorLayer;

    public override void Awake()
    {
        base.Awake();
        driver = GetComponent<Vehicle>();
        vehicleController = GetComponent<EVP.VehicleController>();
        // Center of mass set 4 units below the local origin, which makes the body harder to roll
        // over.
        rigid.centerOfMass = Vector3.up * -4f;
    }

    public override void Update()
    {
        if (rigidBodyState != RG_State_ON) return;
        base.Update();
        
        if(doExtraDefaultAvoidance) doStubAvoidance();
        
        // bumpRatio scales both movement paths; getDamageBounce drops it to 0, and this call is
        // given 1 as its limit.
        bumpRatio = RU.updateToLimit(bumpRatio, 1, 1);
        if (onRoadCombatMode)
        {
            transform.position += targetDirection * maxSpeed * Time.deltaTime*bumpRatio;
        }
        else {
            pedal = RU.updateToLimit(pedal, currentDrive.x, pedalChangeRatio);
        }
    }


    Vector3 currentDrive = new Vector3();
    Vector3 lastTargetDirection = new Vector3();
    public override void LateUpdate()
    {
        if (rigidBodyState != RG_State_ON) return;

        // The forward component becomes throttle and the sideways component becomes steer: a unit
        // target straight ahead gives throttle 1 and steer 0, and one directly to the right gives
        // throttle 0 and steer 1.
        Vector3 p = transform.InverseTransformDirection(targetDirection);
        currentDrive.x = p.z;
        currentDrive.z = p.x;

        base.LateUpdate();
        
    }

    internal override void getDamageBounce()
    {
        base.getDamageBounce();
        bumpRatio = 0;
    }

    private void OnDrawGizmos()
    {
    }

	void FixedUpdate()
	{
		updateMotion();

	}

	void updateMotion() {
        if (rigidBodyState != RG_State_ON) return;
        if (onRoadCombatMode) return;
		forward = pedal;
        steer = currentDrive.z;

        bool frontSteerOnWater = true;
        bool rearPropelOnWater = true;
        foreach (AxleInfo axleInfo in axleInfos)
        {
			
            // Each matching axle overwrites its flag, so with several steering or motor axles only
            // the last one in the list decides.
            if (axleInfo.steering)
            {
                frontSteerOnWater = axleInfo.leftWheel.isGrounded && axleInfo.rightWheel.isGrounded;
            }
            if (axleInfo.motor)
            {
                rearPropelOnWater = axleInfo.leftWheel.isGrounded && axleInfo.rightWheel.isGrounded;
            }
        }

		float speedRatio = 1;
		if (rearPropelOnWater)
        {
            // Acceleration toward the desired horizontal velocity: with maxSpeed 20, pedal 0.5,
            // bumpRatio 1 and a forward speed of 4, the force is 6 along forward.
            Vector3 des = transform.forward * maxSpeed * forward*bumpRatio;
            Vector3 diff = des - rigid.velocity;
            diff.y = 0;
            Vector3 resulting = diff * speedRatio;
            if (!float.IsNaN(resulting.x) && !float.IsNaN(resulting.z))
            {
                rigid.AddForce(resulting, ForceMode.Acceleration);
            }
        }

        if (frontSteerOnWater)
        {
			Vector3 desiredRotation = transform.eulerAngles;
			// Inside FixedUpdate, Time.deltaTime is the fixed step, so steer 1 turns
			// maxSteeringAngle degrees per second, applied straight to the transform rather than
			// through torque.
			desiredRotation.y += Time.deltaTime * steer * maxSteeringAngle;

			transform.eulerAngles =
				desiredRotation;
        }
	}


    public override void Start()
    {
        base.Start();
    }

    public override void freeze()
    {
        base.freeze();
        rigid.isKinematic = true;
        rigidBodyState = RG_State_OFF;
    }

    public override void unfreeze()
    {
        base.unfreeze();
        rigid.isKinematic = false;
        rigidBodyState = RG_State_ON;
    }

    public override void disableMotor()
    {
        base.disableMotor();
        // Unlike freeze, rigidBodyState is left unchanged here.
        rigid.isKinematic = true;
        rigid.useGravity = false;
		motorLayer.SetActive(false);
    }

    void doStubAvoidance()
    {
        RaycastHit hit;
        
        Vector3 dir = Vector3.zero;
        Vector3 dirReal= Vector3.zero;
        float maxDist = 20;
        for (int i = 0; i < 2; i++)
        {
            Color dir3dColor;
            // check two "whiskers" one slightly right and the other slightly left
            if (i == 0)
            {
                // Index 0 looks ahead and slightly left and pushes right; index 1 looks ahead and
                // slightly right and pushes left.
                dir = transform.forward - transform.right * 0.25f;
                dirReal = transform.right;
                dir3dColor = Color.red;
            }
            else
            {
                dir = transform.forward - transform.right * -0.25f;
                dirReal = -transform.right;
                dir3dColor = Color.blue;
            }
            dir.y = 0;
            dir.Normalize();

            if (Physics.Raycast(transform.position + Vector3.up * 2, dir, out hit, maxDist, 1 << LayerData.layerDefault))
            {
                // Offset and strength grow with hit distance: a hit at 5 units gives offset 0.5
                // and strength 1.75, and one at 20 gives 2 and 7.
                float desiredSpeedForKeepGoing = (hit.distance / maxDist) * 2;
                Vector3 curvePower = transform.position + dirReal * desiredSpeedForKeepGoing;
                driver.Seek(curvePower, desiredSpeedForKeepGoing*3.5f);
            }
        }
    }
}

// Serializable class to hold axle information, effectively mapping
// two wheel objects (a la WheelCollider) to a single axle.
[System.Serializable]
public class AxleInfo {
	public WheelCollider leftWheel;
	public WheelCollider rightWheel;
	public bool motor; // is this wheel attached to motor?
	public bool steering; // does this wheel apply steer angle?
}
