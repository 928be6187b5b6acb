// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class PerkBase : MonoBehaviour
{
    public BaseSoldier baseSoldier;

    public virtual void didCriticatHit() { }
    public virtual void applyPerk() { }
    public virtual void removePerk() { }
    public virtual void killedEnemy() { }
}
