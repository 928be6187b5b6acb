// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class GameHud : MonoBehaviour
{
    public static GameHud instance;

    public static HudItemSlot getSpecialItemSlot(int a0) { return default(HudItemSlot); }
    public static Camera getCamera() { return default(Camera); }
    public static RectTransform addToHlLayer(object a0) { return default(RectTransform); }
    public static RectTransform getCanvasRect() { return default(RectTransform); }
    public static void addObjective(Sprite a0, string a1) { }
    public static void clearObjectives() { }
    public static void getChat(GameObject a0) { }
    public static void getExtraPickup(int a0) { }
    public static void hideHealthBarLayer(bool a0) { }
    public static void hideObjectiveData() { }
    public static void setInputGamepad() { }
    public static void setInputMouse() { }
    public static void show() { }
    public static void showCharHud(bool a0) { }
    public static void showCharHudAtOnce(bool a0) { }
    public static void showItemFoundPopupOnHud(object a0, Vector3 a1) { }
    public static void showMoney(float a0) { }
    public static void showObjectiveData(float a0, string a1) { }
    public static void showObjetivesTab(bool a0) { }
    public static void showSaveWarning() { }
    public static void writeOnObjetivesTab(string a0) { }
    public void showGrenadeInstructions(bool a0, string a1) { }
    public void showRealityCheck(bool a0) { }
    public void showWantedLevel(float a0) { }
}
