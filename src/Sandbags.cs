// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class Sandbags : MonoBehaviour
{
    public void hasHit(float a0) { }
}
