// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class BezierMesh : MonoBehaviour
{
    public void updateMesh(Quaternion a0, Quaternion a1, int a2) { }
}
