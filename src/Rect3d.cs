/*
 * Holds a mutable position plus a width and height. getVec3 copies a vector's components into x, y
 * and z, and toVec3 builds a vector from them.
 */
using UnityEngine;

public class Rect3d {
    public float x;
    public float y;
    public float z;
    public float width;
    public float height;

    internal void getVec3(Vector3 currentPos) {
        x = currentPos.x;
        y = currentPos.y;
        z = currentPos.z;
    }

    internal Vector3 toVec3() {
        return new Vector3(x, y, z);
    }
}
