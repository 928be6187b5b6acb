/*
 * Keeps one management window open at a time: every show method first hides all five windows
 * through openWindow, then opens its own, either by activating it or through that window's own
 * init.
 */
using UnityEngine;

// the management windows opened during a stage (civilians, the inventory key); CommandoControl.endManageMode closes them
public class ManagementHud : MonoBehaviour {
	public static ManagementHud instance;

	public GameObject mainManagementWindow;
	public GameObject inventoryWindow;
	public SS_GarageWindow garageWindow;
	public DDMainShop generalShopWindow;
	public SS_SquadSetup squadManagWindow;

	void Awake()
	{
		if (instance == null) {
			instance = this;
		}
	}

	public void showMainManagement()
	{
		openWindow(mainManagementWindow);
	}

	public void showInventory()
	{
		openWindow(inventoryWindow);
		ShopButtonSellItem[] sellButtons = inventoryWindow.GetComponentsInChildren<ShopButtonSellItem>(true);
		// Sell buttons pair with the combat hud's item slots by index and stop at the shorter
		// list, so extra buttons are left as they were.
		for (int i = 0; i < sellButtons.Length && i < CombatHud.instance.itemSlots.Length; i++) {
			sellButtons[i].init(CombatHud.instance.itemSlots[i]);
		}
	}

	public void showGarageWindow()
	{
		// Null only hides the others; this window is then set up by its own init call.
		openWindow(null);
		garageWindow.init();
	}

	public void showGeneralShopWindow()
	{
		openWindow(null);
		generalShopWindow.initShopScreen();
	}

	public void showSquadManagWindow()
	{
		openWindow(null);
		squadManagWindow.init();
	}

	public void hideManagementWindows()
	{
		mainManagementWindow.SetActive(false);
		inventoryWindow.SetActive(false);
		garageWindow.disable();
		generalShopWindow.gameObject.SetActive(false);
		squadManagWindow.disable();
	}

	void openWindow(GameObject window)
	{
		hideManagementWindows();
		if (window != null) {
			window.SetActive(true);
		}
	}
}
