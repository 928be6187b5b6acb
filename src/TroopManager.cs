/*
 * Singleton, set in Awake, that holds prefab references for enemy vehicles and soldier types and
 * hands out new instances. It also picks player base deploy zones and stores a wave level. Static
 * methods other than setWaveLevel read instance or PlayerBase.instance directly, so those objects
 * must exist first. setWaveLevel does nothing while instance is null.
 */
using UnityEngine;

public class TroopManager : MonoBehaviour {
	public static TroopManager instance;
	public GameObject LightVehicleRef;
	public GameObject TankAttackRef;
	public GameObject TankSupportRef;
	public GameObject TroopTransportRef;
	public GameObject ScoutVehicleRef;
	
	public GameObject soldierStandard;
	public GameObject soldierSupport;
	public GameObject soldierSniper;
	public GameObject soldierMelee;



	public float waveLevel;
	void Awake() { instance = this; }
	
	internal static BoxCollider getSpawnCollider(bool frontalAttack) {
		if(frontalAttack) {
			return PlayerBase.instance.frontDeployZone;
		} else {
			return PlayerBase.instance.backDeployZone;
		}
	}

	/// <summary>
	/// Instantiates a new copy of the prefab for the type; a type not listed gives null.
	/// </summary>
	internal static GameObject getUnitRef(EnemyUnit.Type type) {
		Debug.Log("instance: "+instance.name);
		GameObject go = null;
		if(type == EnemyUnit.Type.LightVehicle) {
			go = Instantiate(instance.LightVehicleRef);
		} else if(type == EnemyUnit.Type.TankAttack) {
			go = Instantiate(instance.TankAttackRef);
		} else if(type == EnemyUnit.Type.TankSupport) {
			go = Instantiate(instance.TankSupportRef);
		} else if(type == EnemyUnit.Type.TroopTransport) {
			go = Instantiate(instance.TroopTransportRef);
		} else if(type == EnemyUnit.Type.ScoutVehicle) {
			go = Instantiate(instance.ScoutVehicleRef);
		}
		return go;
	}

	/// <summary>
	/// Codes 0 to 3 select standard, support, sniper and melee; any other value gives null.
	/// </summary>
	internal static GameObject getSoldier(int soldierType) {
		GameObject go = null;
		if(soldierType==0) {
			go = Instantiate( instance.soldierStandard);
		} else if(soldierType==1) {
			go = Instantiate( instance.soldierSupport);
		} else if(soldierType==2) {
			go = Instantiate( instance.soldierSniper);
		} else if(soldierType==3) {
			go = Instantiate( instance.soldierMelee);
		}
		return go;
	}

	internal static void setWaveLevel(float level) {
		if(instance!=null) instance.waveLevel=level;
	}

	internal static float getWaveLevel() {
		return instance.waveLevel;
	}

	internal static void increaseWaveLevel() {
		instance.waveLevel++;
	}

	internal static GameObject getMidBase() {
		return PlayerBase.instance.baseBoids[1].gameObject;
	}

	// Mini Utilities
	public static AboardSection getNearestAboardSection(Vector3 position) {
		float distv = 5000000;
		int j = 0;
		for(int i=0; i<PlayerBase.instance.aboardSections.Length; i++) {
			Vector3 vf = PlayerBase.instance.aboardSections[i].transform.position-position;
			if(vf.magnitude<distv) {
				j = i;
				distv = vf.magnitude;
			}
		}
		return PlayerBase.instance.aboardSections[j];
	}
	
	
}
