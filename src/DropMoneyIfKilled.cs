/*
 * When this object is destroyed while its character is no longer alive, adds amount to the
 * player's money through GameData.
 */
using UnityEngine;

public class DropMoneyIfKilled : MonoBehaviour {

    public BaseDuty character;
    bool dropped;
    public float amount = 10;
	void Start () {
        dropped = false;
	}
	
	void Update () {
	
	}
    void OnDestroy() {
        if (!character.isAlive) {
            GameData.addPlayerMoney(amount);
        }
    }
}
