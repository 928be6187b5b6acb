// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class DrawOps : MonoBehaviour
{
    public static Vectrosity.VectorLine getVectorLine(string a0) { return default(Vectrosity.VectorLine); }
    public static void drawCircle(Vector3 a0, float a1, Color a2, float a3) { }
    public static void drawText(string a0, Vector3 a1) { }
}
