// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ItemSlot : MonoBehaviour
{
    public ItemID currentItem;
    public GameObject objRef;
    public UnityEngine.UI.Image icon;
    public bool isWeapon;
    public int flag;
    public int index;

    public void saveOriginPos() { }
    public void showText(string a0) { }
    public void updateNoValues(string a0, string a1) { }
    public void updateNoValues(string a0, string a1, object a2) { }
    public void updateValues(ItemID a0, string a1, Sprite a2) { }
    public void updateValues(GameObject a0, string a1, Sprite a2) { }
}
