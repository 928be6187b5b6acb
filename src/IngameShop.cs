/*
 * Fills the shop slots with the turrets on sale, one per slot by index, and sells a turret when a
 * slot asks, charging the player and moving the prefab into the turret tray.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameShop : MonoBehaviour
{
	public ShopSlot[] slots;
	public GameObject notEnoughMoneyScreen;
	public float defaultPrice = 100f;

	void Start()
	{
		if (notEnoughMoneyScreen != null)
		{
			notEnoughMoneyScreen.SetActive(false);
		}

		List<GameObject> turrets = GameData.instance.turretsOnSale;
		for (int i = 0; i < slots.Length; i++)
		{
			// Slots past the end of the list or facing a null entry are hidden, so three turrets
			// in five slots hide the last two.
			if (turrets == null || i >= turrets.Count || turrets[i] == null)
			{
				slots[i].gameObject.SetActive(false);
				continue;
			}
			slots[i].initSlot(turrets[i], getPrice(turrets[i]), this);
		}
	}

	float getPrice(GameObject turret)
	{
		ItemID item = turret.GetComponent<ItemID>();
		if (item != null && item.price > 0)
		{
			return item.price;
		}
		return defaultPrice;
	}

	public void askToBuy(ShopSlot slot, float price)
	{
		if (slot.sold)
		{
			return;
		}
		if (GameData.getPlayerMoney() < price)
		{
			if (notEnoughMoneyScreen != null)
			{
				notEnoughMoneyScreen.SetActive(true);
			}
			return;
		}
		GameData.decreasePlayerMoney(price);
		GameData.addToPlayerTurretsTray(slot.TurretPrefab, true);
		// Taking the prefab off turretsOnSale keeps it out of the slots the next time Start fills
		// them.
		GameData.instance.turretsOnSale.Remove(slot.TurretPrefab);
		slot.makeItSold();
	}
}
