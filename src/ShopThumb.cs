/*
 * Shows one item for sale with its name, its price and the icon from its ItemID. It can mark the
 * item as bought by the player or by the enemy, which adds a note to the description and hides the
 * buy button.
 */
using UnityEngine;

public class ShopThumb : MonoBehaviour {

	public UnityEngine.UI.Text descText;
	internal string itemName;

	
	public UnityEngine.UI.Image imagePlace;
	public UnityEngine.UI.Text priceText;
	internal float price;

	public GameObject itemForSale;
	
	public GameObject buyButton;


	public SlotType slotType;

	public enum SlotType{
		none,playerPurchased,enemyPurchased
	}


	void Start () {	
	}

	// Update is called once per frame
	void Update () {
	
	}

	
	internal void initData(string name, float price, GameObject item)
	{		
		itemName=name;
		descText.text = name;		
		this.price = price;
		priceText.text="$: "+price;
		itemForSale=item;
		// The item must carry an ItemID component.
		imagePlace.sprite=item.GetComponent<ItemID>().icon;
	}

	internal void markAsPlayerPurchased(){		 

		slotType=SlotType.playerPurchased;

		descText.text+="\nPURCHASED";
		buyButton.SetActive(false);

	}
	
	internal void markAsEnemyPurchased(){		 

		
		slotType=SlotType.enemyPurchased;


		// The enemy marker ends with an ellipsis, which sets it apart from the player's marker.
		descText.text+="\nPURCHASED...";		
		buyButton.SetActive(false);

	}
}
