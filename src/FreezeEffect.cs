/*
 * A timed slow: applying it reduces the soldier's speed by freezeRatio, marks the soldier frozen
 * and schedules its own destruction after freezeTime seconds. removePerk restores the speed and
 * clears the frozen state.
 */
using UnityEngine;

public class FreezeEffect : PerkBase {
    public float freezeTime = 4;
    public float freezeRatio = 0.7f;
    private float recoveryRatio;
    private float ve;
    private float ve2;

    // Use this for initialization
    void Start() {
        recoveryRatio = 1 - freezeRatio + 1;
    }

    public override void applyPerk() {
        Destroy(gameObject, freezeTime);
        baseSoldier.decreaseSpeed(freezeRatio);
        baseSoldier.setFrozen();
    }

    public override void removePerk() {
        baseSoldier.recoverSpeed();
        baseSoldier.setUnrozen();
    }
}
