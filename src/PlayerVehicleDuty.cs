/*
 * Soldier component for the player vehicle; on death it clears `isAlive` and calls `setKilled` on
 * the `MapPlayerVehicle` on the same object instead of running the base death handling.
 */
using UnityEngine;

public class PlayerVehicleDuty : BaseSoldier
{
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();    
    }

    public override void gotKilled()
    {
        isAlive = false;
        GetComponent<MapPlayerVehicle>().setKilled();
    }

    public override void charWasDamaged()
    {
        base.charWasDamaged();
    }
}
