/*
 * Lets the player fill the consumable pickup slots held in GameData.currentPickupItems. init hides
 * the description and rebuilds the buttons: owned consumables in a grid of seven columns with
 * negative flags, then the items in other pickup slots stacked in a column with the slot index as
 * flag. selectConsumable remembers the clicked button and shows its details. applyConsumable moves
 * that item into the selected slot, either swapping it with another slot or taking it from the
 * owned list, then refreshes the combat HUD and rebuilds the buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadSetup_Consumables : MonoBehaviour {
    public GameObject thumbRef;
    private List<GameObject> listedItems;
    private ItemSlot currentItemSlot;
    private List<GameObject> buttons = new List<GameObject>();

    public GameObject descriptionTab;
    public Text descriptionText;
    public Text titleText;
    public Image descriptionIcon;
    private int selected;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// The clicked slot's objRef must carry an ItemID for the title, description and icon.
    /// </summary>
    public void selectConsumable(ItemSlot clickedSlot)
    {
        currentItemSlot = clickedSlot;

        titleText.text = clickedSlot.objRef.name;
        descriptionText.text = clickedSlot.objRef.GetComponent<ItemID>().itemDescription;
        descriptionIcon.sprite = clickedSlot.objRef.GetComponent<ItemID>().icon;
        descriptionTab.SetActive(true);
    }

    /// <summary>
    /// Needs a prior selectConsumable, since it reads currentItemSlot.
    /// </summary>
    public void applyConsumable()
    {
        ItemSlot slot = currentItemSlot;
        // A non-negative flag means another pickup slot, so the two slots swap. For example,
        // choosing slot 2 while editing slot 0 puts slot 2's item into 0 and slot 0's old item,
        // possibly null, into 2.
        if (slot.flag >= 0)
        {
            GameData.instance.currentPickupItems[slot.flag] = GameData.instance.currentPickupItems[selected];
            GameData.instance.currentPickupItems[selected] = slot.objRef;
        }
        else
        {

            // A negative flag is an owned-list index: any displaced item is appended first, and
            // since it goes to the end it does not shift the index removed below. For example,
            // flag -3 removes index 2.
            if (GameData.instance.currentPickupItems[selected] != null)
            {
                GameData.instance.playerConsumables.Add(GameData.instance.currentPickupItems[selected]);
            }
            GameData.instance.currentPickupItems[selected] = slot.objRef;
            GameData.instance.playerConsumables.RemoveAt((slot.flag + 1) * -1);
        }
        CombatHud.instance.refreshItemSlots();
        // Rebuilds the buttons for the same slot so they show the new contents.
        init(selected);
    }
    internal void init(int slotIndex)
    {
        descriptionTab.SetActive(false);
        refresh(slotIndex);
    }

    private void refresh(int slotIndex)
    {
        selected = slotIndex;
        // Walks backwards so that RemoveAt never shifts an index still to be visited.
        for (int i = buttons.Count - 1; i >= 0; i--)
        {
            Destroy(buttons[i]);
            buttons.RemoveAt(i);
        }

        float move = 112;
        int j = 0;
        {
            listedItems = new List<GameObject>();
            for (int i = 0; i < GameData.getPlayerConsumablesList().Count; i++)
            {
                listedItems.Add(GameData.getPlayerConsumablesList()[i]);
            }
            int column = 0, row = 0;
            // Grid of seven columns, 112 units apart; i = 8 goes to column 1 and row 1, an offset
            // of (112, -112).
            for (int i = 0; i < listedItems.Count; i++)
            {
                GameObject instantiation = Instantiate<GameObject>(thumbRef);
                instantiation.transform.SetParent(thumbRef.transform.parent, false);
                instantiation.SetActive(true);
                buttons.Add(instantiation);
                ItemID itemId = listedItems[i].GetComponent<ItemID>();
                instantiation.GetComponent<ItemSlot>().flag = i * -1 - 1;
                instantiation.GetComponent<ItemSlot>().updateValues(listedItems[i], listedItems[i].name, listedItems[i].GetComponent<ItemID>().icon);
                instantiation.GetComponent<ItemSlot>().updateNoValues(itemId.name, "x" + itemId.quantity, itemId.icon);
                instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2(move * column, row * -move);

                column++;
                if (column >= 7)
                {
                    column = 0;
                    row++;
                }
            }
        }

        // Lists the items in the other pickup slots, skipping the slot being edited and any empty
        // slot.
        for (int i = 0; i < GameData.instance.currentPickupItems.Length; i++)
        {
            if (i == slotIndex)
                continue;
            if (GameData.instance.currentPickupItems[i] != null)
            {
                GameObject instantiation = Instantiate<GameObject>(thumbRef);
                instantiation.transform.SetParent(thumbRef.transform.parent, false);
                instantiation.SetActive(true);
                buttons.Add(instantiation);
                ItemID itemId = GameData.instance.currentPickupItems[i].GetComponent<ItemID>();
                instantiation.GetComponent<ItemSlot>().flag = i;
                instantiation.GetComponent<ItemSlot>().updateValues(GameData.instance.currentPickupItems[i], GameData.instance.currentPickupItems[i].name, GameData.instance.currentPickupItems[i].GetComponent<ItemID>().icon);
                instantiation.GetComponent<ItemSlot>().updateNoValues(itemId.name, "x" + itemId.quantity, itemId.icon);
                // Each such button is stacked upward at move * (index + 1), so j = 0 sits 112
                // units up and j = 1 sits 224 units up.
                int index = j;
                if (index >= 8)
                    index -= 8;
                instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, move * (index + 1));

                j++;
            }
        }
    }
}
