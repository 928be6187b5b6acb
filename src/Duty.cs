/*
 * Static helpers for steering and sprites: a debug cross marker, unit direction, fixed-length
 * steps toward a goal, camera billboarding, and sorting a viewer–object pair into one of eight
 * sprite directions. get8Dir works through the shared static temp vectors.
 */
using UnityEngine;
using System;

public class Duty {
	public static Vector2 tempW = new Vector2(); //watcher
	public static Vector2 tempO = new Vector2(); //object
	public static Vector2 tempG = new Vector2();
	
	/// <summary>
	/// Draws two 0.1-long diagonals crossing at p in the XZ plane, using Debug.DrawLine.
	/// </summary>
	public static void drawX(Vector3 p, Color c) {
		float size = 0.05f;
		Vector3 p1 = p;
		Vector3 p2 = p;
		p1.x += size;
		p1.z += size;
		p2.x -= size;
		p2.z -= size;
		
		Debug.DrawLine(p1,p2,c);
		
		p1 = p;
		p2 = p;
		p1.x += size;
		p1.z -= size;
		p2.x -= size;
		p2.z += size;
		
		Debug.DrawLine(p1,p2,c);
	}
	
	public static Vector3 direction_ize (Vector3 current, Vector3 goal) {
		Vector3 distVector = new Vector3(goal.x-current.x, goal.y-current.y, goal.z-current.z);
		
		distVector.Normalize();
		
		return distVector;
	}
	
	/// <summary>
	/// Returns a step of length speed toward goal. From (0,0,0) to (3,4,0) at speed 2 this gives
	/// (1.2,1.6,0). When the two points are equal, distance becomes 1, which gives a zero step
	/// instead of dividing by zero.
	/// </summary>
	public static Vector3 interpolate(Vector3 current, Vector3 goal, float speed) {	
		float distance = Vector3.Distance(current, goal);
		
		if(distance == 0) distance = 1;
		
		return new Vector3((goal.x-current.x)/distance*speed, (goal.y-current.y)/distance*speed, (goal.z-current.z)/distance*speed);
	}
	
	public static void billboard (GameObject go) {
		go.transform.LookAt(go.transform.position + Camera.main.transform.rotation * Vector3.back,Camera.main.transform.rotation * Vector3.up);
		// Each call negates the x scale, so two calls in a row cancel the mirroring.
		go.transform.localScale = new Vector3(go.transform.localScale.x * -1, go.transform.localScale.y, go.transform.localScale.z);
	}
	
	/// <returns>the 8 direction from the watcher looking onto the object</returns>
	/// <param name="watcher">Watcher.</param>
	/// <param name="obj">Object.</param>
	public static int get8Dir (Vector3 watcher, Vector3 obj) {
		// Compares the XZ positions as directions from the origin, not the vector between the two
		// points. The Vector2 values widen to Vector3 with z 0, so the cross product's z gives the
		// side.
		tempW.x = watcher.x;
		tempW.y = watcher.z;
		tempO.x = obj.x;
		tempO.y = obj.z;
		tempW.Normalize();
		tempO.Normalize();
		int[] dir = {5,4,3,2,1,8,7,6};
		float dot = Vector3.Dot(tempW, tempO);
		bool isLookingTo = Vector3.Cross(tempO, tempW).z < 0;
		int dirResult = 0;
		
		// A dot product above 0.75 gives 5 and one at or below -0.75 gives 1. Middle bands give 4,
		// 3 or 2 on one side, and 6, 7 or 8 on the other.
		if (dot > 0.75f) {
			dirResult = dir[0];
		}
		else if (dot > 0.25) {
			if (isLookingTo) 
				dirResult = dir[1];
			else
				dirResult = dir[7];
		}
		else if (dot > -0.25) {
			if (isLookingTo) 
				dirResult = dir[2];
			else
				dirResult = dir[6];
		}
		else if (dot > -0.75) {
			if (isLookingTo) 
				dirResult = dir[3];
			else
				dirResult = dir[5];
		}
		else {
			dirResult = dir[4];
		}
		
		return dirResult;
	}
}
