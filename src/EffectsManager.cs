// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class EffectsManager : MonoBehaviour
{
    public static void showBlood(Vector3 a0, Quaternion a1, bool a2) { }
}
