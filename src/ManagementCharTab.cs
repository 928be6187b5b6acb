using UnityEngine;
using UnityEngine.UI;

public class ManagementCharTab : MonoBehaviour {

	public Image cameo;
	public GameObject slotWeapon;
	public GameObject slotItem;
	ItemID currentWeapon;
	ItemID currentItem;
	public GameObject dragWeapon;
	public GameObject dragItem;

    void Start () {}
    void Update () {}
	internal void fillInfo(DutyCommando dutyCommando, GameObject gameObject1, GameObject gameObject2)
	{
		cameo.sprite=dutyCommando.cameo[0];
		if(gameObject1!=null)
			currentWeapon=gameObject1.GetComponent<ItemID>();
		if(gameObject2!=null)
			currentItem=gameObject2.GetComponent<ItemID>();
	}

	public ItemID getWeapon()
	{
		return currentWeapon;
	}

	public ItemID getItem()
	{
		return currentItem;

	}

	public void setWeapon(GameObject di)
	{
		dragWeapon=di;
		ItemDrag id=di.GetComponent<ItemDrag>();
		currentWeapon=id.item.GetComponent<ItemID>();
		id.updatePosAndParent(slotWeapon.transform.position,slotWeapon.transform);
		id.registerCharTab(this);
	}
	
	public void setItem(GameObject di)
	{
		dragItem=di;
		ItemDrag id=di.GetComponent<ItemDrag>();
		currentItem=id.item.GetComponent<ItemID>();
		id.updatePosAndParent(slotItem.transform.position,slotItem.transform);
		id.registerCharTab(this);
	}

	internal void reinitialize(DutyCommando dutyCommando)
	{
		cameo.sprite=dutyCommando.cameo[0];
	}
}
