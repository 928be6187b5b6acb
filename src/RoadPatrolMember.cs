/*
 * Keeps a vehicle's horizontal view cone (normalized facing and half angle) current each frame
 * while its soldier, if any, is alive, draws that cone as gizmo lines, and forwards seek and flee
 * steering to the attached Boid.
 */
using UnityEngine;

public class RoadPatrolMember : MonoBehaviour {
	public float viewFrustum = 60;
	public float frustumRange = 40;
	Boid vehicleBoid;

	BaseSoldier soldier;

	internal Vector2 frustumFacing;
	internal float halfFrustumView;

	void Awake () {
		soldier = GetComponent<BaseSoldier>();
		vehicleBoid = GetComponent<Boid>();
	}

	bool frustomCalculated = false;

	/// <summary>
	/// Once the soldier dies the cone stops updating and keeps its last facing.
	/// </summary>
	void Update () {
		if (soldier != null && !soldier.isAlive){
			return;
		}
		CalculateFrustum();
		frustomCalculated = true;
	}

	private void CalculateFrustum() {
		frustumFacing =  new Vector2 (transform.forward.x,transform.forward.z)  ;
		frustumFacing.Normalize ();
		Gizmos.color = Color.gray;
		halfFrustumView = viewFrustum*0.5f;

	}

	/// <summary>
	/// Computes the cone on demand if Update has not run yet, so the gizmo can be drawn before any
	/// frame has updated it.
	/// </summary>
	internal void DrawGizmoFrustum(){
		
		if(!frustomCalculated){
			CalculateFrustum();
		}

		Vector3 frustDir3 = new Vector3 (frustumFacing.x,0,frustumFacing.y);
		
		Gizmos.DrawLine (transform.position, transform.position + frustDir3 * frustumRange);

		
		Color frustumColor = Color.green;
		frustumColor.a = 0.15f;
		Gizmos.color = frustumColor;
		
		Vector3 lookDir2 = Quaternion.Euler (0f, halfFrustumView, 0f) * frustDir3;
		Vector3 lookDir3 = Quaternion.Euler (0f, -halfFrustumView, 0f) * frustDir3;
		Gizmos.DrawLine (transform.position, transform.position + lookDir2 * frustumRange);
		Gizmos.DrawLine (transform.position, transform.position + lookDir3 * frustumRange);
		
		Gizmos.DrawLine (transform.position + lookDir3 * frustumRange, transform.position + frustDir3 * frustumRange);
		Gizmos.DrawLine (transform.position + lookDir2 * frustumRange, transform.position + frustDir3 * frustumRange);
	}	

	/// <summary>
	/// The same target and strength drive both the plain seek and the formation seek.
	/// </summary>
	internal void seek(Vector3 position,float strength){
		vehicleBoid.seek (position,strength);
		vehicleBoid.seekFormation (position,strength);
	}
	
	internal void flee(Vector3 position,float strength){
		vehicleBoid.flee (position,strength);
	}
}
