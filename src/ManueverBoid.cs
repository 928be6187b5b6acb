// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ManueverBoid : MonoBehaviour
{
    public Motor motor;
    public bool dontMove;

    public void setSteer(float a0) { }
    public void throttle(float a0) { }
    public void unfreeze() { }
}
