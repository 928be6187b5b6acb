using UnityEngine;

public class KillBonus : PerkBase {
    public float bonusForEachKill = 2;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Each kill passes bonusForEachKill (2 by default) to receiveEdc.
    /// </summary>
    public override void killedEnemy() {
        baseSoldier.receiveEdc(bonusForEachKill);
    }
}
