/*
 * One shop slot that shows a turret. initSlot places either the given object or a new copy of the
 * prefab where the placeholder turretObject stood. It then moves the turret to the HUD layer,
 * parents it here, and destroys the placeholder. Buy requests go to the IngameShop until
 * makeItSold marks the slot sold out.
 */
using UnityEngine;

public class ShopSlot : MonoBehaviour {
	public UnityEngine.UI.Text textName;
	
	public UnityEngine.UI.Text buttonText;
	public GameObject turretObject;	
	internal bool sold=false;
	IngameShop shop;


	internal GameObject TurretPrefab;
	internal float price=666;

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void askToBuy(){
		// Once makeItSold has run, clicks do nothing.
		if(sold==false)shop.askToBuy(this,price);
	}

	public void makeItSold(){
		sold=true;
		buttonText.text="SOLD OUT";
	}

	public void initSlot(GameObject turretPrefabRef, float price, IngameShop shop,bool dontInstantiate){
		
		TurretPrefab=turretPrefabRef;
		this.shop=shop;
		
		textName.text=turretPrefabRef.name;
		this.price=price;
		
		GameObject turret;
		
		// With dontInstantiate, the passed object itself is moved into the slot and reparented,
		// not a copy.
		if(dontInstantiate)
		{
			turret=turretPrefabRef;
			turret.transform.position=turretObject.transform.position;
			turret.transform.rotation=turretObject.transform.rotation;
		}else{
			turret =		Instantiate(turretPrefabRef,turretObject.transform.position,turretObject.transform.rotation);
		}
		
		SetLayerRecursively(turret,LayerData.layerHud);
		turret.transform.parent=transform;
		turret.transform.localScale=turretObject.transform.localScale;
		
		// The placeholder is removed only after its position, rotation and scale have been copied
		// to the turret.
		Destroy(turretObject.gameObject);
		
		buttonText.text="$ "+price;
	}

	public void initSlot(GameObject turretPrefabRef, float price, IngameShop shop){
		initSlot(turretPrefabRef,price,shop,false);
	}

	void SetLayerRecursively(GameObject obj, int newLayer) 
	{
		if (null == obj)
		{
			return;
		}
		obj.layer = newLayer;
		foreach (Transform child in obj.transform)
		{
			// Children named "red" are disabled along the way, though their layer is still
			// changed.
			if(child.gameObject.name=="red")
			{
				child.gameObject.SetActive(false);
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}
}
