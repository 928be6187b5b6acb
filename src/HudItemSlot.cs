using UnityEngine;
using UnityEngine.UI;

// one of the two consumable quick slots of the combat hud; it shows GameData's pickup item of its index
public class HudItemSlot : MonoBehaviour {
	public Image icon;
	public Text quantityText;
	public SpecialWeapon specialWeapon;

	internal GameObject item;

	internal void showItem(GameObject newItem)
	{
		item = newItem;
		specialWeapon = null;
		if (item == null) {
			icon.sprite = null;
			icon.enabled = false;
			quantityText.text = string.Empty;
			return;
		}
		ItemID itemID = item.GetComponent<ItemID>();
		specialWeapon = item.GetComponent<SpecialWeapon>();
		if (specialWeapon != null) {
			// The weapon count follows the quantity of the item.
			specialWeapon.count = itemID.quantity;
		}
		icon.sprite = itemID.icon;
		icon.enabled = true;
		quantityText.text = "x" + itemID.quantity;
	}

	// a copy of the item goes into placement mode; CommandoControl calls decrease() once it is placed
	public void askToUnleash()
	{
		// Nothing happens with no special weapon, none left, or while another placement is
		// running.
		if (specialWeapon == null || specialWeapon.count <= 0 || CommandoControl.isOnSpecial()) {
			return;
		}
		// A copy goes into placement, so the item in the tray stays until decrease().
		GameObject go = Instantiate(specialWeapon.gameObject);
		go.SetActive(true);
		SpecialWeapon sw = go.GetComponent<SpecialWeapon>();
		sw.standaloneInstallMode = true;
		CommandoControl.unleashDeviceInstall(sw);
	}

	public void decrease()
	{
		ItemID itemID = item.GetComponent<ItemID>();
		itemID.quantity--;
		specialWeapon.count = itemID.quantity;
		// At zero the item is cleared from every pickup slot that holds it, and this slot empties.
		if (itemID.quantity <= 0) {
			GameObject[] pickups = GameData.getPickups();
			for (int i = 0; i < pickups.Length; i++) {
				if (pickups[i] == item) {
					pickups[i] = null;
				}
			}
			showItem(null);
		} else {
			quantityText.text = "x" + itemID.quantity;
		}
	}
}
