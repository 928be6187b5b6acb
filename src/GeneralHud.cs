// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class GeneralHud : MonoBehaviour
{
    public static GeneralHud instance;
    public bool veteran;

    public static Camera getHudCamera() { return default(Camera); }
    public static void initAsIngame() { }
    public static void setFadeOut() { }
    public static void setupAsManagement(ManagementSystem a0) { }
    public static void showPauseScreen(bool a0) { }
    public void disableCutsceneMode() { }
    public void initCutsceneMode() { }
}
