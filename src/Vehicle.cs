using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Steering calls add into rcModeDirection, and road combat mode consumes it once per Update.
/// </summary>
public class Vehicle : MonoBehaviour {

	public BoidLayer boidLayer;
	internal bool roadCombatMode;
	public Motor motor;
	public enum BoidLayer {Ground, Water, Air};
	public enum VehicleType {None, Assault, Transport, Scout, Support};
	/// <summary>
	/// Direction to be followed in road combat mode. It comes from a external source such the player.
	/// </summary>
	internal Vector3 rcModeDirection = Vector3.zero;

	public VehicleType vehicleType;

	public float viewFrustum = 60;
	internal Vector2 frustumFacing;
	public float frustumRange = 40;
	internal float halfFrustumView;
	internal float radius = 5;

	/// <summary>
	/// This is used in unitTransport: when a unit has higer priority than another unit,
	/// it will be removed from unit to unit separation (same layer).        
	/// In fact this is used only to addapt the collision system without any 
	/// drastic dynamics tuning effort.
	/// </summary>
	public float priority = 1;	

	private bool frustomCalculated;

	private int parkingState;
	/// <summary>
	/// ps_onRoad is left at 0, matching parkingState's default.
	/// </summary>
	private int ps_onRoad;
	private int ps_toParking = 1;
	private int ps_toFlee = 2;
	private ReinforcementDriveData rDriveData;


	public virtual void Start (){

	}

	public virtual void Awake(){
		
	}

	public virtual void Seek(Vector3 targetPos, float strength){
		//update acceleration
		Vector3 desired = (targetPos - transform.position);
		// A vector pointing from the location to the target		
		Vector3 steer = desired.normalized * strength;		
		addToSteer (steer);
	}
	
	public void addToSteer(Vector3 steerToAdd){
		rcModeDirection +=  steerToAdd;
	}
	
	/// <summary>
	/// Pushes away from overlapping vehicles. A neighbour with higher priority is counted twice, so
	/// it repels harder.
	/// </summary>
	public void separation (float strength, List<Vehicle> vehicles)
	{
		Vector3 displacementToSteer;
		displacementToSteer = new Vector3 ();
		int count = 0;
		float maxPriority = 0;
		for (int i = 0; i < vehicles.Count; i++) {			
			if(vehicles[i] == null || !vehicles[i].enabled)
				continue;
			//if close, 
			float dist = (vehicles [i].transform.position - transform.position).magnitude;
			// Overlap means centres closer than the summed radii. Two default radii of 5 overlap
			// within 10 units.
			if (dist < (radius + vehicles [i].radius)) {
				displacementToSteer.x += (vehicles [i].transform.position.x) - transform.position.x;
				displacementToSteer.z += (vehicles [i].transform.position.z) - transform.position.z;
				if(vehicles [i].priority > priority){
					displacementToSteer.x += (vehicles [i].transform.position.x) - transform.position.x;
					displacementToSteer.z += (vehicles [i].transform.position.z) - transform.position.z;
				}
				count++;
				maxPriority += vehicles[i].priority;
			}			
		}
		displacementToSteer.x /= count;
		displacementToSteer.z /= count;
		maxPriority /= count;
		// Negated so the averaged offset points away from the neighbours.
		displacementToSteer.x *= -1;
		displacementToSteer.z *= -1;			
		displacementToSteer.Normalize ();
		float s = strength;
		// If the neighbours' average priority is below this vehicle's, the push is weakened to
		// 0.95. Otherwise it is boosted to 1.75.
		if (maxPriority < priority) {
			s*= 0.95f;			
		} else {
			s *= 1.75f;
		}
		addToSteer (displacementToSteer * s);
	}

	internal void setToRoadCombatMode ()
	{
		roadCombatMode = true;
		motor.setRoadCombatMode ();
	}

	public virtual void Flee(Vector3 targetPos, float strength){
	}	

	public virtual void Update(){
		CalculateFrustum ();
		frustomCalculated = true;
		if(roadCombatMode){
			updateRoadCombatMode ();
		} else {
			updateCommonNavigation ();
		}
	}	

	public virtual void updateCommonNavigation(){
		
	}

	/// <summary>
	/// Called by PlayerBase and may be used by the enemies.
	/// </summary>
	public virtual void updateRoadCombatMode(){
		// Y is zeroed to keep steering horizontal. The reset after the motor reads it stops forces
		// from carrying over into the next frame.
		rcModeDirection.y = 0;
		motor.getDirection (rcModeDirection);
		rcModeDirection = Vector3.zero;
	}

	/// <summary>
	/// Used to setup the vehicle when starting roadcombat.
	/// </summary>
	public virtual void initRoadCombatProcedures(){		
		transform.rotation = MapPlayerVehicle.getRoadCombatRotation();
	}
	internal void CalculateFrustum(){	
		// The facing is projected onto the XZ plane. viewFrustum 60 gives 30 degrees on each side.
		frustumFacing = new Vector2(transform.forward.x,transform.forward.z);
		frustumFacing.Normalize();
		
		Gizmos.color = Color.gray;
		halfFrustumView = viewFrustum * 0.5f;
	}

	internal void DrawGizmoFrustum(){
		// Computes the frustum if Update has not run yet, so the gizmo can be drawn in the editor.
		if(!frustomCalculated){
			CalculateFrustum();
		}
		Vector3 facingv3 = new Vector3(frustumFacing.x,0,frustumFacing.y);		
		Gizmos.DrawLine (transform.position, transform.position+ facingv3*frustumRange); //the facing line.	
		
		Color c = Color.green;
		c.a = 0.15f;
		Gizmos.color = c;
		Vector3 left = Quaternion.Euler(0,halfFrustumView,0)*facingv3 ;
		Vector3 right = Quaternion.Euler(0,-halfFrustumView,0)*facingv3 ;
		Gizmos.DrawLine (transform.position, transform.position + left * frustumRange);
		Gizmos.DrawLine (transform.position, transform.position + right * frustumRange);
		Gizmos.DrawLine (transform.position + right * frustumRange, transform.position + facingv3 * frustumRange);
		Gizmos.DrawLine (transform.position + left * frustumRange, transform.position + facingv3 * frustumRange);
	}

	internal void getRDriveData (ReinforcementDriveData rDriveData)
	{
		this.rDriveData = rDriveData;
	}

	internal void setBouncy ()
	{
		motor.getDamageBounce ();		
	}

	internal float getRadius ()
	{
		return radius;
	}

	internal virtual void setPos ()
	{
	}
}
