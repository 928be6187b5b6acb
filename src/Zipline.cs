// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Zipline
{
    public GameObject[] points;

    public Vector3 getPos(float a0, bool a1) { return default(Vector3); }
    public bool isZipforward(Tiledata a0) { return default(bool); }
    public float getSpeed() { return default(float); }
}
