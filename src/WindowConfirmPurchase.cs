/*
 * Runs a quantity-and-price confirmation dialog for buying or selling one item. initScreen fills
 * the dialog and picks buy or sell mode, increaseQuantity and updatePrice keep the displayed total
 * current, and confirmPurchase moves money and items through GameData before closing. Buying needs
 * enough money; selling pays the price scaled by the general sell ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowConfirmPurchase : MonoBehaviour {
    /// <summary>
    /// Item kinds passed to initScreen as itemCode; they select which GameData tray confirmPurchase
    /// adds to or removes from.
    /// </summary>
    const int CODE_WEAPON = 0;
    const int CODE_CONSUMABLE = 1;
    const int CODE_TURRETLAYOUT = 2;

    public Text quantityText;
    public Text nameText;
    public Text priceText;

    public Text finalPrice;

    public ItemSlot thumb;

    ItemID currentItem;
    int currentQuantity =1;
    int itemCode = -1;

    public Color colorForPriceIn = Color.white;
    public Color colorForPriceOut = Color.red;

    public void initScreen(ItemID itemToBuy, int itemCode, bool isBuy)
    {
        // Quantity resets to 1 each time the window is opened for an item.
        currentQuantity = 1;
        thumb.updateValues(itemToBuy, string.Empty, itemToBuy.icon);
        nameText.text = string.Empty + StringMap.getText(itemToBuy.name);
        currentItem = itemToBuy;
        this.itemCode = itemCode;
        isBuyWindow = isBuy;
        updatePrice();
    }

    void updatePrice()
    {
        // The unit price is rounded before multiplying: price 12.6 and quantity 3 give 39, and in
        // sell mode a ratio of 0.4 turns that into 16.
        int finalPriceNumber = Mathf.RoundToInt(currentItem.price) * currentQuantity;
        if (!isBuyWindow)
        {
            finalPriceNumber = Mathf.RoundToInt(finalPriceNumber*GeneralValues.instance.sellValueRatio);
        }

        quantityText.text = string.Empty+currentQuantity;
        finalPrice.text = string.Empty + finalPriceNumber;
        // Only buying can show the out-of-money color; a sale total always uses colorForPriceIn.
        if (isBuyWindow)
        {
            if (GameData.getPlayerMoney() >= finalPriceNumber)
            {
                finalPrice.color = colorForPriceIn;
            }
            else
            {
                finalPrice.color = colorForPriceOut;
            }
        }
        else
        {
            finalPrice.color = colorForPriceIn;
        }
    }
    public void confirmPurchase()
    {
        // Recomputes the total the same way as updatePrice, so the charge matches what the dialog
        // displayed.
        int numberFinalPrice = Mathf.RoundToInt(currentItem.price) * currentQuantity;

        if(!isBuyWindow)
        {
            numberFinalPrice = Mathf.RoundToInt(numberFinalPrice * GeneralValues.instance.sellValueRatio);
        }

        if (isBuyWindow)
        {
            
            if(GameData.getPlayerMoney()>= numberFinalPrice){
                // The full total is deducted once, then items are added one unit at a time.
                GameData.setPlayerMoney(GameData.getPlayerMoney() - numberFinalPrice);
                if (itemCode == CODE_WEAPON)
                {
                    for(int i =0; i< currentQuantity; i++)
                    {
                        GameData.addToPlayerWeaponTray(currentItem.gameObject, true);
                    }
                }else if(itemCode == CODE_CONSUMABLE)
				{
                    for(int i =0; i< currentQuantity; i++)
                    {
                        // The new-consumable flag is set for each unit whose add call returns
                        // true.
                        if (GameData.addToPlayerConsumablesTray(currentItem.gameObject, 1))
                        {
                            GameData.instance.setNewConsumableFlag();
                        }
                    }
				}else if(itemCode == CODE_TURRETLAYOUT)
				{
					for(int i = 0; i< currentQuantity; i++)
						GameData.addToPlayerTurretsTray(currentItem.gameObject, true);
				}
                gameObject.SetActive(false);
            }else{
                Debug.Log("not enough mony! (why we do enforce capitalism in games so much?");
			}
        }
        else
        {
            GameData.setPlayerMoney(GameData.getPlayerMoney() + numberFinalPrice);
            if (itemCode == CODE_WEAPON)
            {
                GameData.removeFromPlayerWeaponTray(currentItem.gameObject);
            }
            else if (itemCode == CODE_CONSUMABLE)
            {
                GameData.removeFromPlayerConsumablesTray(currentItem.gameObject, currentQuantity);
            }
            else if (itemCode == CODE_TURRETLAYOUT)
            {
                for (int i = 0; i < currentQuantity; i++)
                {
                    GameData.removeFromPlayerTurretsTray(currentItem.gameObject);
                }
            }
            // Toggling the sell window makes any OnDisable and OnEnable code on it run again after
            // the trays change.
            sellWindow.SetActive(false);
            sellWindow.SetActive(true);
            gameObject.SetActive(false);
        }

    }
    public void cancelPurchase()
    {
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
    }

    private void OnEnable()
    {
    }

    public void increaseQuantity(int amount)
    {
        currentQuantity += amount;
        // amount may be negative; buying clamps to 1–99 and selling to 1 through the item's held
        // quantity, so 98 plus 5 gives 99 when buying.
        if (isBuyWindow)
        {
            currentQuantity = Mathf.Clamp(currentQuantity, 1, 99);
        }
        else
        {
            currentQuantity = Mathf.Clamp(currentQuantity, 1, currentItem.quantity);
        }
        updatePrice();
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Defaults to buying until initScreen sets the mode.
	/// </summary>
	private bool isBuyWindow=true;
	public GameObject sellWindow;

}
