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
    private List<GameObject> sellItens;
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
        for (int i = buttons.Count - 1; i >= 0; i--)
        {
            Destroy(buttons[i]);
            buttons.RemoveAt(i);
        }

        float move = 126;
        int j = 0;
        if (tabCategory == TabCategory.character)
        {
            sellItens = GameData.getCharacterList();
            if (sellItens == null)
            {
                return;
            }
            for (int i = 0; i < sellItens.Count; i++)
            {
                if (sellItens[i] == SquadSetup_SquadScreen.getCurrentSoldier())
                {
                    continue;
                }
                if (sellItens[i] == null)
                {
                    continue;
                }
                GameObject instantiation = Instantiate<GameObject>(thumbRef);
                instantiation.transform.SetParent(thumbRef.transform.parent, false);
                instantiation.SetActive(true);
                buttons.Add(instantiation);
                ItemID itemId = sellItens[i].GetComponent<ItemID>();
                instantiation.GetComponent<ItemSlot>().updateValues(sellItens[i], sellItens[i].name, sellItens[i].GetComponent<DutyCommando>().cameo[0]);

                int index = j;
                while (index >= 8)
                    index -= 8;
                instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2(move * index, (j / 8) * -move);

                j++;
            }
        }
        else if (tabCategory == TabCategory.weapon)
        {
            sellItens = new List<GameObject>();
            for (int i = 0; i < GameData.getPlayerWeaponList().Count; i++)
            {
                sellItens.Add(GameData.getPlayerWeaponList()[i]);
            }
            for (int i = 0; i < sellItens.Count; i++)
            {
                GameObject instantiation = Instantiate<GameObject>(thumbRef);
                instantiation.transform.SetParent(thumbRef.transform.parent, false);
                instantiation.SetActive(true);
                buttons.Add(instantiation);
                ItemID itemId = sellItens[i].GetComponent<ItemID>();
                instantiation.GetComponent<ItemSlot>().flag = i * -1 - 1;
                instantiation.GetComponent<ItemSlot>().updateValues(sellItens[i], sellItens[i].name, sellItens[i].GetComponent<ItemID>().icon);
                instantiation.GetComponent<ItemSlot>().updateNoValues(itemId.name, itemId.itemDescription, itemId.icon);

                int index = j;
                while (index >= 8)
                    index -= 8;
                instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2(move * index, (j / 8) * -move);

                j++;
            }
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
            sellItens = new List<GameObject>();
            for (int i = 0; i < GameData.getPlayerEquipmentList().Count; i++)
            {
                sellItens.Add(GameData.getPlayerEquipmentList()[i]);
            }
            for (int i = 0; i < sellItens.Count; i++)
            {
                GameObject instantiation = Instantiate<GameObject>(thumbRef);
                instantiation.transform.SetParent(thumbRef.transform.parent, false);
                instantiation.SetActive(true);
                buttons.Add(instantiation);
                ItemID itemId = sellItens[i].GetComponent<ItemID>();
                instantiation.GetComponent<ItemSlot>().flag = i * -1 - 1;
                instantiation.GetComponent<ItemSlot>().updateValues(sellItens[i], sellItens[i].name, sellItens[i].GetComponent<ItemID>().icon);
                instantiation.GetComponent<ItemSlot>().updateNoValues(itemId.name, itemId.itemDescription, itemId.icon);

                int index = j;
                while (index >= 8)
                    index -= 8;
                instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2(move * index, (j / 8) * -move);

                j++;
            }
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
        thumbRef.SetActive(false);
    }

    internal void refresh()
    {
        refreshList();
    }

    public void getList(List<GameObject> sellItens)
    {
        for (int i = buttons.Count - 1;i>=0;i-- )
        {
            Destroy(buttons[i]);
            buttons.RemoveAt(i);
        }

        thumbRef.SetActive(false);


        showList(sellItens);
    }

    private void showList(List<GameObject> sellItens)
    {
    }
}
