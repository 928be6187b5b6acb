// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class Bezier : MonoBehaviour
{
    public static Quaternion GetOrientation3D(Vector3 a0, Vector3 a1, Vector3 a2, Vector3 a3, float a4, Vector3 a5) { return default(Quaternion); }
    public static Vector3 GetFirstDerivative(Vector3 a0, Vector3 a1, Vector3 a2, Vector3 a3, float a4) { return default(Vector3); }
    public static Vector3 GetPoint(Vector3 a0, Vector3 a1, Vector3 a2, Vector3 a3, float a4) { return default(Vector3); }
    public static float GetScalePoint(float a0, float a1, float a2, float a3, float a4) { return default(float); }
}
