using UnityEngine;

public class ItemID : MonoBehaviour {

	public enum ItemType { consumable, equipment, turretUnlock, weapon }
	public enum ExtraItem { grenade, oneUse, passive }

	public ItemType itemType;
	public ExtraItem extraItem;

	public string itemName = string.Empty;
	public string itemDescription = string.Empty;
	public Sprite icon;
	public float price = 100;
	public int quantity = 1;

	void Awake () {
		forceAwake();
	}

	//items on sale are prefabs that never awake: the shops call this to fill in what the prefab leaves blank
	public void forceAwake () {
		if (string.IsNullOrEmpty(itemName)) {
			itemName = name;
		}
		if (itemDescription == null) {
			itemDescription = string.Empty;
		}
		if (icon == null) {
			SpecialWeapon specialWeapon = GetComponent<SpecialWeapon>();
			if (specialWeapon != null) {
				icon = specialWeapon.iconForHud;
			}
		}
		if (icon == null) {
			SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			if (spriteRenderer != null) {
				icon = spriteRenderer.sprite;
			}
		}
	}
}
