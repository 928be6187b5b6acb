/*
 * Drives a vehicle from a NavMeshAgent used only for path planning. Seek throttles destination
 * requests to the agent, and updateCommonNavigation turns the agent's desired velocity into a
 * flattened, distance-scaled direction for the motor. LateUpdate keeps the agent synced to the
 * transform. In road combat mode, Seek bypasses the agent and uses the base class.
 */
using UnityEngine;

public class VehicleDriverNav : Vehicle
{
	
	UnityEngine.AI.NavMeshAgent navAgent;
	float timeSinceLastRequest;
	
	Vector3 dir;

	public float dirRatio = 10;

	float limite = 0.125f;

	public float slowdownDistance = 32;
	public override void Awake()
	{
		base.Awake();
		navAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		// The agent never moves the transform itself; this class feeds it the transform position
		// instead.
		navAgent.updatePosition = false;
		navAgent.updateRotation = false;

		// Left disabled until Start has set nextPosition to the current position.
		navAgent.enabled = false;
		radius = navAgent.radius;
	}
	public override void Start()
	{
		navAgent.nextPosition = transform.position;
		navAgent.enabled = true;
	}

	public override void Seek(Vector3 targetPos, float strength)
	{
		if (!roadCombatMode)
		{
			timeSinceLastRequest += Time.deltaTime;

			// After the first request at 0.125 seconds, new destinations go out at most every
			// 0.075 seconds and never while a path is still being computed.
			limite -= Time.deltaTime;
			if (limite >0 || navAgent.pathPending)
			{
                RU.drawColumn(targetPos, Color.white, 5);
                return;
			}
			limite = 0.075f;

			if (navAgent.isOnNavMesh)
			{
				navAgent.destination = targetPos;
				timeSinceLastRequest = 0;

				RU.drawColumn(targetPos, Color.green, 15);
				Debug.DrawLine(transform.position, targetPos, Color.red, 0.1f);
			}
		}
		else {
			Debug.DrawLine(transform.position, targetPos, RU.orange);
			base.Seek(targetPos, strength);
		}
	}

	public override void initRoadCombatProcedures()
	{
        base.initRoadCombatProcedures();
	}

	internal override void setPos()
	{
	}

    private void OnDrawGizmos()
    {
		if (navAgent != null)
        {
			if (!navAgent.isOnNavMesh)
            {
				DrawOps.drawText("This nav guy is out of a navmesh",transform.position);
            }
        }
    }

    public override void updateCommonNavigation()
    {
		if (!navAgent.pathPending)
        {
			// While a path is pending, the direction from the previous frame is kept.
			dir = navAgent.desiredVelocity;
		}

		float dist = RU.Dis(transform.position, navAgent.destination);
		if (dist < slowdownDistance)
		{
			// Linear slowdown: 8 units from the destination, with slowdownDistance 32, leaves a
			// quarter of the desired velocity.
			dir = dir * (dist / slowdownDistance);
		}
		dir.y = 0;
		Vector3 targetPos = transform.position + dir;
		if (motor != null)
		{
			motor.getDirection(dir);
            RU.drawColumn(targetPos, RU.purple, 8);
        }
        else
        {
            transform.position = transform.position+dir.normalized*Time.deltaTime*20;
        }
    }

	public void LateUpdate()
	{
		navAgent.nextPosition = transform.position;
		// If the agent's position still differs by more than one unit after the assignment,
		// toggling it off and on re-places it at the transform.
		if (RU.Dis(navAgent.nextPosition, transform.position) > 1)
		{
			navAgent.enabled = false;
			navAgent.enabled = true;
		}
	}
}
