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
	internal void fillInfo(DutyCommando dutyCommando, GameObject weapon, GameObject item)
	{
		cameo.sprite=dutyCommando.cameo[0];
		if(weapon!=null)
			currentWeapon=weapon.GetComponent<ItemID>();
		if(item!=null)
			currentItem=item.GetComponent<ItemID>();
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
