/*
 * Stores the item, owning tab and list passed to getObjRef, and hands them back to
 * ShopTabWindow.confirmPurchase, so getObjRef must run before a purchase is confirmed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItemSlot : MonoBehaviour {

	GameObject shopItemRef;
	ShopTabWindow tab;

	internal void getObjRef(GameObject shopItem ,ShopTabWindow shopTabWindow,List<GameObject> sellItens){
		shopItemRef=shopItem;
		tab=shopTabWindow;
		sellList=sellItens;
	}

	List<GameObject> sellList;
	
	internal void confirmPurchase(){
		tab.confirmPurchase(sellList,shopItemRef);
	}
}
