/*
 * A vehicle whose weapon fires at will in two cases. In world mode it fires when the player's
 * vehicle is within 70 units; outside world mode it fires whenever road combat is ready.
 * Road-combat movement runs the base update followed by the standard road-combat update.
 */
using UnityEngine;

public class EnemyCar_MortarBoat : VehicleBehaviour
{
    public VehicleWeapon vehicleWeapon;
    float worldWeaponRange = 70;

    public void getNewWeapon()
    {


    }

    public override void Start()
    {
        base.Start();
    }

    public override void updateRoadCombat()
    {
             base.updateRoadCombat();
        updateRoadCombatStandard();
    }

    public override void updateGeneral()
    {
        base.updateGeneral();

        //this will try to hit the player in world mode..
        if (MapPlayerVehicle.onWorldMode())
        {
            if (RU.Dis(MapPlayerVehicle.currentVehicle.transform.position, transform.position) < worldWeaponRange)
            {
                vehicleWeapon.updateFireAtWill();
            }
        }
        else if (MapPlayerVehicle.roadCombatReady())
        {
            vehicleWeapon.updateFireAtWill();
        }
    }

    public override void charWasDamaged()
    {
        base.charWasDamaged();
    }

    /// <summary>
    /// Swaps the weapon: the new object takes the old weapon's position, rotation and parent before
    /// the old one is destroyed.
    /// </summary>
    internal void getNewWeapon(GameObject g)
    {
        g.transform.position = vehicleWeapon.transform.position;
        g.transform.rotation = vehicleWeapon.transform.rotation;
        g.transform.parent = vehicleWeapon.transform.parent;
        // Unity's Destroy takes effect after the current update, so the old transform was still
        // valid above. The field now points at the new weapon's component.
        Destroy(vehicleWeapon.gameObject);
        vehicleWeapon = g.GetComponent<VehicleWeapon>();
    }
}
