/*
 * Registry and per-frame driver for boids. The list of the most recently initialised instance is
 * the one every Boid joins and scans. Each Update drops destroyed boids and makes moving boids
 * evade stationary (dontMove) ones unless MapPlayerVehicle.worldMode is set. It then applies
 * separation at strength 1.25.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoidSystem : MonoBehaviour
{
    public List<Boid> boids;
    public List<Boid> intentionBoids;

    public static BoidSystem instance;
    public bool doSeparation = true;
    public static int getNumBoids()
    {
        return instance.boids.Count;
    }
    void Awake()
    {
        init();
    }

    public void init()
    {
        // A list already filled in the Inspector is kept, and instance is overwritten by whichever
        // BoidSystem initialises last.
        if (boids == null)
        {
            boids = new List<Boid>();
        }
        instance = this;
    }
    public static List<Boid> getBoidsList()
    {
        return instance.boids;
    }

    public static void addBoid(Boid bb)
    {
        instance.boids.Add(bb);
    }

    void Start()
    {

    }
    public virtual void Update()
    {
        // Iterates backwards so RemoveAt skips no entries; Unity's equality check also treats
        // destroyed boids as null.
        for (int j = boids.Count - 1; j >= 0; j--)
        {
            if (boids[j] == null)
            {
                boids.RemoveAt(j);
            }
        }
        if (doSeparation)
        {
            for (int j = boids.Count - 1; j >= 0; j--)
            {
                if (boids[j].enabled == true && boids[j].dontMove)
                {
                    for (int i = 0; i < boids.Count; i++)
                    {
                        if (!(boids[i].enabled == true && boids[i].dontMove == false))
                        {
                            continue;
                        }
                        if (!MapPlayerVehicle.worldMode)
                        {
                            // Around each stationary boid, the slowing radius is its radius plus 3
                            // and the hard stop is its radius.
                            boids[i].evadeAtAllCosts(boids[j].transform.position, boids[j].radius + 3, boids[j].radius, 0.5f, 10.5f);
                        }
                    }
                }
                if (boids[j].enabled == false || boids[j].dontMove)
                {
                    continue;
                }
                boids[j].separation(1.25f);
            }
        }
    }
}
