// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class PerksSystem : MonoBehaviour
{
    public void didCriticatHit() { }
    public void equipWeapon(BaseWeapon a0) { }
    public void getFreeze(FreezeEffect a0) { }
    public void getNewPerk(GameObject a0) { }
    public void getPoison(PoisonEffect a0) { }
    public void healedAlly() { }
    public void killedEnemy() { }
    public void killedEnemyWithTurret() { }
}
