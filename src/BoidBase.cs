/*
 * Steering agent that adds up weighted force vectors in the steering field, limits them, and moves
 * the object. The split path goes like this: ResetSteer copies the transform into position and
 * clears steering, updateStandardMovement adds the forces switched on by the do* flags,
 * evadePlease can add flee force or snap position, and applyFinalSteer adds queue braking, limits
 * by maxForce, divides by mass, limits velocity by maxSpeed and integrates. updateMovement runs
 * the whole cycle in one call, starting from the transform. Neighbour behaviours scan boidslink,
 * the list that SteerWaveManager shares among its boids.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoidBase : MonoBehaviour {
	
	/// <summary>
	/// Has to be set while doSeek is on, since its position and radius drive seek.
	/// </summary>
	public BoidBase target;
	public float maxVelocity = 1f;
	public float maxForce = 1f;
	public float maxSpeed = 1f;
	public float mass = 1f;
	public Vector3 velocity = new Vector3();
	public float radius = 0.5f;
	public float MAX_AVOID_FORCE = 1f;
	public float SEPARATION_RADIUS = 1f;
	public float MAX_SEPARATION = 1.5f;
	public float MAX_QUEUE_AHEAD = 1f;
	public float MAX_QUEUE_RADIUS = 1.2f;
	public bool isBoiding = true;
	
	private Vector3 steering = new Vector3();
	public bool doSeek = false;
	public bool doDollisionAvoidance = false;
	public bool doSeparation = false;
	public bool doEvade = false;
	public bool doQueue =  false;
	public bool doVec3Seek = false;
	public bool doWander = false;
	
	/// <summary>
	/// evadePlease reacts inside the combined radii times this ratio, and snaps position inside the
	/// plain combined radii.
	/// </summary>
	private float scaryRatio = 1.25f;
	
	/// <summary>
	/// This list can contain this boid as well. Each scan skips itself by reference comparison. It
	/// has to be non-null while any neighbour behaviour is on.
	/// </summary>
	public List<BoidBase> boidslink;
	public List<BoidBase> scaryList;
	public bool isRammCar;
	/// <summary>
	/// Working position that applyFinalSteer integrates and evadePlease may overwrite. ResetSteer
	/// reloads it from the transform.
	/// </summary>
	public Vector3 position;
	/// <summary>
	/// Under doEvade, a boid evades only neighbours with a strictly higher priority, so boids with
	/// equal priority ignore each other.
	/// </summary>
	public float priority;
	
	/// <summary>
	/// Height recorded in Start. applyFinalSteer writes it back so that movement stays in the XZ
	/// plane.
	/// </summary>
	public float yPos;
	
	public Vector3 seekVec3;
	
	private Vector3 ahead;
	public bool doRotateWander;
	public float ANGLE_CHANGE = 180;
	public float wanderAngle = 0;
	
	public BoidBase () {
	}
	
	public void disableMovement () {
		isBoiding = false;
	}
	
	void Start () {
		yPos = transform.position.y;
		// Overrides the inspector radius with half the x scale, so a scale of 2 gives a radius of
		// 1.
		radius = transform.localScale.x * 0.5f;
	}
	
	/// <summary>
	/// Call this first each frame. If it is skipped, steering carries over from the last frame and
	/// position misses outside moves of the transform.
	/// </summary>
	public void ResetSteer () {
		position = transform.position;
		steering = new Vector3();
	}
	
	public void updateStandardMovement () {

		if (doSeek) {
			// Starts slowing within 4 units of the target's edge and uses the target's radius as
			// the stop radius. doSeek wins over doVec3Seek.
			steering += seek(target.transform.position, target.radius + 4, target.radius, 0.8f);
		}
		else if (doVec3Seek) {
			steering += seek(seekVec3, 1f, 1, 1);
		}

		if (doWander) {
			steering += wander();
		}

		if(doDollisionAvoidance) {
			steering += collisionAvoidance (boidslink);
		}
		
		if(doSeparation) {
			steering += separation ();
		}
		
		if(doEvade) {
			for (int i = 0; i < boidslink.Count; i++) {				
				if(boidslink[i].priority > priority) {
					steering += evade(boidslink[i]);
				}
			}
		}
	}
	
	void OnDrawGizmosSelected () {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere (transform.position, radius);
	}
	
	/// <summary>
	/// Example with both radii 0.5: R is 1.25, and at distance 1.0 the factor is 0.2, so the flee
	/// force toward the predicted intruder position is scaled by 1.2. Closer than 1.0, position is
	/// placed exactly 1.0 from the intruder on this boid's side, and the method returns true. The
	/// force goes into steering, not into the return value.
	/// </summary>
	public bool evadePlease(BoidBase t) {
		Vector3 distance = t.transform.position - transform.position;
		float R = (t.radius + radius) * scaryRatio;
		
		if(distance.magnitude < R) {
			BoidBase intruder = t;
			
			float time = distance.magnitude / maxVelocity;
			float factor = 1 - distance.magnitude / R;
			Vector3 pPos = (intruder.transform.position + intruder.velocity * time);
			steering += flee(pPos, 0, 0, 0) * (factor*6);
			
			if(distance.magnitude < R/scaryRatio) {
				Vector3 direction = distance;
				direction.Normalize();
				position = intruder.transform.position + (direction * (R/scaryRatio) * -1);
				return true;
			}
			return false;
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// Queue braking is added here, after every other force, because it scales the steering already
	/// collected. Example: steering (3,0,4) with maxForce 1 becomes (0.6,0,0.8), and with mass 2 it
	/// becomes (0.3,0,0.4).
	/// </summary>
	public void applyFinalSteer () {
		if (doQueue) {
			steering += queueBraking();
		}
		steering = Vector3.ClampMagnitude(steering, maxForce);
		steering /= mass;
		velocity = Vector3.ClampMagnitude(velocity + steering, maxSpeed);
		position += velocity * Time.deltaTime;//position at
		transform.position = new Vector3(position.x, yPos, position.z);
	}
	
	/// <summary>
	/// This version clears steering itself, skips wander and vector seek, moves from the transform
	/// rather than from position, and places y at 0 rather than at yPos.
	/// </summary>
	public void updateMovement () {
		Vector3 pos = transform.position;
		steering = new Vector3();//reset steer
		/*
		 * steer will hold the direction we want to move.
		*/
		if (doSeek) {
			steering += seek(target.transform.position, target.radius + 4, target.radius, 0.8f);
		}
		if(doDollisionAvoidance) {
			steering += collisionAvoidance (boidslink);
		}
		
		if(doSeparation) {
			steering += separation ();
		}
		
		if(doEvade) {
			for (int i = 0; i < boidslink.Count; i++) {				
				if(boidslink[i].priority > priority) {
					steering += evade(boidslink[i]);
				}
			}
		}
		
		if (doQueue) {
			steering += queueBraking();
		}
		steering = Vector3.ClampMagnitude(steering, maxForce);
		steering /= mass;
		velocity = Vector3.ClampMagnitude(velocity + steering, maxSpeed);
		pos += velocity * Time.deltaTime;//position at
		transform.position = new Vector3(pos.x, 0, pos.z);
	}
	
	/// <summary>
	/// When a neighbour is ahead, it returns 80% of the current steering plus the reversed velocity
	/// plus separation, which cancels forward motion. If the neighbour is also within
	/// MAX_QUEUE_RADIUS of this boid's own position, velocity is cut to 30% straight away.
	/// </summary>
	Vector3 queueBraking () {
		BoidBase neighbour = getNeighborAhead();
		Vector3 reverse = velocity;
		Vector3 finalS;
		Vector3 brake;
		brake = new Vector3();
		finalS = new Vector3();
		if (neighbour != null) {
			brake.x = steering.x * 0.8f;
			brake.z = steering.z * 0.8f;
			
			reverse *= -1;
			finalS = brake + reverse;
			finalS += separation ();
			if((transform.position - neighbour.transform.position).magnitude <= MAX_QUEUE_RADIUS) {
				velocity *= 0.3f;
			}
		}
		return finalS;
	}
	
	/// <summary>
	/// Only cuts velocity to 30% when a neighbour is ahead. It always returns a zero force.
	/// </summary>
	Vector3 queueSpeedDecrease () {
		BoidBase neighbour = getNeighborAhead();

		if (neighbour != null) {
			velocity *= 0.3f;
		}
		return new Vector3();
	}
	
	/// <summary>
	/// Probes a point MAX_QUEUE_AHEAD along the heading. The last list entry within
	/// MAX_QUEUE_RADIUS of that point is returned, not the nearest one. With zero velocity,
	/// Normalize leaves zero, so the probe point is the boid's own position.
	/// </summary>
	BoidBase getNeighborAhead () {
		BoidBase result = null;
		Vector3 v = velocity;
		v.Normalize();
		v = v * MAX_QUEUE_AHEAD;
		ahead = transform.position + v;
		
		BoidBase other;
		for (int i = 0; i < boidslink.Count; i++) {
			other = boidslink[i];
			
			float d = (ahead - other.transform.position).magnitude;
			if(other != this && d <= MAX_QUEUE_RADIUS) {
				result = other;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Changes the wander angle by a small random amount each call and returns
	/// the force built from the current heading and a displacement at that angle.
	/// </summary>
	Vector3 wander () {
		// The heading term is 5 units long. The displacement is 5 units long, set in the XY plane
		// at wanderAngle in radians, and the sum is negated. With ANGLE_CHANGE 180 the angle
		// drifts by up to ±90 per second.
		Vector3 circleCenter = velocity;
		circleCenter.Normalize();
		circleCenter *= 5f;

		Vector3 displacement = Vector3.up;
		displacement *= 5;
		if (doRotateWander) {
			// RotateAround reads wanderAngle as degrees, and the rotation builds up on every call.
			transform.RotateAround(transform.position, new Vector3(0,1,0), wanderAngle);
		}
		displacement = setAngle(displacement, wanderAngle);
		wanderAngle += (Random.value * ANGLE_CHANGE - ANGLE_CHANGE * 0.5f) * Time.deltaTime;
		Vector3 wanderForce = circleCenter + displacement;

		return -wanderForce;
	}
	
	/// <summary>
	/// Keeps the vector's length and rewrites x and y for an angle given in radians. z is left
	/// unchanged.
	/// </summary>
	Vector3 setAngle (Vector3 vector, float value) {
        float len = vector.magnitude;
        vector.x = Mathf.Cos(value) * len;
        vector.y = Mathf.Sin(value) * len;
        return vector;
    }
	
	/// <summary>
	/// This is the negation of seek, so it pushes away from pos, relative to the current velocity.
	/// </summary>
	Vector3 flee(Vector3 pos, float r1, float r2, float rr) {
		Vector3 desired_velocity = seek(pos, r1, r2, rr);
		desired_velocity *= -1;
		return desired_velocity;	
	}
	
	Vector3 flee(Vector3 pos) {
		Vector3 desired_velocity = seek(pos);
		desired_velocity *= -1;
		return desired_velocity;	
	}
	
	Vector3 pursuit(BoidBase t) {
		int T = 3;
		// Predicts the target three velocity steps ahead, whatever the distance.
		Vector3 FuturePos = t.transform.position + t.velocity * T;
		return seek(FuturePos);
	}
	
	/// <summary>
	/// R is twice the combined radii. With radii 0.5 and 0.5, R is 2, and at distance 1 the factor
	/// is 0.5, so the flee is scaled by 3. Outside R it returns zero.
	/// </summary>
	Vector3 evade(BoidBase t) {
		Vector3 distance = t.transform.position - transform.position;
		float R = (t.radius + radius) * 2;
		if(distance.magnitude < R) {
			float T = distance.magnitude / maxVelocity;
			float factor = 1 - distance.magnitude / R;
			Vector3 pPos = (t.transform.position + t.velocity * T);
			return flee(pPos) * (factor*6);
		}
		else {
			return new Vector3();
		}
	}
	
	/// <summary>
	/// Uses the same computation as separation.
	/// </summary>
	Vector3 prioritySeparation () {
		Vector3 result;
		result = new Vector3();
		int count = 0;
		
		for (int i = 0; i < boidslink.Count; i++) {
			BoidBase other = boidslink[i];
			if (other != this) {
				if((other.transform.position - transform.position).magnitude <= SEPARATION_RADIUS) {
					result.x += other.transform.position.x - transform.position.x;
					result.z += other.transform.position.z - transform.position.z;
					count++;
				}
			}
		}
		if (count != 0) {
			result.x /= count;
			result.z /= count;
			result *= -1;
		}
		result.Normalize();
		result *= MAX_SEPARATION;
		return result;
	}
	
	/// <summary>
	/// Averages the XZ offsets to neighbours within SEPARATION_RADIUS, negates the result and
	/// normalizes it, then scales it to MAX_SEPARATION. A single neighbour at +0.5 x gives
	/// (-1.5,0,0) with the default values. With no neighbours, the result stays zero.
	/// </summary>
	Vector3 separation () {
		Vector3 result;
		
		result = new Vector3();
		int count = 0;
		
		for (int i = 0; i < boidslink.Count; i++) {
			BoidBase other = boidslink[i];
			if (other != this) {
				if((other.transform.position - transform.position).magnitude <= SEPARATION_RADIUS) {
					result.x += other.transform.position.x - transform.position.x;					
					result.z += other.transform.position.z - transform.position.z;				
					count++;
				}
			}
		}
		if (count != 0) {
			result.x /= count;
			result.z /= count;
			result *= -1;
		}
		result.Normalize();
		result *= MAX_SEPARATION;
		return result;
	}
	
	Vector3 collisionAvoidance (List<BoidBase> boids) {
		Vector3 ahead;
		
		ahead = new Vector3();
		Vector3 neighbourAhead = new Vector3();
		BoidBase neighbour = null;
		float rh;
		Vector3 heading = velocity;
		float agetimeDistance = 0.5f;
		for (int i = 0; i < boids.Count; i++) {			
			if(boids[i] == this)
				continue;
			

			// Probes at 0, 0.5 and 1.0 units along the heading, and the 0 probe is the boid's own
			// position. The first probe inside a boid's radius records that boid. Later boids in
			// the list overwrite earlier hits.
			for(int j = 0; j < 3; j++) {
				heading.Normalize();
				ahead = transform.position + heading * (j * agetimeDistance);
				rh = (boids[i].transform.position - ahead).magnitude;
				
				if(rh < boids[i].radius) {
					neighbour = boids[i];
					neighbourAhead = ahead;
					break;
				}
			}
		}
		
		Vector3 avoidance;
		avoidance = new Vector3();
		// Pushes away from the hit boid's centre, measured from the probe point, at a fixed
		// strength of MAX_AVOID_FORCE.
		if(neighbour != null) {
			avoidance.x = neighbourAhead.x - neighbour.transform.position.x;
			avoidance.z = neighbourAhead.z - neighbour.transform.position.z;
			avoidance.Normalize();
			avoidance *= MAX_AVOID_FORCE;
		}else{
			avoidance *= 0;
		}
		return avoidance;
	}
	
	Vector3 seek(Vector3 targetPos) {
		return seek(targetPos, 0, 4f, 0.85f);
	}
	
	Vector3 seek(Vector3 targetPos, float slowingRadius) {
		return seek(targetPos, slowingRadius, 4f, 0.85f);
	}
	
	/// <summary>
	/// The desired speed is maxVelocity beyond slowingRadius, and is scaled by
	/// distance/slowingRadius inside it. Below stopRadius it becomes (d - sR·f)/(sR - sR·f)·f. With
	/// sR 4 and f 0.85, d 3.7 gives 0.425, and d below 3.4 turns the desired velocity away from the
	/// target. The return value is desired minus current velocity.
	/// </summary>
	Vector3 seek(Vector3 targetPos, float slowingRadius, float stopRadius, float stopRadiusFactor) {
		Vector3 result;
		float slowingFactor;
		Vector3 distance = targetPos - transform.position;
		Vector3 desiredVel;
		
		slowingFactor = distance.magnitude;
		distance.Normalize();
		if (slowingFactor <= slowingRadius) {//slows when slower distance started.
			if(slowingFactor < stopRadius) {
				float b = stopRadius - (stopRadius * stopRadiusFactor);
				float a = (slowingFactor - (stopRadius * stopRadiusFactor)) / b * stopRadiusFactor;
				distance *= maxVelocity * a;
			}else {
				distance *= maxVelocity * (slowingFactor/(slowingRadius));
			}
		}
			
		else {
			distance *= maxVelocity;
		}
		
		result =  distance - velocity;//desired velocity of the boid in this given state.
		return result;
	}
	
	/// <summary>
	/// Predicts where the target will be after distance/maxVelocity, then seeks that point with
	/// slowing radius 1. Since the default stop radius of 4 is larger, the stop formula applies
	/// inside that radius.
	/// </summary>
	Vector3 doPursuit (BoidBase target) {
		Vector3 distance = target.transform.position - transform.position;
		float T = distance.magnitude / maxVelocity;
		Vector3 targetVel = target.velocity;
		targetVel *= T;
		Vector3 ep = target.transform.position + targetVel;
		return seek(ep, 1f);
	} 
}
