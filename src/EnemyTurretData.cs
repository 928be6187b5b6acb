using UnityEngine;

class EnemyTurretData
{
    internal BaseTurret baseTurret;
    internal DutyCommando soldier;
   
    public EnemyTurretData(BaseTurret bt, DutyCommando p)
    {
        this.baseTurret = bt;
        this.soldier = p;
        onUse = (p!=null);
    }

    bool onUse = false;
    internal bool isAvailable()
    {
        return soldier==null && baseTurret.mountedSoldier==null && baseTurret.isAlive;
    }
}
