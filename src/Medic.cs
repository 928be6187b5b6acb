using UnityEngine;

public class Medic : PerkBase {

    [Range(0, 1)]
    public float healingSpeedRateBonus = 0.1f;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public override void applyPerk() {
        // Every call lowers medicRatio by the bonus, so repeated applications stack.
        baseSoldier.medicRatio -= healingSpeedRateBonus ;
    }
}
