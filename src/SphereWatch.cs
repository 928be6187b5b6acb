// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class SphereWatch : MonoBehaviour
{
    public BaseShooter parentScript;

    public void initWatch(bool a0) { }
    public void setRange(float a0) { }
}
