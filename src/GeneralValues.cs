// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class GeneralValues : MonoBehaviour
{
    public static GeneralValues instance;
    public static bool animationSkipFrames;
    public float ingameCameraSize;
    public int sellValueRatio;

    public static void exitApp() { }
    public static void returnToMainMenu() { }
}
