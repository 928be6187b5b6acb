/*
 * Editor-set pack data: a description, an icon, and item lists for the player and the enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradePack : MonoBehaviour {
	public string description;
	//AREA 1
	public Sprite icon;
	


	//AREA 2
	public List<ItemID> PlayerPack;
	public List<ItemID> EnemyPack;




}
