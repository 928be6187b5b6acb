// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ItemID : MonoBehaviour
{
    public enum ExtraItem { grenade, oneUse, passive }
    public enum ItemType { consumable, equipment, turretUnlock, weapon }

    public ItemID.ExtraItem extraItem;
    public ItemID.ItemType itemType;
    public Sprite icon;
    public float price;
    public int quantity;
    public string itemDescription;
    public string itemName;

    public void forceAwake() { }
}
