// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class GameHudDraw : MonoBehaviour
{
    public static void addSquadPathLine(Vector3 a0, Vector3 a1, int a2) { }
}
