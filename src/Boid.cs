/*
 * A steering agent. Behaviours such as seek, arrive, separation, evasion and flee only add vectors
 * into a per-frame steer sum. LateUpdate then turns that sum into motion and clears it. Motion
 * goes either through a Motor or by moving the transform in the XZ plane. At Start each boid joins
 * the list of BoidSystem.instance and scans that same list for neighbours, so a BoidSystem must
 * have run Awake first. lastSteer keeps the previous frame's direction for inertia, facing and
 * other boids' collision prediction.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Assertions.Must;

public class Boid : MonoBehaviour
{

    List<Boid> boids;

    float maxSpeed;
    /// <summary>
    /// Steering accumulated this frame; behaviours add to it and LateUpdate consumes it.
    /// </summary>
    Vector3 steer = new Vector3();

    public float speed = 1f;
    public float radius = 1f;
    public float priority = 1f;

    public bool driveMode = true;
    public float mass = 10f;

    public bool boidManuevers = true;

    public Motor motor;
    public bool usesMotor;

    public GameObject objectToRotate;
    internal bool usingObjectToRotate = false;
    internal EnemyUnit enemyUnit;
    bool invertedGo = false;
    internal Vector3 tempVec;
    public bool dontMove = false;
    internal Vector3 targetPoint=new Vector3();
    public Vector3 lastTargetPos = new Vector3();
    public Vector3 lastSteer = new Vector3();

    internal bool freeSeekMov = true;

    public virtual void Start()
    {
        usesMotor = motor != null;
        if (usesMotor)
        {
            //resets some vars
        }
        maxSpeed = speed;
        usingObjectToRotate = ( objectToRotate != null);
        reset();
    }
    internal void reset()
    {
        changeBoidSystem();
    }

    /// <summary>
    /// Removes this boid from any list it held before, then fetches the current BoidSystem list and
    /// joins it. Calling it again therefore leaves no stale entry, and the count in the same list
    /// stays unchanged.
    /// </summary>
    public void changeBoidSystem()
    {
        if (boids != null)
        {
            boids.Remove(this);
        }
        boids = BoidSystem.getBoidsList();
        BoidSystem.addBoid(this);
    }

    internal void getEnemyUnitRef(EnemyUnit enemyUnit)
    {
        this.enemyUnit = enemyUnit;
    }

    public void freeFromSquadFormation()
    {
        if (enemyUnit != null)
        {
            enemyUnit.stayInFormation = false;
        }
        freeSeek();
    }

    internal Vector3 getSteer()
    {
        return steer;
    }
    internal Vector3 addToSteer(Vector3 add)
    {
        steer += add;
        return steer;
    }
    public virtual void Update()
    {
        // Only the horizontal part of the last movement is used, so the object turns about the
        // vertical axis. A zero lastSteer is skipped because it has no direction to face.
        if (!usesMotor && usingObjectToRotate && lastSteer.magnitude > 0)
        {
            Vector3 roationVec = lastSteer;
            roationVec.y = 0;
            roationVec.Normalize();
            if (invertedGo)
            {
                objectToRotate.transform.rotation = Quaternion.LookRotation(-roationVec);
            }
            else
            {
                objectToRotate.transform.rotation = Quaternion.LookRotation(roationVec);
            }
        }
        if (boidManuevers)
        {
            addToSteer(quickEvade());
        }
    }

    public void invertRotation()
    {
        invertedGo = true;
    }
    /// <summary>
    /// Runs after every Update, so the steering added this frame by this boid and by the BoidSystem
    /// is already summed in steer.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (dontMove)
        {
            return;
        }
        if (usesMotor)
        {
            // In motor mode the raw sum is passed to the Motor. In drive mode the normalised
            // vector stays in steer, so next frame's additions build on it; otherwise steer
            // restarts from zero.
            motor.getDirection(steer);
            lastSteer = steer;
            if (driveMode == true)
            {
                steer.Normalize();
            }
            else
            {
                steer = Vector3.zero;
            }
            
        }
        else
        {

            
            // Inertia: the new input is cut to length 1/mass and added to last frame's unit
            // direction. With mass 10, lastSteer (1,0,0) and input (0,0,1), the sum is (1,0,0.1),
            // a turn of about 5.7 degrees.
            if (driveMode == true)
            {
                steer.Normalize();
                steer /= mass;
                steer = steer + lastSteer;
            }
            steer.Normalize();

            // The boid moves speed units per second along the unit direction, and y is zeroed so
            // this movement never changes its height.
            tempVec = steer * Time.deltaTime * speed;
            tempVec.y = 0;
            this.transform.position = this.transform.position + tempVec;
            lastSteer = steer;

            steer = new Vector3();
        }
    }
    
    public void separation()
    {
        separation(1f);
    }
    
    /// <summary>
    /// Averages the XZ offsets to every enabled boid whose radius overlaps this one, then pushes
    /// the opposite way as a unit vector. If this boid is enabled, its own list entry counts too,
    /// with a zero offset and its own priority.
    /// </summary>
    public void separation(float strength)
    {
        if (dontMove|| !boidManuevers)
        {
            return;
        }
        Vector3 closeMass;
        closeMass = new Vector3();
        int count = 0;

        float pMax = 0;
        for (int i = 0; i < boids.Count; i++)
        {
            Boid b = boids[i];
            if (!boids[i].enabled)
            {
                continue;
            }
            float dist = (b.transform.position - transform.position).magnitude;
            if (dist < radius + b.radius)
            {
                closeMass.x += b.transform.position.x - transform.position.x;
                closeMass.z += b.transform.position.z - transform.position.z;
                count += 1;
                
                pMax+=b.priority;
            }
        }
        closeMass.x /= count;
        closeMass.z /= count;
        pMax/= count;
        closeMass.x *= -1;
        closeMass.z *= -1;
        closeMass.Normalize();
        float s = strength;
        // A boid whose neighbours average a lower priority than its own yields only a little. For
        // strength 1.25 the push is 0.3125 in that case, and 1.5625 otherwise.
        if (pMax < priority)
        {
            s *= 0.25f;
        }
        else
        {
            s *= 1.25f;
        }
        addToSteer(closeMass * s);
    }

    public void align(Vector3 forward, float strength)
    {
        if (!boidManuevers)
        {
            return;
        }
            addToSteer(forward *strength);
    }

    public void seek(Vector3 targetPos, float strength)
    {
        if (!freeSeekMov)
        {
            return;
        }
        Vector3 seek = targetPos - transform.position;
        seek.Normalize();
        addToSteer(seek * strength);
    }
    
    internal void stop(Vector3 targetPos, float strength)
    {
        steer = (Vector3.zero);
    }
    
    /// <summary>
    /// Unlike seek, the offset is not normalised, so the pull grows linearly with the distance to
    /// the target.
    /// </summary>
    public void arrive(Vector3 targetPos, float strength)
    {
        if (!freeSeekMov)
        {
            return;
        }
        Vector3 seek = targetPos - transform.position;
        addToSteer(seek *strength);
    }
    
    public static Vector3 gseek(Vector3 pos, Vector3 targetPos, float strength)
    {
        Vector3 seek = targetPos - pos;
        seek.Normalize();
        return seek * strength;
    }

    public void seekFormation(Vector3 targetPos, float strength)
    {
        Vector3 seek = targetPos - transform.position;
        seek.Normalize();
        addToSteer(seek * strength);
    }
    
    internal void freeSeek()
    {
        freeSeekMov = true;
    }
    internal void lockSeek()
    {
        freeSeekMov = false;
    }
    public void arrive(Vector3 targetPos, float slowingRadius, float stopRadius, float stopRadiusFactor, float strength)
    {
        addToSteer(calcArrive(targetPos, slowingRadius, stopRadius, stopRadiusFactor, strength));
    }
    
    /// <summary>
    /// Returns the unit direction to the target, scaled by strength and a distance factor. The
    /// factor is full beyond slowingRadius and dist/slowingRadius inside it. Inside stopRadius it
    /// is a ramp that reaches zero at stopRadius*stopRadiusFactor. With slowing 10, stop 2 and
    /// factor 0.5: dist 5 gives 0.5, dist 1.5 gives 0.25, dist 1 gives 0, and smaller distances
    /// point away.
    /// </summary>
    Vector3 calcArrive(Vector3 targetPos, float slowingRadius, float stopRadius, float stopRadiusFactor, float strength)
    {
        float dist;
        Vector3 steer = (targetPos - transform.position);
        dist = steer.magnitude;
        steer.Normalize();


        if (dist <= slowingRadius)
        {
            if (dist < stopRadius)
            {
                float range = (stopRadius - stopRadius * stopRadiusFactor);
                float forceDecay = ((dist - stopRadius * stopRadiusFactor) / range) * stopRadiusFactor;
                steer *= strength * forceDecay;
            }
            else
            {
                steer *= strength * (dist / slowingRadius);
            }
        }
        else
        {
            steer *= strength;
        }
        return steer;
    }



    /// <summary>
    /// Only boids with higher priority, closer than twice the radius sum, are considered. For each,
    /// the code predicts where it will be after distance/speed seconds along its lastSteer, then
    /// adds a unit push away weighted by 6*(1-distance/r). Radii 1 and 1 give r 4, and distance 1
    /// gives weight 4.5.
    /// </summary>
    Vector3 quickEvade()
    {
        if (this.enabled == false || dontMove)
        {
            return Vector3.zero;
        }
        Vector3 evade = new Vector3();
        foreach (Boid b in boids)
        {
            if (b.priority > priority)
            {
                if (b == null)
                {
                    Debug.Log("t boid é nulo");
                }
                else
                {

                    Vector3 distVec = (b.transform.position - transform.position);

                    float r = (b.radius + radius) * 2;
                    if (distVec.magnitude < r)
                    {
                        //voy bater em um boid
                        float time = (distVec.magnitude / speed);

                        float dist = 1 - (distVec.magnitude / r);

                        //go to "B" ---
                        Vector3 posEvade = b.transform.position + (b.lastSteer * time);
                        //find dir
                        evade += (flee(posEvade)) * (dist * 6);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
        return evade;
    }

    /// <summary>
    /// With all radii zero, calcArrive returns the unit direction to pos at strength 1. Negating it
    /// gives a unit push away from pos.
    /// </summary>
    Vector3 flee(Vector3 pos)
    {
        Vector3 f = calcArrive(pos, 0, 0, 0, 1f);
        f *= -1;
        return f;
    }
    /// <summary>
    /// Pushes away from targetPos, with no effect beyond slowingRadius. Between the two radii the
    /// push is strength*dist/slowingRadius. Inside stopRadius the boid is also placed on the
    /// stopRadius circle around the target, keeping its y, and the push is
    /// strength*(stopRadius-dist)/stopRadius.
    /// </summary>
    public void evadeAtAllCosts(
        Vector3 targetPos, 
        float slowingRadius, 
        float stopRadius, 
        float stopRadiusFactor, 
        float strength)
    {
        float dist;
        Vector3 steer = (targetPos - transform.position);
        dist = steer.magnitude;
        steer.Normalize();


        if (dist <= slowingRadius)
        {
            if (dist < stopRadius)
            {
                float forceFactor = stopRadius;
                float range = (stopRadius - dist) / stopRadius;
                //get point from dir
                Vector3 sp = targetPos +(-steer) * (stopRadius);
                sp.y = transform.position.y;
                transform.position = sp;
                steer *= strength * range;
            }
            else
            {
                steer *= strength * (dist / slowingRadius);
            }
        }
        else
        {
            steer = new Vector3();
        }
        addToSteer(-steer);
    }
    

    //GIZMOS to see the radius characters
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    internal void flee(Vector3 pos, float strength)
    {
        Debug.DrawLine(transform.position, pos, Color.yellow);
        Vector3 seek = pos - transform.position;
        seek.Normalize();
        addToSteer(seek * strength *-1);
    }
    
    public virtual void setBouncy()
    {
    }
    
    public virtual void doubleSpeed()
    {
    }
}
