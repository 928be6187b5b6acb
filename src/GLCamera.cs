// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class GLCamera : MonoBehaviour
{
    public static void addVLine(Vector3 a0, Vector3 a1, Color a2) { }
    public static void addWorldDrawPoint(Vector3 a0, Color a1) { }
    public static void drawLine(Vector3 a0, Vector3 a1, Color a2) { }
}
