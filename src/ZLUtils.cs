// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ZLUtils : MonoBehaviour
{
    public static float getRatio(float a0, float a1) { return default(float); }
}
