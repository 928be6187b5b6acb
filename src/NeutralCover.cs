// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class NeutralCover : MonoBehaviour
{
    public BaseBar healthBar;
    public float currentEnergy;
    public float maxEnergy;

    public virtual void OnTriggerEnter(Collider other) { }

    public void getDamage(Damageable a0) { }
}
