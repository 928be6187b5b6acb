/*
 * An item that adds armor to whoever activates it and shows a heal effect above them. When an
 * enemy carries it, it fires on its own once the holder drops below 35% of maximum energy, and
 * then removes itself.
 */
using UnityEngine;

public class BodyArmor : ItemBase {
    public float armorPoints = 20;

    // Use this for initialization
    void Start() {
        if (enemyUse)
            owner = transform.parent.GetComponent<BaseChar>();
    }

    // Update is called once per frame
    void Update() {
        // The item object is destroyed as soon as the threshold is reached, even if the owner is
        // already dead.
        if (enemyUse && owner.currentEnergy < owner.maxEnergy * 0.35f) {
            if (owner.isAlive)
                activateItem(owner);
            Destroy(this.gameObject);
        }
    }

    public override void activateItem(BaseDuty receiver) {
        base.activateItem(receiver);
        var fx = Instantiate(Resources.Load("_effects/Effect_HealUp")) as GameObject;
        var pos = receiver.transform.position;
        pos.y += 2;
        fx.transform.position = pos;
        // Parented to the receiver so the effect follows them.
        fx.transform.parent = receiver.transform;
        receiver.getArmor(armorPoints);
    }
}
