// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class EnemyHardware : MonoBehaviour
{
    public static EnemyHardware instance;
    public GameObject reiforcementVehicle_ground;
    public GameObject reiforcementVehicle_water;

    public static List<GameObject> getShopConsumablesList() { return default(List<GameObject>); }
    public static List<GameObject> getShopEquipmentList() { return default(List<GameObject>); }
    public static List<GameObject> getShopTurretsList() { return default(List<GameObject>); }
    public static List<GameObject> getShopWeaponsList() { return default(List<GameObject>); }
    public static GameObject getSoldierBasicWeapon() { return default(GameObject); }
    public static GameObject getSoldierMeleeWeapon() { return default(GameObject); }
    public static GameObject getSoldierSniperWeapon() { return default(GameObject); }
    public static GameObject getSoldierSupportEquipment() { return default(GameObject); }
    public static GameObject getSoldierSupportWeapon() { return default(GameObject); }
    public static GameObject getVehicleAttackWeapon() { return default(GameObject); }
    public static GameObject getVehicleScoutWeapon() { return default(GameObject); }
    public static GameObject getVehicleSupportWeapon() { return default(GameObject); }
    public static void loadEnemyCurrentEquipment(LocalEnemyHardware a0, List<ItemID> a1) { }
}
