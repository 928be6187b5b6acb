// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class BaseWeapon : MonoBehaviour
{
    public BaseBullet baseBullet;
    public GameObject bullet;
    public GameObject heatPoint;
    public GameObject targetPoint;
    public bool isTurret;
    public bool triggerReady;
    public bool useReloadAnimation;
    public float cadence;
    public float cooldown;
    public float damage;
    public float damageAT;
    public float generalBulletSpeed;
    public float precisionOffset;
    public float range;
    public float slowTurretSpeed;
    public float v3d;

    public virtual void Awake() { }

    public bool fireAt(BaseDuty a0, GameObject a1) { return default(bool); }
    public bool fireAt(BaseDuty a0, GameObject a1, bool a2) { return default(bool); }
    public bool fireAt(BaseDuty a0, GameObject a1, bool a2, float a3) { return default(bool); }
    public void FixLastPosIssue(Vector3 a0) { }
    public void addHandleBonus(DutyCommando a0) { }
    public void attachTo(GameObject a0) { }
    public void blinkDamage() { }
    public void enableOverdrive(bool a0) { }
    public void equipWeapon(bool a0) { }
    public void registerOwner(object a0) { }
    public void removeHandleBonus() { }
    public void setTargetPoint(Vector3 a0) { }
    public void unequipWeapon() { }
}
