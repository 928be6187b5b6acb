/*
 * A shop tab that shows items as a grid of thumbnail clones, one per GameObject. refreshList loads
 * this category's shop list from EnemyHardware, rebuilds the paired playerInv tab with the
 * player's owned list from GameData, then shows the shop list. confirmPurchase adds the item to
 * the player's tray for the category, removes it from the shop list and rebuilds both views.
 * getList lets another caller show any list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopTabWindow : MonoBehaviour {

	public enum TabCategory{
		weapon,
		equipment,
		turret,
		consumable,
		none
	};

	public GameObject thumbRef;

	public TabCategory tabCategory;

	List<GameObject> buttons=new List<GameObject>();
	List<GameObject> sellItens;

	public ShopTabWindow playerInv;

	internal void onInit(){
		// Only tabs with a playerInv refresh here; the inventory tab is filled by its shop tab.
		if(playerInv!=null) refreshList();
	}

	void OnEnable(){
	}

	internal void confirmPurchase(List<GameObject> sellList, GameObject shopItemRef){ 		
		if(tabCategory==TabCategory.weapon)
		{ 			
			GameData.addToPlayerWeaponTray(shopItemRef);		
		}else if(tabCategory==TabCategory.equipment)
		{
			GameData.addToPlayerEquipmentTray(shopItemRef);
		}else if(tabCategory==TabCategory.turret)
		{
			GameData.addToPlayerTurretsTray(shopItemRef);
			
		}else if(tabCategory==TabCategory.consumable)
		{
			GameData.addToPlayerConsumablesTray(shopItemRef);
		}

		
		// Removes the item from the list this slot was built from, then rebuilds this tab and
		// playerInv.
		sellList.Remove(shopItemRef);		
		refreshList();	
	}


	void refreshList(){
		
		
		for(int i=buttons.Count-1;i>=0;i--)
		{
			Destroy(buttons[i]);
			buttons.RemoveAt(i);
		}
		
		
		
		
		
		if(tabCategory==TabCategory.weapon)
		{
			sellItens = EnemyHardware.getShopWeaponsList();
						
			// playerInv first runs its own refreshList, then receives the player's owned list for
			// this category.
			playerInv.refreshList();
			playerInv.showList(GameData.getPlayerWeaponList());

		}else if(tabCategory==TabCategory.equipment)
		{
			sellItens = EnemyHardware.getShopEquipmentList();

			playerInv.refreshList();
			playerInv.showList(GameData.getPlayerEquipmentList());
		}else if(tabCategory==TabCategory.turret)
		{
			sellItens = EnemyHardware.getShopTurretsList();
			
			playerInv.refreshList();
			playerInv.showList(GameData.getPlayerTurretsList());

		}else if(tabCategory==TabCategory.consumable)
		{
			sellItens = EnemyHardware.getShopConsumablesList();
			
			playerInv.refreshList();
			playerInv.showList(GameData.getPlayerConsumablesList());

		}
		
		// The template thumbnail stays hidden; only its clones appear.
		thumbRef.SetActive(false);
		showList(sellItens);
	}
	
	public void getList(List<GameObject> sellItens){
		for(int i=buttons.Count-1;i>=0;i--)
		{
			Destroy(buttons[i]);
			buttons.RemoveAt(i);
		}
		
		thumbRef.SetActive(false);
		showList(sellItens);
	}
	
	void showList(List<GameObject> sellItens)
	{
		
		// A null list leaves the tab empty, because the buttons have already been cleared.
		if(sellItens==null)return;
		
		float dx = 126f;
		
		for(int i=0;i<sellItens.Count;i++)
		{		
			GameObject thumbClon =  Instantiate(thumbRef);
			// Passing false keeps the clone's local layout, so the template's anchored position is
			// the grid origin.
			thumbClon.transform.SetParent(thumbRef.transform.parent,false);
			thumbClon.SetActive(true);			
			buttons.Add(thumbClon);			
			

			ItemID itemID =  sellItens[i].GetComponent<ItemID>();

			// Each listed GameObject needs an ItemID, and the template needs ItemSlot and
			// ShopItemSlot components.
			thumbClon.GetComponent<ItemSlot>().updateValues(itemID,"$"+itemID.price, itemID.icon);


			thumbClon.GetComponent<ShopItemSlot> ().getObjRef (sellItens [i],this,sellItens);
			
			// Eight columns per row, 126 units apart: item 10 gets column 2 and row 1, an offset
			// of (252, -126) from the template.
			int column=i;
			while(column>=8)column-=8;
			thumbClon.transform.GetComponent<RectTransform>().anchoredPosition+=new Vector2(dx*column,i/8*-dx);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
