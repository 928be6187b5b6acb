/*
 * Estimates a drop car's travel time as a distance divided by its Boid speed. The parameterless
 * form measures from the world origin; the other measures from a start position to the nearest
 * base point.
 */
using UnityEngine;

public class DropCarReg : PlatoonReg {

    public override float getETA() {
        Boid boid = GetComponent<Boid>();
        Vector3 b = Vector3.zero;
        float dista = Vector3.Distance(b, transform.position);
        float t = dista / boid.speed;
        
        return t;
    }

    public override float getETA(StageManag sm, Vector3 startPos) {
        Boid boid = GetComponent<Boid>();
        Vector3 b = sm.getNearestBaseGOPointP(startPos).transform.position;
        // The transport's drop distance is taken off the path: 100 units to the base, dropDistance
        // 10 and speed 5 give 90 / 5 = 18.
        float dista = Vector3.Distance(b, startPos)- GetComponent<TroopTransport>().dropDistance;
        float t = dista / boid.speed;

        return t;
    }
}
