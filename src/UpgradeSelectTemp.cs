using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Player can choose between 2 upgrades packs.
/// </summary>
public class UpgradeSelectTemp : ManagementWindow {

	public List<UpgradePack> packs;//should have 2 items

	public OptionCard bt1, bt2;

	private ManagementSystem managementSystem;

	public GameObject sii;

	public override void showWindow (ManagementSystem ms)
	{
		//If still on tray...
		if(GameData.playerInvTray ().Count > 0){
			ms.openMap ();
		}
		managementSystem = ms;
	}

	public void PurchaseUpgrade(int code){
		// Code 0 takes pack 0's player items, and any other code takes pack 1's. The enemy share
		// uses the other pack, so packs needs at least two entries.
		if (code == 0) {
			//player share
			for(int i = 0 ; i < packs[0].PlayerPack.Count ; i++){
				GameData.addToPlayerTray (packs[0].PlayerPack [i]);
			}
			//enemy share
			for (int i = 0; i < packs [1].EnemyPack.Count; i++) {
			}
		} else {
			//player share
			for(int i = 0 ; i < packs[1].PlayerPack.Count ; i++){
				GameData.addToPlayerTray (packs[1].PlayerPack [i]);
			}	
			//enemy share
			for (int i = 0; i < packs [0].EnemyPack.Count; i++) {
			}
		}

		arrangePickupItems ();
		managementSystem.openMap ();

	}

	/// <summary>
	/// Arranges the upgrades in player's inventory.
	/// </summary>
	private void arrangePickupItems ()
	{
		int count = 0;
	}

	// Use this for initialization
	void Start () {
		// Each pack needs at least one PlayerPack item to supply its icon.
		bt1.updateas (packs [0].name, packs[0].PlayerPack[0].icon);
		bt2.updateas (packs [1].name, packs [1].PlayerPack [0].icon);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
