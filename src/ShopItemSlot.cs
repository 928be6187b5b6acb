using UnityEngine;
using System.Collections.Generic;

public class ShopItemSlot : MonoBehaviour {

	GameObject shopItemRef;
	ShopTabWindow tab;

	internal void getObjRef(GameObject gameObject ,ShopTabWindow shopTabWindow,List<GameObject> sellItens){
		shopItemRef=gameObject;
		tab=shopTabWindow;
		sellList=sellItens;
	}

	List<GameObject> sellList;
	
	internal void confirmPurchase(){
		tab.confirmPurchase(sellList,shopItemRef);
	}
}
