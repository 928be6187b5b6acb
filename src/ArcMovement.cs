// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ArcMovement : MonoBehaviour
{
    public static Vector3 getArcPos(float a0, Vector3 a1, Vector3 a2, float a3, float a4) { return default(Vector3); }
    public void halt() { }
    public void initArcMovement(Vector3 a0, float a1, float a2) { }
}
