/*
 * Drives the squad setup screen, which shows one squad member at a time and lets the player change
 * that member's weapon, equipment or the member itself, writing each change into the lists
 * returned by GameData. openWithSoldierNo activates the screen, fills the character panel and item
 * slots through fillCharData, and opens tab 0. Each select method then edits the GameData lists,
 * refreshes the panel, asks CommandoControl to rebuild the commandos from player data and
 * refreshes the affected tab. currentIndex and currentsoldier hold the member being edited, and
 * static getters expose them through the instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadSetup_SquadScreen : MonoBehaviour {
    /// <summary>
    /// Set in Awake; the static getters read through it, so they need Awake to have run first.
    /// </summary>
    public static SquadSetup_SquadScreen instance;

    public CharPanelScript[] charPanels;
    public Camera charPreviewCamera;
    /// <summary>
    /// The GameObject shown on screen; currentIndex below is its position in the current squad
    /// list, and both are set only in fillCharData.
    /// </summary>
    private GameObject currentsoldier;
    private int currentIndex;
    public ItemSlot weaponSlot;
    public ItemSlot equipmentSlot;
    List<GameObject> oldRoostList;
    public GameObject[] tabs;
    /// <summary>
    /// Holds the tab index last passed to openSelect, or -1 before any tab has opened.
    /// </summary>
    int state = -1;
    private int STATE_ON = -1;
    private int STATE_WEAPON = 1;
    private int STATE_EQUIP = 2;
    private int STATE_CHAR = 0;


    /// <summary>
    /// Hides every tab so that none shows until openSelect activates one.
    /// </summary>
    void Awake() {
        instance = this;
        for (int i = 0; i < tabs.Length; i++) {
            tabs[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Always fills charPanels[0], so the screen shows a single member at a time.
    /// </summary>
    void refreshSoldiers(int charIndex) {
        fillCharData(charIndex, 0);
    }

    /// <summary>
    /// Reads the squad member, weapon and equipment for charIndex from GameData, pushes them into
    /// the panel and the two item slots, then moves the preview camera. An empty weapon or
    /// equipment entry shows the slot's placeholder label, and equipment without an ItemID
    /// component gets the same placeholder.
    /// </summary>
    void fillCharData(int charIndex, int charPanelIndex) {
        // char panel
        charPanels[charPanelIndex].initWithCommando(GameData.getCurrentSquad()[charIndex].GetComponent<DutyCommando>());
        currentsoldier = GameData.getCurrentSquad()[charIndex];
        currentIndex = charIndex;
        updateButtonsAt(charIndex, charPanelIndex);
        if (GameData.getCurrentWeapon(charIndex) != null) {
            ItemID iid = GameData.getCurrentWeapon(charIndex).GetComponent<ItemID>();
            weaponSlot.updateValues(iid, iid.name, iid.icon);
        }
        else {
            weaponSlot.updateNoValues("Weapon slot", "");
        }

        GameObject equipmentObj = GameData.getCurrentEquipment(charIndex);
        if (equipmentObj != null) {
            ItemID equipmentItemId = GameData.getCurrentEquipment(charIndex).GetComponent<ItemID>();
            if (equipmentItemId != null) {
                equipmentSlot.updateValues(equipmentItemId, equipmentItemId.name, equipmentItemId.icon);
            }
            else {
                equipmentSlot.updateNoValues("Equipment slot", "");
            }
        }
        else {
            equipmentSlot.updateNoValues("Equipment slot", "");
        }


        fixCameraPos(charIndex);
    }

    /// <summary>
    /// Places the camera 3 units along each of the mesh's forward, up and right axes, about 5.2
    /// units away on the diagonal, then aims it 2.2 units above the mesh origin.
    /// </summary>
    void fixCameraPos(int charIndex) {
        Transform mesh = CommandoControl.getComando(charIndex).getMeshTransform();
        charPreviewCamera.transform.position = mesh.position + (mesh.forward + mesh.up + mesh.right) * 3;
        charPreviewCamera.transform.LookAt(mesh.position + Vector3.up * 2.2f);
    }

    void updateButtonsAt(int charIndex, int charPanelIndex) {

    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// Data is filled before openSelect so that the tab's refresh sees the new currentIndex.
    /// </summary>
    internal void openWithSoldierNo(int soldierIndex) {
        gameObject.SetActive(true);
        refreshSoldiers(soldierIndex);
        openSelect(0);
    }

    internal static GameObject getCurrentSoldier() {
        return instance.currentsoldier;
    }

    /// <summary>
    /// A slot whose flag is 0 or more holds the weapon of squad member number flag, so the two
    /// members trade weapons. For example, if member 0 holds A and clicks B with flag 2, the list
    /// becomes [0]=B and [2]=A. A negative flag means the weapon comes from the player's stock: the
    /// current weapon goes back to stock and the clicked one is taken out of it.
    /// </summary>
    public void selectWeapon(ItemSlot clickedSlot) {
        if (clickedSlot.flag >= 0) {
            GameData.getCurrentWeaponList()[clickedSlot.flag] = GameData.getCurrentWeapon(currentIndex);
            GameData.getCurrentWeaponList()[currentIndex] = clickedSlot.objRef;
        }
        else {
            // Only a non-null current weapon is returned, so an empty hand adds nothing to the
            // stock list.
            if (GameData.getCurrentWeapon(currentIndex)) GameData.getPlayerWeaponList().Add(GameData.getCurrentWeaponList()[currentIndex]);
            GameData.getCurrentWeaponList()[currentIndex] = clickedSlot.objRef;
            GameData.getPlayerWeaponList().Remove(clickedSlot.objRef);
        }

        // Runs after GameData is written so that the panel, the commandos and the weapon tab all
        // show the new assignment.
        refreshSoldiers(currentIndex);
        CommandoControl.refreshCommandosFromPlayerData();
        tabs[1].GetComponent<SquadSetupInvTab>().refresh();
    }
    /// <summary>
    /// Applies the same trade-or-stock rules as selectWeapon to the equipment list and the player's
    /// equipment stock, then refreshes tab 2.
    /// </summary>
    public void selectEquipment(ItemSlot clickedSlot) {
        if (clickedSlot.flag >= 0) {
            GameData.getCurrentEquipmentList()[clickedSlot.flag] = GameData.getCurrentEquipment(currentIndex);
            GameData.getCurrentEquipmentList()[currentIndex] = clickedSlot.objRef;
        }
        else {
            if (GameData.getCurrentEquipmentList()[currentIndex] != null) {
                GameData.getPlayerEquipmentList().Add(GameData.getCurrentEquipmentList()[currentIndex]);
            }
            GameData.getCurrentEquipmentList()[currentIndex] = clickedSlot.objRef;
            GameData.getPlayerEquipmentList().Remove(clickedSlot.objRef);
        }

        refreshSoldiers(currentIndex);
        CommandoControl.refreshCommandosFromPlayerData();
        tabs[2].GetComponent<SquadSetupInvTab>().refresh();
    }

    /// <summary>
    /// Puts the clicked soldier at currentIndex. If that soldier already stands in the squad, the
    /// current soldier moves into its slot and the two slots trade weapons, so each weapon follows
    /// its soldier. Otherwise only the currentIndex entry changes.
    /// </summary>
    public void selectSoldier(ItemSlot clickedSlot) {
        // Find out where is the Targeted Commando
        List<GameObject> squadGOs = GameData.getCurrentSquad();
        GameObject targetCommando = clickedSlot.objRef;
        int targetIndexFound = -1;
        // Scans the whole list, and each match receives the current soldier.
        for (int i = 0; i < squadGOs.Count; i++) {
            if (squadGOs[i] == targetCommando) {
                applySoldierAt(i, currentsoldier);
                targetIndexFound = i;
            }
        }

        // Then put the current soldier on the targeted commando place and vice-versa
        Debug.Log("iss: " + clickedSlot);
        // Writes the clicked soldier into the edited position after the loop has moved the current
        // soldier to the clicked soldier's old place.
        applySoldierAt(currentIndex, targetCommando);

        // if it is swapping with someone else, do weapons calculations
        if (targetIndexFound >= 0) {
            // Both weapons are read before either is written, so the swap does not copy one weapon
            // over the other.
            GameObject currentSoldierWeapon = GameData.getCurrentWeapon(currentIndex);
            GameObject alteredSoldierWeapon = GameData.getCurrentWeapon(targetIndexFound);
            GameData.getCurrentWeaponList()[targetIndexFound] = currentSoldierWeapon;
            GameData.getCurrentWeaponList()[currentIndex] = alteredSoldierWeapon;
            tabs[1].GetComponent<SquadSetupInvTab>().refresh();
        }

        refreshSoldiers(currentIndex);
        CommandoControl.refreshCommandosFromPlayerData();
        tabs[0].GetComponent<SquadSetupInvTab>().refresh();
        fixCameraPos(currentIndex);


    }

    /// <summary>
    /// Overwrites squad entry i in place; the log shows both the new and the old occupant.
    /// </summary>
    private void applySoldierAt(int i, GameObject go) {
        Debug.Log("apply " + go + " on " + i + " where has " + GameData.getCurrentSquad()[i]);
        GameData.getCurrentSquad()[i] = go;
    }

    public void selectSoldier(GameObject soldierObj) {

    }

    /// <summary>
    /// Hides every tab, then shows and refreshes only tabIndex, which must be a valid index into
    /// tabs.
    /// </summary>
    public void openSelect(int tabIndex) {
        state = tabIndex;
        for (int i = 0; i < tabs.Length; i++) {
            tabs[i].SetActive(false);
        }
        tabs[tabIndex].SetActive(true);
        tabs[tabIndex].GetComponent<SquadSetupInvTab>().refresh();
    }

    internal static int getCurrentIndex() {
        return instance.currentIndex;
    }
}
