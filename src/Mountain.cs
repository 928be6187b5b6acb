/*
 * A perk that raises maximum energy and refills current energy to the new maximum. Enemies gain a
 * share of their own maximum, while other soldiers gain a flat amount.
 */
using UnityEngine;

public class Mountain : PerkBase {
    public float healthGain = 20;
    public float enemyPercentageFromMaxHealth = 1.5f;
    /// <summary>
    /// Remembers the amount added so that removal subtracts the same value.
    /// </summary>
    private float healthGainMem;

    // Use this for initialization
    void Awake() {

    }

    void Start() {

    }

    public override void applyPerk() {
        if (baseSoldier.isEnemy) {
            // For example, an enemy with 100 maximum gains 150 and ends at 250/250.
            healthGainMem = baseSoldier.maxEnergy * enemyPercentageFromMaxHealth / 1f;
        } else {
            healthGainMem = healthGain;
        }
        baseSoldier.maxEnergy
            = baseSoldier.currentEnergy
            = baseSoldier.maxEnergy + healthGainMem;
    }

    public override void removePerk() {
        if (baseSoldier == null) {
            return;
        }

        if (baseSoldier.isEnemy) {
            baseSoldier.maxEnergy
                = baseSoldier.currentEnergy
                = baseSoldier.maxEnergy - healthGainMem;
        } else {
            baseSoldier.maxEnergy
                = baseSoldier.currentEnergy
                = baseSoldier.maxEnergy - healthGainMem;
        }
    }

    // Update is called once per frame
    void Update() {

    }
}
