// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class AssaultQuadrantScript : MonoBehaviour
{
    public List<AssaultRect> rects;

    public float madeDrop() { return default(float); }
    public float madeDrop(string a0) { return default(float); }
    public int getNumBusy() { return default(int); }
    public void Update() { }
}
