/*
 * A healing item that sets the receiver's energy straight to its maximum, shows a heal effect
 * above them and refreshes their health bar. When an enemy carries it, it fires on its own once
 * the holder falls below 35% of maximum energy, and is then destroyed.
 */
using UnityEngine;

public class Stimpack : ItemBase {

    // Use this for initialization
    void Start() {
        if (enemyUse)
            owner = transform.parent.GetComponent<BaseChar>();
    }

    // Update is called once per frame
    void Update() {
        // The item object is destroyed as soon as the threshold is reached, even if the owner is
        // no longer alive.
        if (enemyUse && owner.currentEnergy < owner.maxEnergy * 0.35f) {
            if (owner.isAlive)
                activateItem(owner);
            Destroy(this.gameObject);
        }
    }

    public override void activateItem(BaseDuty receiver) {
        Debug.Log("stimpack triggered 2: " + receiver.currentEnergy + " - " + receiver.maxEnergy);
        base.activateItem(receiver);
        receiver.currentEnergy = receiver.maxEnergy;

        var fx = Instantiate(Resources.Load("_effects/Effect_HealUp")) as GameObject;
        var pos = receiver.transform.position;
        pos.y += 2;
        fx.transform.position = pos;
        fx.transform.parent = receiver.transform;
        
        // Receivers may have no health bar, so it is checked before updating.
        if (receiver.healthBar != null)
            receiver.healthBar.updateValues(receiver.currentEnergy, receiver.maxEnergy);
    }
}
