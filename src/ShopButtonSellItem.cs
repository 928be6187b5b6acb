/*
 * A sell button bound to one HudItemSlot by init. Each sale adds the special weapon's price to the
 * player's money, decreases the slot, and refreshes the icon, count and price text. The button
 * hides itself when the slot has no special weapon.
 */
using UnityEngine;

public class ShopButtonSellItem : MonoBehaviour {
public UnityEngine.UI.Image image;
	public UnityEngine.UI.Text textQuant,textPrice;
 
	HudItemSlot itemSlot;

	void Start () {
	
	}

	void Update () {
	
	}

	public void sellItem(){
		if(itemSlot.specialWeapon==null)
		{
			return;
		}
		// A count of zero leaves the money and the slot unchanged.
		if(itemSlot.specialWeapon.count>0){
			GameData.addPlayerMoney(itemSlot.specialWeapon.price);
			itemSlot.decrease();
			updateValues();
		}
	}

	public void init(HudItemSlot slot){
		itemSlot = slot;
		updateValues();
	}

	void updateValues(){
		if(itemSlot.specialWeapon==null)
		{
			this.gameObject.SetActive(false);
			image.sprite=null;
			textQuant.text=string.Empty;
			textPrice.text = string.Empty;
				return;
		}

		this.gameObject.SetActive(true);
		image.sprite = itemSlot.specialWeapon.iconForHud;
		textQuant.text = "x "+itemSlot.specialWeapon.count;
		if(itemSlot.specialWeapon.count>0){
			textPrice.text = "Sell for $"+itemSlot.specialWeapon.price;
		}else{
			// A single space replaces the price once nothing is left to sell.
			textPrice.text = " ";
		}
	}


}
