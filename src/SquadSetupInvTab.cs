/*
 * Fills an inventory tab with one clickable thumbnail per entry of the category in tabCategory,
 * cloned from thumbRef and laid out in rows of eight. Characters come from GameData's character
 * list, leaving out the soldier open in SquadSetup_SquadScreen. Weapons and equipment list the
 * player's unassigned items first, then the items held by the other squad slots. Each thumbnail's
 * ItemSlot flag records the item's source: a negative value for an inventory index and the slot
 * number for an item held by another soldier. Each refresh destroys the previous thumbnails first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadSetupInvTab : MonoBehaviour {
    public enum TabCategory
    {
        character,
        weapon,
        equipment,
        turret,
        consumable,
        none
    }
    /// <summary>
    /// For characters this is GameData's own list; for weapons and equipment it is a fresh copy of
    /// the player's list.
    /// </summary>
    private List<GameObject> listedItems;
    private List<GameObject> buttons = new List<GameObject>();
    public GameObject thumbRef;
    public TabCategory tabCategory;

    // Use this for initialization
    void Start()
    {
        refreshList();
    }

    private void refreshList()
    {
        // Walks backwards so that RemoveAt never shifts an index the loop has yet to reach.
        for (int i = buttons.Count - 1; i >= 0; i--)
        {
            Destroy(buttons[i]);
            buttons.RemoveAt(i);
        }

        // move is the spacing between thumbnails; j counts every thumbnail made, so items held by
        // squad slots continue the grid after the inventory items.
        float move = 126;
        int j = 0;
        if (tabCategory == TabCategory.character)
        {
            listedItems = GameData.getCharacterList();
            // A null character list ends the refresh with no thumbnails.
            if (listedItems == null)
            {
                return;
            }
            for (int i = 0; i < listedItems.Count; i++)
            {
                // Skips the soldier being edited and any empty roster entry.
                if (listedItems[i] == SquadSetup_SquadScreen.getCurrentSoldier())
                {
                    continue;
                }
                if (listedItems[i] == null)
                {
                    continue;
                }
                GameObject instantiation = Instantiate<GameObject>(thumbRef);
                instantiation.transform.SetParent(thumbRef.transform.parent, false);
                instantiation.SetActive(true);
                buttons.Add(instantiation);
                ItemID itemId = listedItems[i].GetComponent<ItemID>();
                instantiation.GetComponent<ItemSlot>().updateValues(listedItems[i], listedItems[i].name, listedItems[i].GetComponent<DutyCommando>().cameo[0]);

                // index is j modulo 8, giving the column, and j / 8 gives the row going down. For
                // example, j = 10 gives column 2 and row 1, an offset of (252, -126) added to the
                // position copied from thumbRef.
                int index = j;
                while (index >= 8)
                    index -= 8;
                instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2(move * index, (j / 8) * -move);

                j++;
            }
        }
        else if (tabCategory == TabCategory.weapon)
        {
            listedItems = new List<GameObject>();
            for (int i = 0; i < GameData.getPlayerWeaponList().Count; i++)
            {
                listedItems.Add(GameData.getPlayerWeaponList()[i]);
            }
            for (int i = 0; i < listedItems.Count; i++)
            {
                GameObject instantiation = Instantiate<GameObject>(thumbRef);
                instantiation.transform.SetParent(thumbRef.transform.parent, false);
                instantiation.SetActive(true);
                buttons.Add(instantiation);
                ItemID itemId = listedItems[i].GetComponent<ItemID>();
                // Stores -(i + 1), so inventory index 0 becomes -1 and index 3 becomes -4, leaving
                // 0 and up for slot numbers; (flag + 1) * -1 recovers the index.
                instantiation.GetComponent<ItemSlot>().flag = i * -1 - 1;
                instantiation.GetComponent<ItemSlot>().updateValues(listedItems[i], listedItems[i].name, listedItems[i].GetComponent<ItemID>().icon);
                instantiation.GetComponent<ItemSlot>().updateNoValues(itemId.name, itemId.itemDescription, itemId.icon);

                int index = j;
                while (index >= 8)
                    index -= 8;
                instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2(move * index, (j / 8) * -move);

                j++;
            }
            // Checks the four squad slots, skipping the slot being edited and any slot with no
            // weapon.
            for (int i = 0; i < 4; i++)
            {
                if (i == SquadSetup_SquadScreen.getCurrentIndex() || GameData.getCurrentWeapon(i) == null)
                {
                    continue;
                }

                GameObject instantiation = Instantiate<GameObject>(thumbRef);
                instantiation.transform.SetParent(thumbRef.transform.parent, false);
                instantiation.SetActive(true);
                buttons.Add(instantiation);
                ItemID itemId = GameData.getCurrentWeapon(i).GetComponent<ItemID>();
                instantiation.GetComponent<ItemSlot>().flag = i;
                instantiation.GetComponent<ItemSlot>().updateValues(GameData.getCurrentWeapon(i), GameData.getCurrentWeapon(i).name, itemId.icon);
                instantiation.GetComponent<ItemSlot>().updateNoValues(itemId.name, itemId.itemDescription, itemId.icon);
                // Labels the thumbnail with the one-based slot number, so slot 0 shows "1".
                instantiation.GetComponent<ItemSlot>().showText("" + (i + 1));

                int index = j;
                while (index >= 8)
                    index -= 8;
                instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2(move * index, (j / 8) * -move);

                j++;
            }
        }
        else if (tabCategory == TabCategory.equipment)
        {
            listedItems = new List<GameObject>();
            for (int i = 0; i < GameData.getPlayerEquipmentList().Count; i++)
            {
                listedItems.Add(GameData.getPlayerEquipmentList()[i]);
            }
            for (int i = 0; i < listedItems.Count; i++)
            {
                GameObject instantiation = Instantiate<GameObject>(thumbRef);
                instantiation.transform.SetParent(thumbRef.transform.parent, false);
                instantiation.SetActive(true);
                buttons.Add(instantiation);
                ItemID itemId = listedItems[i].GetComponent<ItemID>();
                instantiation.GetComponent<ItemSlot>().flag = i * -1 - 1;
                instantiation.GetComponent<ItemSlot>().updateValues(listedItems[i], listedItems[i].name, listedItems[i].GetComponent<ItemID>().icon);
                instantiation.GetComponent<ItemSlot>().updateNoValues(itemId.name, itemId.itemDescription, itemId.icon);

                int index = j;
                while (index >= 8)
                    index -= 8;
                instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2(move * index, (j / 8) * -move);

                j++;
            }
            // Same as the weapon pass: lists the equipment of the other three squad slots, with
            // the flag set to the slot number.
            for (int i = 0; i < 4; i++)
            {
                if (i == SquadSetup_SquadScreen.getCurrentIndex() || GameData.getCurrentEquipment(i) == null)
                {
                    continue;
                }

                GameObject instantiation = Instantiate<GameObject>(thumbRef);
                instantiation.transform.SetParent(thumbRef.transform.parent, false);
                instantiation.SetActive(true);
                buttons.Add(instantiation);
                ItemID itemId = GameData.getCurrentEquipment(i).GetComponent<ItemID>();
                instantiation.GetComponent<ItemSlot>().flag = i;
                instantiation.GetComponent<ItemSlot>().updateValues(GameData.getCurrentEquipment(i), GameData.getCurrentEquipment(i).name, itemId.icon);
                instantiation.GetComponent<ItemSlot>().updateNoValues(itemId.name, itemId.itemDescription, itemId.icon);
                instantiation.GetComponent<ItemSlot>().showText("" + (i + 1));

                int index = j;
                while (index >= 8)
                    index -= 8;
                instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2(move * index, (j / 8) * -move);

                j++;
            }
        }
        // Hides the template after cloning, so only the clones are visible.
        thumbRef.SetActive(false);
    }

    internal void refresh()
    {
        refreshList();
    }

    /// <summary>
    /// Destroys the current thumbnails and hides the template before handing the given list to
    /// showList.
    /// </summary>
    public void getList(List<GameObject> listedItems)
    {
        for (int i = buttons.Count - 1;i>=0;i-- )
        {
            Destroy(buttons[i]);
            buttons.RemoveAt(i);
        }

        thumbRef.SetActive(false);


        showList(listedItems);
    }

    private void showList(List<GameObject> listedItems)
    {
    }
}
