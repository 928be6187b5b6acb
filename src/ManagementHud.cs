// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ManagementHud : MonoBehaviour
{
    public static ManagementHud instance;

    public void hideManagementWindows() { }
    public void showGarageWindow() { }
    public void showGeneralShopWindow() { }
    public void showInventory() { }
    public void showMainManagement() { }
    public void showSquadManagWindow() { }
}
