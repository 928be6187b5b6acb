// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class SpecialWeapon : MonoBehaviour
{
    public BaseDuty soldier;
    public BaseSoldier owner;
    public DutyCommando installer;
    public GameObject finalTarget;
    public GameObject grenadeEffect;
    public Sprite iconForHud;
    public bool attachToTarget;
    public bool gameTerrainOnly;
    public bool standaloneInstallMode;
    public float price;
    public int count;
    public int layert;
    public string instructionText;

    public virtual void applyEquipment(BaseDuty bd) { }
    public virtual void removeEquipment() { }
    internal virtual void updateProcedures() { }
    internal virtual void activateAtOnce() { }
    internal virtual void cancelInstall() { }
    internal virtual void forceInstallAt(Vector3 point) { }
    internal virtual void prepareToInstall(DutyCommando dutyCommando) { }

    public Sprite forceIconForHud() { return default(Sprite); }
    public void initBullet(int a0, object a1, DutyCommando a2, GameObject a3) { }
    public void initDeviceInstallProcedure(DutyCommando a0) { }
    public void plantOnHitTerrain(RaycastHit a0) { }
    public void remove() { }
}
