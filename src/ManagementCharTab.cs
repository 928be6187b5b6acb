/*
 * A squad screen tab for one commando that shows its first cameo sprite and holds the ItemID of
 * its weapon and item. setWeapon and setItem take a dragged token, read the ItemID of the object
 * it carries, snap it into the matching slot and register this tab on it.
 */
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
		// A null weapon or item leaves the previous ItemID in place.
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

	public void setWeapon(GameObject itemDrag)
	{
		dragWeapon=itemDrag;
		ItemDrag drag=itemDrag.GetComponent<ItemDrag>();
		currentWeapon=drag.item.GetComponent<ItemID>();
		drag.updatePosAndParent(slotWeapon.transform.position,slotWeapon.transform);
		drag.registerCharTab(this);
	}
	
	public void setItem(GameObject itemDrag)
	{
		dragItem=itemDrag;
		ItemDrag drag=itemDrag.GetComponent<ItemDrag>();
		currentItem=drag.item.GetComponent<ItemID>();
		drag.updatePosAndParent(slotItem.transform.position,slotItem.transform);
		drag.registerCharTab(this);
	}

	internal void reinitialize(DutyCommando dutyCommando)
	{
		cameo.sprite=dutyCommando.cameo[0];
	}
}
