// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class CombatHud : MonoBehaviour
{
    public static CombatHud instance;

    public static int getNumActiveCommandos() { return default(int); }
    public void refreshItemSlots() { }
    public void registerNewSoldier(int a0) { }
    public void selectAt(int a0, bool a1) { }
    public void updateCharAt(int a0) { }
    public void updateChars() { }
}
