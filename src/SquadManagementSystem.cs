/*
 * Lets the player drag weapon and equipment icons between a shared inventory shelf and
 * per-character tabs, then writes the resulting layout back into GameData. showWindow returns the
 * existing icons to a pool, rebuilds each tab from that character's current weapon and equipment,
 * rebuilds the shelves from the player's lists, and lays them out. getDragStart lifts an icon onto
 * the canvas, Update makes it follow the mouse, and getDragOff either drops it on the tab under it
 * through initPlacement or sends it back. toDrag and dragState are shared by these steps, so a
 * drag must be started before it can be ended.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadManagementSystem : ManagementWindow {
    public CommandoRooster commandoRooster;
    /// <summary>
    /// Icons on the weapons shelf; their order is the order that updateGameDataLists writes back
    /// into the player's weapon list.
    /// </summary>
    private List<GameObject> inventoryWeapons = new List<GameObject>();
    private List<GameObject> inventoryItems = new List<GameObject>();
    /// <summary>
    /// Pool of hidden, unparented icons that newItemDrag reuses before cloning iconThumbRef again.
    /// </summary>
    private List<GameObject> recycled = new List<GameObject>();

    private GameData gameData;
    public GameObject iconThumbRef;
    public ManagementCharTab[] charTabs;
    private GameObject toDrag;

    private int DRAG_OFF = 1;
    private int DRAG_ON = 2;
    /// <summary>
    /// Starts at 1, the same value as DRAG_OFF, so getDragOff does nothing until getDragStart has
    /// run.
    /// </summary>
    private int dragState = 1;

    public GameObject WeaponsInventoryTab;
    public GameObject ItemsInventoryTab;

    public Camera cam;
    public Canvas canvas;

    // Use this for initialization
    void Awake()
    {
        gameData = GameObject.Find("GameData").GetComponent<GameData>();
    }

    /// <summary>
    /// Takes the first pooled icon if there is one, otherwise clones iconThumbRef, and returns it
    /// active either way. A reused icon still holds its old data until the caller loads weapon or
    /// item data into it.
    /// </summary>
    public GameObject newItemDrag()
    {
        GameObject itemDrag;

        if (recycled.Count > 0)
        {
            itemDrag = recycled[0];
            recycled.Remove(itemDrag);
            itemDrag.SetActive(true);
        }
        else
        {
            itemDrag = Instantiate<GameObject>(iconThumbRef);
        }

        itemDrag.SetActive(true);

        return itemDrag;
    }

    public override void showWindow(ManagementSystem ms)
    {
        // Every shelf icon goes back to the pool, hidden and unparented, before the rebuild, so
        // opening the window repeatedly does not keep adding objects.
        for (int i = 0; i < inventoryWeapons.Count; i++)
        {
            recycled.Add(inventoryWeapons[i]);
            inventoryWeapons[i].SetActive(false);
            inventoryWeapons[i].transform.SetParent(null, false);
        }
        for (int i = 0; i < inventoryItems.Count; i++)
        {
            recycled.Add(inventoryItems[i]);
            inventoryItems[i].SetActive(false);
            inventoryItems[i].transform.SetParent(null, false);
        }
        inventoryWeapons.Clear();
        inventoryItems.Clear();

        for (int i = 0; i < charTabs.Length; i++)
        {
            // Index i picks the roster entry, the current weapon and the current equipment, so
            // GameData must hold an entry at every index up to charTabs.Length - 1.
            charTabs[i].fillInfo(gameData.getCurrentRooster(i).GetComponent<DutyCommando>(), GameData.getCurrentWeapon(i), GameData.getCurrentEquipment(i));

            // Icons left on the tab from the previous opening are pooled and their references
            // cleared, so setWeapon and setItem below start from an empty slot.
            if (charTabs[i].dragWeapon != null)
            {
                recycled.Add(charTabs[i].dragWeapon);
                charTabs[i].dragWeapon.transform.SetParent(null, false);
                charTabs[i].dragWeapon.SetActive(false);
                charTabs[i].dragWeapon = null;
            }
            if (charTabs[i].dragItem != null)
            {
                recycled.Add(charTabs[i].dragItem);
                charTabs[i].dragItem.transform.SetParent(null, false);
                charTabs[i].dragItem.SetActive(false);
                charTabs[i].dragItem = null;
            }
            // A fresh icon is made only for slots that GameData currently fills; an empty slot
            // leaves the tab without an icon.
            if (GameData.getCurrentWeapon(i) != null)
            {
                GameObject itemDrag = newItemDrag();
                itemDrag.GetComponent<ItemDrag>().getWeaponData(GameData.getCurrentWeapon(i));
                charTabs[i].setWeapon(itemDrag);
            }
            if (GameData.getCurrentEquipment(i) != null)
            {
                GameObject itemDrag = newItemDrag();
                itemDrag.GetComponent<ItemDrag>().getItemData(GameData.getCurrentEquipment(i));
                charTabs[i].setItem(itemDrag);
            }
        }

        int initPosX = 0;
        int initPosY = 0;


        for (int i = 0; i < GameData.getPlayerWeaponList().Count; i++)
        {
            GameObject itemDrag = newItemDrag();
            itemDrag.GetComponent<ItemDrag>().getWeaponData(GameData.getPlayerWeaponList()[i]);
            // A null lastCharTab marks the icon as coming from the shelf; placeWeaponAtChar and
            // placeItemAtChar rely on this to remove it from the shelf list.
            itemDrag.GetComponent<ItemDrag>().lastCharTab = null;
            inventoryWeapons.Add(itemDrag);
        }
        for (int i = 0; i < GameData.getPlayerEquipmentList().Count; i++)
        {
            GameObject itemDrag = newItemDrag();
            itemDrag.GetComponent<ItemDrag>().getItemData(GameData.getPlayerEquipmentList()[i]);
            itemDrag.GetComponent<ItemDrag>().lastCharTab = null;
            inventoryItems.Add(itemDrag);
        }
        // Places the new shelf icons on their grids before the base window is shown.
        rearrangeInventory();

        base.showWindow(ms);
    }

    public void getDragStart(GameObject whoToDrag)
    {
        if (dragState == DRAG_OFF)
        {
            // Reparenting to the canvas takes the icon out of its shelf or tab parent, so it is no
            // longer laid out there while it follows the mouse.
            toDrag = whoToDrag;
            toDrag.transform.SetParent(canvas.transform, false);
            dragState = DRAG_ON;
        }
    }

    public void getDragOff(GameObject whoToDrag)
    {
        if (dragState == DRAG_ON)
        {
            bool resetItemPosition = true;
            for (int i = 0; i < charTabs.Length; i++)
            {
                var trect = charTabs[i].GetComponent<RectTransform>();
                // Builds the tab's rectangle in world units, centred on the tab's position and
                // sized as its RectTransform size divided by referencePixelsPerUnit, then moves x
                // and y to the bottom-left corner. Example: a 200x100 tab at (3,1) with 100 pixels
                // per unit gives a rectangle from (2,0.5) to (4,1.5).
                var rect = new Rect(charTabs[i].transform.position.x, charTabs[i].transform.position.y, trect.rect.width/canvas.referencePixelsPerUnit, trect.rect.height/canvas.referencePixelsPerUnit);
                rect.x -= rect.width * 0.5f;
                rect.y -= rect.height * 0.5f;

                Rect otherRect = new Rect(toDrag.transform.position.x, toDrag.transform.position.y, 5, 5);

                // Only the icon's own position is tested; the first tab that contains it wins
                // because of the break.
                if (rect.Contains(new Vector2(toDrag.transform.position.x, toDrag.transform.position.y)))
                {
                    initPlacement(toDrag.GetComponent<ItemDrag>(), i);
                    resetItemPosition = false;
                    break;
                }
            }
            // A drop outside every tab sends the icon back through resetPos and lays the shelves
            // out again.
            if (resetItemPosition)
            {
                toDrag.GetComponent<ItemDrag>().resetPos();
                rearrangeInventory();
            }
            // Clearing the dragged icon and the state lets the next getDragStart begin a new drag.
            toDrag = null;
            dragState = DRAG_OFF;
        }
    }

    /// <summary>
    /// Puts the dragged icon into the tab at index. If that slot is taken, the occupant moves to
    /// the dragged icon's previous tab (a swap), or back to the shelf when the dragged icon came
    /// from the shelf. If the slot is empty and the icon came from another tab, that tab's slot is
    /// cleared so the icon is not held by two tabs. GameData is then rebuilt from the UI.
    /// </summary>
    private void initPlacement(ItemDrag toDrag, int index)
    {
        ManagementCharTab charTab = charTabs[index];

        if (toDrag.isWeapon)
        {
            if (charTabs[index].dragWeapon != null)
            {
            ItemDrag placedDrag = charTabs[index].dragWeapon.GetComponent<ItemDrag>();
            if (toDrag.GetComponent<ItemDrag>().lastCharTab != null)//apenas verificando se o item arrastado vem de uma tab ou do inventario
            {
                ManagementCharTab thisOwner = toDrag.GetComponent<ItemDrag>().lastCharTab;
                placeWeaponAtChar(placedDrag.gameObject,thisOwner);//colocando a arma que esta na tab de destino na tab de origem do item arrastado
            }
            else
            {
                returnToWeaponsShelf(placedDrag);//colocando o item de volta no inventario
            }
            }
            else if(toDrag.GetComponent<ItemDrag>().lastCharTab != null)
            {
                toDrag.GetComponent<ItemDrag>().lastCharTab.dragWeapon = null;
            }
            placeWeaponAtChar(toDrag.gameObject, charTab);
        }
        else
        {
            if (charTabs[index].dragItem != null)
            {
                ItemDrag placedDrag = charTabs[index].dragItem.GetComponent<ItemDrag>();
                if (toDrag.GetComponent<ItemDrag>().lastCharTab != null)//apenas verificando se o item arrastado vem de uma tab ou do inventario
                {
                    ManagementCharTab thisOwner = toDrag.GetComponent<ItemDrag>().lastCharTab;
                    placeItemAtChar(placedDrag.gameObject, thisOwner);//colocando o item que esta na tab de destino na tab de origem do item arrastado
                }
                else
                {
                    returnToItensShelf(placedDrag);//colocando o item de volta no inventario
                }
            }
            else if(toDrag.GetComponent<ItemDrag>().lastCharTab != null)
            {
                toDrag.GetComponent<ItemDrag>().lastCharTab.dragItem = null;
            }
            placeItemAtChar(toDrag.gameObject, charTab);
        }
        updateGameDataLists();
    }

    /// <summary>
    /// Clears the player's weapon and equipment lists and refills them in shelf order, then sets
    /// each character slot i to the item of tab i's icon, or null. The current weapon and equipment
    /// lists must have at least charTabs.Length entries.
    /// </summary>
    private void updateGameDataLists()
    {
        int i = 0;
        GameData.getPlayerWeaponList().Clear();
        i = 0;
        for(;i < inventoryWeapons.Count;i++)
        {
            GameData.getPlayerWeaponList().Add(inventoryWeapons[i].GetComponent<ItemDrag>().item);
        }
        for (i = 0; i < charTabs.Length; i++)
        {
            GameData.getCurrentWeaponList()[i] = charTabs[i].dragWeapon != null ? charTabs[i].dragWeapon.GetComponent<ItemDrag>().item : null;
        }
        GameData.getPlayerEquipmentList().Clear();
        for (i = 0; i < inventoryItems.Count; i++)
        {
            GameData.getPlayerEquipmentList().Add(inventoryItems[i].GetComponent<ItemDrag>().item);
        }
        for (i = 0; i < charTabs.Length; i++)
        {
            GameData.getCurrentEquipmentList()[i] = charTabs[i].dragItem != null ? charTabs[i].dragItem.GetComponent<ItemDrag>().item : null;
        }
        Debug.Log("Essa parte requer atenção");
    }

    /// <summary>
    /// The icon is taken off the shelf list only when it has no lastCharTab, meaning it came from
    /// the shelf; then the tab takes it.
    /// </summary>
    private void placeWeaponAtChar(GameObject go, ManagementCharTab charTab)
    {
        if (go.GetComponent<ItemDrag>().lastCharTab == null)
        {
            inventoryWeapons.Remove(go);
            rearrangeInventory();
        }
        charTab.setWeapon(go);
    }

    private void placeItemAtChar(GameObject go, ManagementCharTab charTab)
    {
        if (go.GetComponent<ItemDrag>().lastCharTab == null)
        {
            inventoryItems.Remove(go);
            rearrangeInventory();
        }
        charTab.setItem(go);
    }

    /// <summary>
    /// Detaches the displaced item from its tab, clears its registered tab and appends it to the
    /// shelf list. The shelf is laid out again right after, when placeItemAtChar places the dragged
    /// shelf icon.
    /// </summary>
    private void returnToItensShelf(ItemDrag oldItem)
    {
        oldItem.lastCharTab.dragItem = null;
        oldItem.gameObject.GetComponent<ItemDrag>().registerCharTab(null);
        inventoryItems.Add(oldItem.gameObject);
    }

    private void returnToWeaponsShelf(ItemDrag oldItem)
    {        
        oldItem.gameObject.GetComponent<ItemDrag>().registerCharTab(null);
        inventoryWeapons.Add(oldItem.gameObject);
        rearrangeInventory();
    }

    /// <summary>
    /// Lays out each shelf in rows of six, 80 local units apart, under its own tab. Icon k goes to
    /// column k % 6 and row k / 6; for example k = 7 lands at (80, 80), since rows grow along
    /// positive y.
    /// </summary>
    private void rearrangeInventory()
    {
        int sumx = 0, sumy = 0;
        for (int i = 0; i < inventoryWeapons.Count; i++)
        {
            inventoryWeapons[i].GetComponent<ItemDrag>().updatePosAndParent(inventoryWeapons[i].transform.position, WeaponsInventoryTab.transform);
            inventoryWeapons[i].transform.localPosition = new Vector3(80 * sumx, 80 * sumy, inventoryWeapons[i].transform.localPosition.z);


            sumx++;
            if (sumx >= 6)
            {
                sumx = 0;
                sumy++;
            }
        }

        sumx = 0;sumy = 0;
        for (int i = 0; i < inventoryItems.Count; i++)
        {
            inventoryItems[i].GetComponent<ItemDrag>().updatePosAndParent(inventoryItems[i].transform.position, ItemsInventoryTab.transform);
            inventoryItems[i].transform.localPosition = new Vector3(80 * sumx, 80 * sumy, inventoryItems[i].transform.localPosition.z);


            sumx++;
            if (sumx >= 6)
            {
                sumx = 0;
                sumy++;
            }
        }
    }

    private void updateDragProcedures()
    {
        if (dragState == DRAG_ON)
        {
            // While a drag is active, moves the icon each frame to the world point that cam maps
            // the mouse position to.
            toDrag.transform.position = cam.ScreenToWorldPoint(Input.mousePosition); ;
        }
    }

    // Update is called once per frame
    void Update()
    {
        updateDragProcedures();
    }
}
