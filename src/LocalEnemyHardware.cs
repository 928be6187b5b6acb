// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class LocalEnemyHardware : MonoBehaviour
{
    public void armPatrolMember(Vehicle a0) { }
    public void armSoldier(Enemy_BasePatrol a0) { }
}
