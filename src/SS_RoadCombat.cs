/*
 * Runs one road fight for the player's vehicle. On init it takes the vehicle's current attackers,
 * switches off their patrols, hooks up their background pieces and sizes the platoon from their
 * summed combat value. Each frame it scrolls those pieces with the vehicle's road movement and
 * marks the stage done once no attacker member is alive. disable hands every remaining attacker
 * back to its patrol.
 */
using UnityEngine;
using System.Collections.Generic;

public class SS_RoadCombat : StageScript
{
	public Platoon platoon;

	MapPlayerVehicle playerVehicle;
	List<RoadPatrol> attackers = new List<RoadPatrol>();
	List<RoadCombatSpecialBgBase> bgElements = new List<RoadCombatSpecialBgBase>();
	List<GameObject> enemies = new List<GameObject>();

	//the patrols chasing the player's vehicle engage it
	public override void init()
	{
		base.init();
		playerVehicle = MapPlayerVehicle.currentVehicle;
		// init runs again for each engagement through SS_WorldMode.enterRoadCombat, so the lists
		// from the last fight are cleared first.
		attackers.Clear();
		bgElements.Clear();

		// This is summed over non-null attackers only; e.g. patrols worth 3 and 5 give the platoon
		// 8.
		float combatValue = 0;
		List<RoadPatrol> current = playerVehicle.currentAttackers();
		for (int i = 0; current != null && i < current.Count; i++)
		{
			if (current[i] == null)
			{
				continue;
			}
			attackers.Add(current[i]);
			combatValue += current[i].getCombatValue();
			current[i].disablePatrol();
			if (current[i].bgElements == null)
			{
				continue;
			}
			for (int j = 0; j < current[i].bgElements.Length; j++)
			{
				if (current[i].bgElements[j] != null)
				{
					current[i].bgElements[j].initRoadCombat(this);
					bgElements.Add(current[i].bgElements[j]);
				}
			}
		}

		// platoon.init runs before initWithValue on every engagement.
		if (platoon != null)
		{
			platoon.init();
			platoon.initWithValue(combatValue, playerVehicle);
		}
	}

	public override void Update()
	{
		base.Update();
		if (isDone)
		{
			return;
		}
		// Without a vehicle there is nothing to fight for, so the stage ends at once.
		if (playerVehicle == null)
		{
			isDone = true;
			return;
		}

		Vector3 roadMovement = MapPlayerVehicle.getRoadCombatDir() * playerVehicle.getSpeed();
		for (int i = 0; i < bgElements.Count; i++)
		{
			if (bgElements[i] != null)
			{
				bgElements[i].updateRoadCombat(roadMovement);
			}
		}

		if (countEnemiesLeft() <= 0)
		{
			isDone = true;
		}
	}

	int countEnemiesLeft()
	{
		// enemies is a reused buffer, emptied and refilled on each call.
		enemies.Clear();
		// The loop walks backwards so RemoveAt of a destroyed patrol does not skip the next entry.
		for (int i = attackers.Count - 1; i >= 0; i--)
		{
			if (attackers[i] == null)
			{
				attackers.RemoveAt(i);
				continue;
			}
			attackers[i].getMembersIntoThisList(enemies);
		}
		int alive = 0;
		for (int i = 0; i < enemies.Count; i++)
		{
			BaseDuty duty = enemies[i].GetComponent<BaseDuty>();
			// A member without a BaseDuty counts as alive. With no attackers at all the count is
			// 0, and the stage ends on the first Update.
			if (duty == null || duty.isAlive)
			{
				alive++;
			}
		}
		return alive;
	}

	//the combat is over: whoever is left of the attackers runs away
	public override void disable()
	{
		for (int i = 0; i < attackers.Count; i++)
		{
			if (attackers[i] != null)
			{
				attackers[i].renablePatrol();
				attackers[i].dismissAttackToCombat();
			}
		}
		attackers.Clear();
		bgElements.Clear();
		if (platoon != null)
		{
			platoon.disable();
		}
		// base.disable runs last, after the attackers and the platoon are released.
		base.disable();
	}
}
