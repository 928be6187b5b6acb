/*
 * Fills a UI slot with an item's name, icon and texts, and any of its UI references may be left
 * unassigned, since setText, setIcon and showText skip a missing one. The updateValues overloads
 * record the item the slot holds in objRef and currentItem. The three-argument updateNoValues
 * changes only what is shown, while the two-argument one also clears the held item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour {

	public Image icon;
	public Text nameText;
	public Text descriptionText;
	public Text extraText;//a badge, e.g. the number of the soldier who holds the item

	public ItemID currentItem;
	public GameObject objRef;
	public int flag;
	public int index;
	public bool isWeapon;

	internal Vector2 originPos;

	public void updateValues (GameObject itemObject, string text, Sprite sprite) {
		objRef = itemObject;
		currentItem = itemObject != null ? itemObject.GetComponent<ItemID>() : null;
		setText(nameText, text);
		setIcon(sprite);
	}

	public void updateValues (ItemID item, string text, Sprite sprite) {
		updateValues(item != null ? item.gameObject : null, text, sprite);
		// currentItem is set again to the ItemID that was passed, so it replaces whatever
		// GetComponent found on that object.
		currentItem = item;
	}

	//the texts and icon only: what the slot holds stays
	public void updateNoValues (string title, string description, Sprite sprite) {
		setText(nameText, title);
		setText(descriptionText, description);
		setIcon(sprite);
	}

	//an empty slot: a title, and no item
	public void updateNoValues (string title, string description) {
		objRef = null;
		currentItem = null;
		updateNoValues(title, description, null);
	}

	public void showText (string text) {
		if (extraText != null) {
			extraText.gameObject.SetActive(true);
			extraText.text = text;
		}
	}

	public void saveOriginPos () {
		RectTransform rt = GetComponent<RectTransform>();
		if (rt != null) {
			originPos = rt.anchoredPosition;
		} else {
			originPos = transform.localPosition;
		}
	}

	void setText (Text field, string text) {
		if (field != null) {
			field.text = text;
		}
	}

	void setIcon (Sprite sprite) {
		if (icon != null) {
			icon.sprite = sprite;
			// A null sprite hides the image instead of leaving it enabled with no sprite.
			icon.enabled = sprite != null;
		}
	}
}
