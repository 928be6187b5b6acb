/*
 * Steering agent that moves across the map's horizontal plane. In Start it registers in the shared
 * list held by MapSceneBoidSystem, so that system's instance must already be set by its Awake.
 * During each frame's Update phase, behaviours such as seek, arrive, separation, flee, evade and
 * quickEvade add into the steer accumulator. LateUpdate then turns the sum into one step of speed
 * × deltaTime, stores it as lastSteer and clears steer. Other boids read lastSteer to predict
 * where this one is heading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapSceneBoid : MonoBehaviour
{
    /// <summary>
    /// This is the same list instance as MapSceneBoidSystem.boids, so it holds every registered
    /// boid, this one included.
    /// </summary>
    List<MapSceneBoid> boids;

    /// <summary>
    /// Per-frame sum of steering forces; LateUpdate resets it to zero after use.
    /// </summary>
    public Vector3 steer = new Vector3();
    public float speed = 1f;
    public float radius = 1f;

    /// <summary>
    /// Lower-priority boids evade higher-priority ones in quickEvade, and priority also scales the
    /// separation strength.
    /// </summary>
    public float priority = 1;
    float maxSpeed;

    public bool driveMode = true;
    /// <summary>
    /// Used only in driveMode: the new direction is divided by mass before it is blended with
    /// lastSteer, so a larger mass turns more slowly.
    /// </summary>
    public float mass = 10f;

    public GameObject objectToRotate;
    internal bool usingObjectToRotate;
    public Vector3 lastSteer = new Vector3();

    bool invertedGo;
    internal bool freeSeekMov = true;
    Vector3 tempVec;
    public bool dontMove;
    internal Vector3 targetPoint;
    public Vector3 lastTargetPos;

    // Use this for initialization
    public virtual void Start()
    {

        maxSpeed = speed;
        usingObjectToRotate = (objectToRotate != null);
        // Keeps a reference to the shared list rather than a copy, so boids that register later
        // are seen without refreshing.
        boids = MapSceneBoidSystem.getBoidsList();
        MapSceneBoidSystem.addBoid(this);
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (usingObjectToRotate)
        {
            // A zero lastSteer, before any movement, is skipped because LookRotation needs a
            // non-zero direction.
            if (lastSteer.magnitude > 0f)
            {
                Vector3 forw = lastSteer;
                // Flattening to the horizontal plane keeps the rotated object upright even when
                // steering has a vertical part.
                forw.y = 0f;

                forw.Normalize();
                if (invertedGo)
                {
                    objectToRotate.transform.rotation = Quaternion.LookRotation(-forw);
                }
                else
                {
                    objectToRotate.transform.rotation = Quaternion.LookRotation(forw);
                }
            }
        }


        // Evasion is added during Update so that it is in steer before LateUpdate consumes it.
        steer += quickEvade();
    }

    public void invertRotation()
    {
        invertedGo = true;
    }

    void LateUpdate()
    {
        // Returning early also leaves steer and lastSteer untouched.
        if (dontMove) return;

        // Worked example: with mass 10, lastSteer (1,0,0) and a new steer along z, the blend is
        // (1,0,0.1), which normalises to about (0.995,0,0.0995). That is a turn of under 6 degrees
        // per frame. A zero steer leaves lastSteer as the direction, so the boid keeps coasting.
        if (driveMode)
        {
            //viscous drag
            steer.Normalize();
            steer = steer / mass;
            steer = steer + lastSteer;
        }

        // Normalising makes the step length independent of how many forces were added; only the
        // direction of the sum matters.
        steer.Normalize();

        tempVec = steer * Time.deltaTime * speed;

        transform.position = transform.position + tempVec;
        lastSteer = steer;
        steer = new Vector3();
    }

    public void separation()
    {
        separation(1f);
    }

    /// <summary>
    /// Pushes away from the mean offset of every enabled boid whose radius overlaps this one,
    /// ignoring y. This boid is in the list and always overlaps itself, so it counts as one
    /// neighbour with a zero offset.
    /// </summary>
    public void separation(float strength)
    {
        if (dontMove) return;
        var force = new Vector3();
        int boidsInRadius = 0;
        float priorityAvg = 0;
        for (int i = 0; i < boids.Count; i++)
        {
            if (!boids[i].enabled) continue;

            float dist = (boids[i].transform.position - transform.position).magnitude;
            if (dist < radius + boids[i].radius)
            {
                force.x += boids[i].transform.position.x - transform.position.x;
                force.z += boids[i].transform.position.z - transform.position.z;

                boidsInRadius++;
                priorityAvg += boids[i].priority;
            }
        }

        // The count includes this boid. For example, one neighbour at offset (2,0,0) averages to
        // (1,0,0) before the direction is flipped.
        force.x /= boidsInRadius;
        force.z /= boidsInRadius;
        priorityAvg /= boidsInRadius;

        force.x *= -1;
        force.z *= -1;
        force.Normalize();

        var tempStrength = strength;
        // Worked example: with strength 0.5, as MapSceneBoidSystem passes, a boid whose priority
        // is above its overlapping group's average gets 0.125, otherwise 0.625. Higher-priority
        // boids are therefore pushed less.
        if (priorityAvg < priority)
        {
            tempStrength *= 0.25f;
        }
        else
        {
            tempStrength *= 1.25f;
        }
        steer += force * tempStrength;
    }

    public void seek(Vector3 targetPos, float strength)
    {
        // lockSeek and freeSeek toggle this flag; seekFormation below ignores it.
        if (!freeSeekMov) return;
        Vector3 force = targetPos - transform.position;
        force.Normalize();
        steer += force * strength;
    }

    public void seekFormation(Vector3 targetPos, float strength)
    {
        Vector3 force = targetPos - transform.position;
        force.Normalize();
        steer += force * strength;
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
        steer += calcArrive(targetPos, slowingRadius, stopRadius, stopRadiusFactor, strength);
    }

    /// <summary>
    /// Has three zones. Beyond slowingRadius the pull is full strength. Between stopRadius and
    /// slowingRadius it scales by distance/slowingRadius. Inside stopRadius a separate ramp
    /// applies.
    /// </summary>
    private Vector3 calcArrive(Vector3 targetPos, float slowingRadius, float stopRadius, float stopRadiusFactor, float strength)
    {
        float distance;

        Vector3 force = targetPos - transform.position;
        distance = force.magnitude;

        force.Normalize();

        if (distance <= slowingRadius)
        {
            if (distance < stopRadius)
            {
                float sub = stopRadius - stopRadius * stopRadiusFactor;
                // Worked example: stopRadius 2 and stopRadiusFactor 0.5 give sub 1. The factor is
                // 0.5 at distance 2 and 0 at distance 1, and below 1 it turns negative, which
                // pushes the boid back out.
                float factor = ((distance - (stopRadius * stopRadiusFactor)) / sub) * stopRadiusFactor;
                force *= strength * (factor);
            }
            else
            {
                force *= strength * (distance / slowingRadius);
            }
        }
        else
        {
            force *= strength;
        }
        return force;
    }

    Vector3 quickEvade()
    {
        if (!enabled || dontMove) return new Vector3(0, 0, 0);
        var result = new Vector3();

        MapSceneBoid tempBoid;
        for (int i = 0; i < boids.Count; i++)
        {
            // Only boids with strictly higher priority are evaded, so boids of equal priority
            // ignore each other here and rely on separation.
            if (boids[i].priority > priority)
            {
                tempBoid = boids[i];
                if (tempBoid == null)
                {
                    Debug.Log("t boid é nulo");
                }
                else
                {
                    var diff = tempBoid.transform.position - transform.position;

                    // Evasion starts at twice the summed radii.
                    float sizes = (tempBoid.radius + radius) * 2f;

                    if (diff.magnitude < sizes)
                    {
                        // Predicts where the other boid will be after the time this boid needs to
                        // cover the gap, using that boid's last step direction. Worked example:
                        // radii 1 and 1 give sizes 4; at distance 1 with speed 2, the lookahead is
                        // 0.5 and the urgency 0.75, so the flee weight is 4.5.
                        float ultimoHitTempo = diff.magnitude / speed;
                        float urgencia = 1f - diff.magnitude / sizes;

                        var targetPos = tempBoid.transform.position + tempBoid.lastSteer * ultimoHitTempo;

                        result += flee(targetPos) * (urgencia * 6);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
        return result;
    }

    private Vector3 flee(Vector3 pos)
    {
        // With slowingRadius 0, any point not exactly on the boid takes the full-strength branch,
        // so the result is a unit vector pointing away from pos.
        return calcArrive(pos, 0f, 0, 0, 1f)*-1;
    }

    /// <summary>
    /// Beyond slowingRadius this contributes nothing. Inside stopRadius it moves the boid onto the
    /// stopRadius circle around the target, keeping the boid's own height, and steers it away.
    /// </summary>
    public void evadeAtAllCosts(Vector3 targetPos, float slowingRadius, float stopRadius, float stopRadiusFactor, float strength)
    {
        float distance;

        Vector3 force = targetPos - transform.position;
        distance = force.magnitude;

        force.Normalize();

        if (distance <= slowingRadius)
        {
            if (distance < stopRadius)
            {
                float sub = stopRadius;
                // Worked example: stopRadius 2 at distance 0.5 gives factor 0.75, and the boid is
                // placed 2 units from the target on its own side.
                float factor = ((stopRadius - distance) / stopRadius);

                Vector3 finish = targetPos + force * -1 * stopRadius;
                finish.y = transform.position.y;
                transform.position = finish;

                force *= strength * (factor);
            }
            else
            {
                force *= strength * (distance / slowingRadius);
            }
        }
        else
        {
            force = new Vector3();
        }
        // The force is negated so that every zone steers away from targetPos.
        steer += -force;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    internal void flee(Vector3 pos, float strength)
    {
        steer += flee(pos) * strength;
    }

    /// <summary>
    /// Empty virtual hooks that subclasses can override.
    /// </summary>
    public virtual void setBouncy()
    {
    }

    public virtual void doubleSpeed()
    {
    }
}
