/*
 * On its first enable, instantiates every cargo prefab and loads each instance into the sibling
 * TroopTransport. Each instance's Enemy_BasePatrol is also armed if getLocalHardware was called
 * before that first enable.
 */
using UnityEngine;

public class DropCarCargoFill : MonoBehaviour {

    public GameObject[] cargo;
    TroopTransport ttransport;
    LocalEnemyHardware localEnemyHardware;
    bool first = true;

	void OnEnable () {
        // The flag keeps a later disable and re-enable from spawning and loading the cargo a
        // second time.
        if (!first) return;
        first = false;

        ttransport = GetComponent<TroopTransport>();
        for (int i = 0; i < cargo.Length; i++) {
            GameObject go = Instantiate(cargo[i]);
            ttransport.addTroop(go);

            if (localEnemyHardware != null) {
                localEnemyHardware.armSoldier(go.GetComponent<Enemy_BasePatrol>());
            };
        }

	}
	
	void Update () {
	
	}
    internal void getLocalHardware(LocalEnemyHardware localEnemyHardware) {
        this.localEnemyHardware = localEnemyHardware;
    }
}
