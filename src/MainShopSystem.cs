using UnityEngine;

public class MainShopSystem : ManagementWindow
{
	const int CODE_WEAPON = 0;
	const int CODE_CONSUMABLE = 1;
	const int CODE_TURRETLAYOUT = 2;

	public WindowConfirmPurchase confirmPurchaseWindow;

	//button target: a shop slot was clicked to buy its item
	public void buyItem(GameObject slotClicked)
	{
		openConfirmWindow(slotClicked, true);
	}

	//button target: an inventory slot was clicked to sell its item
	public void sellItem(GameObject slotClicked)
	{
		openConfirmWindow(slotClicked, false);
	}

	void openConfirmWindow(GameObject slotClicked, bool isBuy)
	{
		if (!activated)
		{
			return;
		}
		ItemID item = slotClicked.GetComponent<ItemSlot>().currentItem;
		int itemCode = getItemCode(item);
		if (item == null || itemCode < 0)
		{
			return;
		}
		confirmPurchaseWindow.gameObject.SetActive(true);
		confirmPurchaseWindow.initScreen(item, itemCode, isBuy);
	}

	int getItemCode(ItemID item)
	{
		if (item == null)
		{
			return -1;
		}
		if (item.itemType == ItemID.ItemType.weapon)
		{
			return CODE_WEAPON;
		}
		if (item.itemType == ItemID.ItemType.consumable)
		{
			return CODE_CONSUMABLE;
		}
		if (item.itemType == ItemID.ItemType.turretUnlock)
		{
			return CODE_TURRETLAYOUT;
		}
		return -1;
	}

	//the management tabs ask before leaving the shop: an open purchase window is closed first
	public bool tryToExit()
	{
		if (confirmPurchaseWindow != null && confirmPurchaseWindow.gameObject.activeSelf)
		{
			confirmPurchaseWindow.cancelPurchase();
			return false;
		}
		return true;
	}
}
