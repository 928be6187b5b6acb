// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ArcThrow : MonoBehaviour
{
    public virtual void destroyOnEnemyHands(GameObject bombBarrier) { }
    public virtual void endArc() { }
    public virtual void Update() { }

    public void initArcBullet(Vector3 a0) { }
}
