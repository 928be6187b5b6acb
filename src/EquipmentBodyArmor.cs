/*
 * Body armor that, in standalone install mode, polls CommandoControl each frame for a commando and
 * applies itself to the first one returned. Applying grants armorPoints and then hides the armor
 * object.
 */
using UnityEngine;

public class EquipmentBodyArmor : SpecialWeapon {

    public bool ready;

    public int armorPoints = 30;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (standaloneInstallMode)
        {
            BaseDuty b = CommandoControl.getCommandoForConsumableApply();
            if (b != null)
            {
                applyEquipment(b);
                CommandoControl.lazyExitSpecialPlacement();
            }

        }


        if (!ready)
        {
            return;
        }


    }

    public override void applyEquipment(BaseDuty bd)
    {
        bd.getArmor(armorPoints);
        // Clearing install mode stops Update from applying the armor again.
        standaloneInstallMode = false;
        ready = true;

        bd.addEquiptmentToList(this);
        soldier = bd;

        gameObject.SetActive(false);
    }

    public override void removeEquipment()
    {
        // Armor is set to zero outright, not reduced by armorPoints.
        soldier.currentArmor = 0;
        base.removeEquipment();
    }



}
