// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class Hud_WorldTravel : MonoBehaviour
{
    public static Hud_WorldTravel instance;

    public void askToDeploy() { }
}
