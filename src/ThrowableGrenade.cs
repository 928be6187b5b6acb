// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ThrowableGrenade : MonoBehaviour
{
    public void initArcBullet(Vector3 a0) { }
}
