/*
 * Holds the shared registry of map boids and drives their separation. Its Awake sets the static
 * instance that boids register into from Start. Each Update drops destroyed entries, then adds a
 * half-strength separation force to each enabled, movable boid; the boids apply that force in
 * their LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSceneBoidSystem : MonoBehaviour
{
    public List<MapSceneBoid> boids;
    public static MapSceneBoidSystem instance;
    public bool doSeparation = true;

    public static int getNumBoids()
    {
        return instance.boids.Count;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public static List<MapSceneBoid> getBoidsList()
    {
        return instance.boids;
    }

    public static void addBoid(MapSceneBoid bb)
    {
        instance.boids.Add(bb);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    public virtual void Update()
    {
        for (int i = boids.Count - 1; i >= 0; i--)
        {
            // Unity's equality check treats destroyed boids as null. Iterating backwards keeps
            // indexes valid while entries are removed.
            if (boids[i] == null)
            {
                boids.RemoveAt(i);
            }
        }

        if (doSeparation)
        {
            for (int i = boids.Count - 1; i >= 0; i--)
            {
                if (!boids[i].enabled || boids[i].dontMove) continue;
                boids[i].separation(0.5f);
            }
        }
    }
}
