/*
 * A UI token for a weapon or item that shows its icon and name and keeps a home parent and
 * position, which resetPos snaps back to. ManagementCharTab moves that home into a slot through
 * updatePosAndParent and registers itself as lastCharTab.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDrag : MonoBehaviour 
{
	public Image icon;
	public Text descText;
	public GameObject item;

	private Vector3 originalPos;
	private Transform originalTransform;
	public bool isWeapon;
	public ManagementCharTab lastCharTab;
    // Use this for initialization
    void Start () 
	{
		originalPos=this.transform.position;
	}

    public void resetPos()
	{

			// With worldPositionStays false, the local transform is kept under the new parent, and
			// then the world position is overwritten with the saved one.
			transform.SetParent (originalTransform, false);//second is if you want position locked before/after
		transform.position=originalPos;
	}
	public void updatePosAndParent(Vector3 newPos,Transform newPArent)
	{
		originalPos=newPos;
		originalTransform=newPArent;

			transform.SetParent (originalTransform, false);//second is if you want position locked before/after
		transform.position=originalPos;
	}
	// Update is called once per frame
    void Update ()
    {
    }

	internal void getWeaponData(GameObject weapon)
	{
		item=weapon;
		item.GetComponent<ItemID>().forceAwake();
		descText.text=item.GetComponent<ItemID>().itemName;
		icon.sprite=item.GetComponent<ItemID>().icon;

		isWeapon=true;
	}
	
	internal void getItemData(GameObject newItem)
	{
		item=newItem;
		item.GetComponent<ItemID>().forceAwake();
		descText.text=item.GetComponent<ItemID>().itemName;
		icon.sprite=item.GetComponent<ItemID>().icon;
		isWeapon=false;
	}


	internal void registerCharTab(ManagementCharTab managementCharTab)
	{
		lastCharTab=managementCharTab;
	}

}
