/*
 * Pairs a turret with the soldier claiming it; isAvailable requires that no claimant is recorded,
 * no soldier is mounted and the turret is alive.
 */
using UnityEngine;

class EnemyTurretData
{
    internal BaseTurret baseTurret;
    internal DutyCommando soldier;
   
    public EnemyTurretData(BaseTurret turret, DutyCommando soldier)
    {
        this.baseTurret = turret;
        this.soldier = soldier;
        onUse = (soldier!=null);
    }

    bool onUse = false;
    internal bool isAvailable()
    {
        return soldier==null && baseTurret.mountedSoldier==null && baseTurret.isAlive;
    }
}
