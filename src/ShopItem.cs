/*
 * A serializable shop entry that is not a MonoBehaviour, so its owner must call Start. Start fills
 * an empty name or a non-positive price from the item's ItemID.
 */
using UnityEngine;

[System.Serializable]
public class ShopItem
{
    public float price;
    internal string itemName = string.Empty;
    public GameObject itemOnSale;
    public ItemID itemID;
    public void Start()
    {
        itemID = itemOnSale.GetComponent<ItemID>();
        itemID.forceAwake();

        if (itemName == string.Empty)
        {
            itemName = itemOnSale.GetComponent<ItemID>().itemName;
        }
        if (price <= 0)
        {
            price = itemOnSale.GetComponent<ItemID>().price;
        }
    }
}
