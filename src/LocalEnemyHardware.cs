/*
 * Arms a location's soldiers and vehicles: standard and melee soldiers, support vehicles and
 * support soldiers' armor draw from the local shelves, while sniper and support soldier weapons
 * and assault and scout vehicle weapons come from EnemyHardware's standard hardware. A shelf that
 * was never closed is first loaded with no imports, so it holds only the standard items.
 * Transports pass each carried soldier through armSoldier.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hardware a location or a road patrol has at hand (EnemyHardware.loadEnemyCurrentEquipment
/// fills its shelves from what it imports), and the arming of its soldiers and vehicles with it.
/// </summary>
public class LocalEnemyHardware : MonoBehaviour
{
	public GD_EnemyWeaponShelf soldierWeapons = new GD_EnemyWeaponShelf();
	public GD_EnemyWeaponShelf meleeWeapons = new GD_EnemyWeaponShelf();
	public GD_EnemyWeaponShelf armors = new GD_EnemyWeaponShelf();
	public GD_EnemyWeaponShelf vehicleWeapons = new GD_EnemyWeaponShelf();

	void checkShelves()
	{
		// One flag stands for all four shelves, since loadEnemyCurrentEquipment resets and closes
		// them together.
		if (!soldierWeapons.closedFlag)
		{
			EnemyHardware.loadEnemyCurrentEquipment(this, new List<ItemID>());
		}
	}

	public void armSoldier(Enemy_BasePatrol soldier)
	{
		if (soldier == null)
		{
			return;
		}
		checkShelves();

		GameObject weapon = null;
		GameObject armor = null;
		if (soldier.enemySoldierCategory == Enemy_BasePatrol.EnemySoldierCategory.standard)
		{
			weapon = soldierWeapons.getSortedEquipment();
		}
		else if (soldier.enemySoldierCategory == Enemy_BasePatrol.EnemySoldierCategory.support)
		{
			weapon = EnemyHardware.getSoldierSupportWeapon();
			armor = armors.getSortedEquipment();
		}
		else if (soldier.enemySoldierCategory == Enemy_BasePatrol.EnemySoldierCategory.sniper)
		{
			weapon = EnemyHardware.getSoldierSniperWeapon();
		}
		else if (soldier.enemySoldierCategory == Enemy_BasePatrol.EnemySoldierCategory.melee)
		{
			weapon = meleeWeapons.getSortedEquipment();
		}

		BaseShooter shooter = soldier.GetComponent<BaseShooter>();
		// A new weapon is handed over only when the shooter already holds one; a copy is
		// instantiated so the prefab itself is not equipped.
		if (weapon != null && shooter != null && shooter.weapon != null)
		{
			shooter.equipWeaponAndDropOld(Instantiate(weapon));
		}
		// Armor goes only to a soldier with no armor left. A body-armor item applies itself;
		// another ItemBase is parented to the soldier and equipped; anything else is destroyed so
		// no loose copy remains.
		if (armor != null && soldier.currentArmor <= 0)
		{
			GameObject armorObj = Instantiate(armor);
			EquipmentBodyArmor bodyArmor = armorObj.GetComponent<EquipmentBodyArmor>();
			if (bodyArmor != null)
			{
				bodyArmor.applyEquipment(soldier);
			}
			else if (armorObj.GetComponent<ItemBase>() != null)
			{
				armorObj.transform.SetParent(soldier.transform, false);
				armorObj.GetComponent<ItemBase>().equipByEnemy();
			}
			else
			{
				Destroy(armorObj);
			}
		}
	}

	public void armPatrolMember(Vehicle vehicle)
	{
		if (vehicle == null)
		{
			return;
		}
		checkShelves();

		if (vehicle.vehicleType == Vehicle.VehicleType.Assault)
		{
			GameObject weapon = EnemyHardware.getVehicleAttackWeapon();
			BaseShooter shooter = vehicle.GetComponent<BaseShooter>();
			if (weapon != null && shooter != null && shooter.weapon != null)
			{
				shooter.equipWeaponAndDropOld(Instantiate(weapon));
			}
		}
		else if (vehicle.vehicleType == Vehicle.VehicleType.Support)
		{
			GameObject weapon = vehicleWeapons.getSortedEquipment();
			EnemyCar_MortarBoat mortar = vehicle.GetComponent<EnemyCar_MortarBoat>();
			// As with shooters, the mortar and the bike take a new weapon only when they already
			// carry one.
			if (weapon != null && mortar != null && mortar.vehicleWeapon != null)
			{
				mortar.getNewWeapon(Instantiate(weapon));
			}
		}
		else if (vehicle.vehicleType == Vehicle.VehicleType.Scout)
		{
			GameObject weapon = EnemyHardware.getVehicleScoutWeapon();
			PC_BikeBomb bike = vehicle.GetComponent<PC_BikeBomb>();
			if (weapon != null && bike != null && bike.bomb != null)
			{
				bike.getNewWeapon(Instantiate(weapon));
			}
		}
		else if (vehicle.vehicleType == Vehicle.VehicleType.Transport)
		{
			TroopTransport transport = vehicle.GetComponent<TroopTransport>();
			if (transport != null)
			{
				// Empty seats are skipped; each soldier runs checkShelves again, which does
				// nothing once the shelves are closed.
				for (int i = 0; i < transport.soldiers.Count; i++)
				{
					if (transport.soldiers[i] != null)
					{
						armSoldier(transport.soldiers[i].GetComponent<Enemy_BasePatrol>());
					}
				}
			}
		}
	}
}
