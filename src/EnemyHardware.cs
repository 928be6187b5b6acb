using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The enemy's standard hardware (the weapons each kind of soldier and vehicle carries when no
/// location supplies better), the reinforcement vehicles, and the shop's stock.
/// </summary>
public class EnemyHardware : MonoBehaviour
{
	public static EnemyHardware instance;

	public GameObject soldierBasicWeapon;
	public GameObject soldierSupportWeapon;
	public GameObject soldierSupportEquipment;
	public GameObject soldierSniperWeapon;
	public GameObject soldierMeleeWeapon;
	public GameObject vehicleAttackWeapon;
	public GameObject vehicleSupportWeapon;
	public GameObject vehicleScoutWeapon;

	public GameObject reiforcementVehicle_ground;
	public GameObject reiforcementVehicle_water;

	/// <summary>
	/// Chance (percent) an imported item takes on its shelf; the standard item fills the rest up to 100.
	/// </summary>
	public float importedItemPercentage = 25f;

	public List<GameObject> equipmentOnSale = new List<GameObject>();

	void Awake()
	{
		instance = this;
	}

	public static GameObject getSoldierBasicWeapon()
	{
		return instance == null ? null : instance.soldierBasicWeapon;
	}

	public static GameObject getSoldierSupportWeapon()
	{
		return instance == null ? null : instance.soldierSupportWeapon;
	}

	public static GameObject getSoldierSupportEquipment()
	{
		return instance == null ? null : instance.soldierSupportEquipment;
	}

	public static GameObject getSoldierSniperWeapon()
	{
		return instance == null ? null : instance.soldierSniperWeapon;
	}

	public static GameObject getSoldierMeleeWeapon()
	{
		return instance == null ? null : instance.soldierMeleeWeapon;
	}

	public static GameObject getVehicleAttackWeapon()
	{
		return instance == null ? null : instance.vehicleAttackWeapon;
	}

	public static GameObject getVehicleSupportWeapon()
	{
		return instance == null ? null : instance.vehicleSupportWeapon;
	}

	public static GameObject getVehicleScoutWeapon()
	{
		return instance == null ? null : instance.vehicleScoutWeapon;
	}

	public static List<GameObject> getShopWeaponsList()
	{
		return GameData.instance == null ? null : GameData.instance.weaponsOnSale;
	}

	public static List<GameObject> getShopEquipmentList()
	{
		return instance == null ? null : instance.equipmentOnSale;
	}

	public static List<GameObject> getShopTurretsList()
	{
		return GameData.instance == null ? null : GameData.instance.turretsOnSale;
	}

	public static List<GameObject> getShopConsumablesList()
	{
		return GameData.instance == null ? null : GameData.instance.consumablesOnSale;
	}

	/// <summary>
	/// Fills a location's (or a patrol's) shelves with the items it imports, each on the shelf of
	/// the hardware it is, and closes every shelf with the standard item.
	/// </summary>
	public static void loadEnemyCurrentEquipment(LocalEnemyHardware localHardware, List<ItemID> items)
	{
		float percentage = instance == null ? 25f : instance.importedItemPercentage;

		localHardware.soldierWeapons.resetEquipmentList();
		localHardware.meleeWeapons.resetEquipmentList();
		localHardware.armors.resetEquipmentList();
		localHardware.vehicleWeapons.resetEquipmentList();

		for (int i = 0; i < items.Count; i++)
		{
			ItemID item = items[i];
			if (item == null)
			{
				continue;
			}
			if (item.GetComponent<MeleeWeapon>() != null)
			{
				localHardware.meleeWeapons.AddEquipment(item, percentage);
			}
			else if (item.GetComponent<VehicleWeapon>() != null)
			{
				localHardware.vehicleWeapons.AddEquipment(item, percentage);
			}
			else if (item.GetComponent<EquipmentBodyArmor>() != null)
			{
				localHardware.armors.AddEquipment(item, percentage);
			}
			else if (item.GetComponent<BaseWeapon>() != null)
			{
				localHardware.soldierWeapons.AddEquipment(item, percentage);
			}
		}

		localHardware.soldierWeapons.closeEquipmentList(getSoldierBasicWeapon());
		localHardware.meleeWeapons.closeEquipmentList(getSoldierMeleeWeapon());
		localHardware.armors.closeEquipmentList(getSoldierSupportEquipment());
		localHardware.vehicleWeapons.closeEquipmentList(getVehicleSupportWeapon());
	}
}
