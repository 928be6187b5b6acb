/*
 * Extends BoidSystem. After the base pass, each enabled moving boid gets another separation at
 * strength 1. It also evades each baseBoids sphere, with slowing radius at the sphere's radius
 * plus 3 and strength 0.5.
 */
using UnityEngine;
using Vectrosity;

public class RiverBoidSystem : BoidSystem {

    public SphereBoidHelper[] baseBoids;

    public override void Update()
    {
        base.Update();
        for (int j = boids.Count - 1; j >= 0; j--)
        {
            if (boids[j].enabled == false || boids[j].dontMove)
            {
                continue;
            }
            boids[j].separation();

            for (int i = 0; i < baseBoids.Length; i++)
            {
                boids[j].evadeAtAllCosts(baseBoids[i].transform.position, baseBoids[i].radius + 3, baseBoids[i].radius, 0.5f, 0.5f);

            }
        }
    }
}
