using UnityEngine;

public class CriticalBonus : PerkBase {
    public float criticalGainPerCritical = 2.5f;

    // Use this for initialization
    void Start () {
		
	}

    /// <summary>
    /// Each critical hit passes criticalGainPerCritical (2.5 by default) to receiveEdc.
    /// </summary>
    public override void didCriticatHit() {
        baseSoldier.receiveEdc(criticalGainPerCritical);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
