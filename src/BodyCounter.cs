// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class BodyCounter : MonoBehaviour
{
    public static float headPrice;

    public static float getCritBonus() { return default(float); }
    public static int getBodyCount() { return default(int); }
    public static void registerKill(string a0, Sprite a1, float a2) { }
    public static void reset() { }
}
