/*
 * Drives a tabbed shop screen with two prompts. buyItem compares the slot's price with the
 * player's money and opens either the not-enough-money prompt or the confirmation prompt. Either
 * way it moves to STATE_ASK, so further buy clicks are ignored until a prompt closes.
 * confirmPurchase deducts the price from the slot stored by buyItem, so it relies on the
 * confirmation branch having run. closeShop hides the screen and advances the stage script.
 */
using UnityEngine;

public class DDMainShop : MonoBehaviour
{
	public GameObject[] tabs;
	public GameObject[] buttons;
	/// <summary>
	/// Static fields are initialized before instance fields, so this starts at 0.
	/// </summary>
	private int state = STATE_ON;
	private static int STATE_ON = 0;
	private static int STATE_ASK = 1;
	public GameObject areYouSureToBuyScreen;
	public GameObject notEnoughMoneyScreen;
	private GameObject slotClickedToPurchase;
	// Use this for initialization
	void Awake()
	{
		areYouSureToBuyScreen.SetActive(false);
		notEnoughMoneyScreen.SetActive(false);
	}

	internal void initShopScreen()
	{
		tabs[0].GetComponent<ShopTabWindow>().onInit();
		gameObject.SetActive(true);
	}

	public void showTab(int tabIndex)
	{
		for (int n = 0; n < tabs.Length; n++)
			if (n != tabIndex)
				tabs[n].SetActive(false);
		tabs[tabIndex].GetComponent<ShopTabWindow>().onInit();
		tabs[tabIndex].SetActive(true);
	}

	public void buyItem(GameObject slotClicked)
	{
		if (state != STATE_ON)
			return;
		var price = slotClicked.GetComponent<ItemSlot>().currentItem.price;
		// A price equal to the money is allowed: with 100 money an item at 100 asks for
		// confirmation, one at 101 does not.
		if (price > GameData.getPlayerMoney())
		{
			showNotEnoughMoneyScreen();
		}
		else
		{
			slotClickedToPurchase = slotClicked;
			showAreYouSureScreen();
		}
	}

	private void showAreYouSureScreen()
	{
		areYouSureToBuyScreen.SetActive(true);
		state = STATE_ASK;
	}

	public void confirmPurchase()
	{
		GameData.setPlayerMoney(GameData.getPlayerMoney() - slotClickedToPurchase.GetComponent<ItemSlot>().currentItem.price);
		slotClickedToPurchase.GetComponent<ShopItemSlot>().confirmPurchase();
		areYouSureToBuyScreen.SetActive(false);
		state = STATE_ON;
	}

	public void cancelPurchase()
	{
		areYouSureToBuyScreen.SetActive(false);
		state = STATE_ON;
	}

	private void showNotEnoughMoneyScreen()
	{
		notEnoughMoneyScreen.SetActive(true);
		state = STATE_ASK;
	}

	public void hideNotEnoughMoneyScreen()
	{
		notEnoughMoneyScreen.SetActive(false);
		state = STATE_ON;
	}

	public void closeShop()
	{
		gameObject.SetActive(false);
		StageManag.jumpToNextStageScript();
	}

}
