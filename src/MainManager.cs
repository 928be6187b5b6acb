// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MainManager : MonoBehaviour
{
    public static bool isLoadingFromStage() { return default(bool); }
    public static void exitStage() { }
    public static void loadScene(string a0) { }
    public static void loadScene(string a0, bool a1) { }
    public static void setStageComplete() { }
}
