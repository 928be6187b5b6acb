/*
 * Drives the world map screen: when enabled it rebuilds one icon per travel node, visible location
 * and player vehicle, places the map camera from the current section and selects an icon to
 * describe. Icons live in iconList in creation order, and each receives its list position, which
 * showInfo and the cycling in showNextInfo use to look them up and to place the selection mark.
 * showInfo fills the side panel, building small export, import and mission icons that clearThings
 * destroys before the next selection. A toggle swaps the map for a text summary of progress, and
 * closeMap undoes the changes OnEnable made to time scale, HUD and management mode.
 */
using Vectrosity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldMap : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awoken map.
    /// </summary>
    public static WorldMap instance;

    public Camera mapCamera;
    public GameObject mapIconRef;
    List<MapIcon> iconList = new List<MapIcon>();
    public Text descriptionText;
    public RectTransform mapRect;
    public Text infoTextField;
    public Sprite[] enemyFlag;
    public Sprite[] heroFlag;
    public Sprite travelNode;
    bool onGameInfo;
    public Text[] infoButtonText;
    public Sprite evilFlahRef;
    public Sprite heroFlahRef;
    public Image locationSideIcon;
    public Text title;
    /// <summary>
    /// Index of the selected icon; it starts at -1 so the first showing wraps to the last icon, and
    /// it is kept between openings.
    /// </summary>
    int currentIndex = -1;
    bool isCoroutineExecuting;
    public RectTransform select_Mark;
    public GameObject importRef;
    public GameObject exportRef;
    public GameObject missionRef;
    /// <summary>
    /// Export, import and mission icons created for the current selection; clearThings destroys
    /// them.
    /// </summary>
    List<GameObject> missionDetailList = new List<GameObject>();
    void Awake()
    {
        // Templates are hidden; only their clones appear.
        importRef.SetActive(false);
        exportRef.SetActive(false);
        missionRef.SetActive(false);
        instance = this;
        descriptionText.gameObject.SetActive(false);
        mapIconRef.SetActive(false);
        infoTextField.transform.parent.gameObject.SetActive(false);
    }

    private void Update()
    {
        for (int i = 0; i < iconList.Count; i++)
        {
            // Each icon is repositioned within mapRect every frame.
            iconList[i].setPos(mapRect);
        }
        Vector2 localPoint;
        Vector2 position = Input.mousePosition;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(mapRect, position, GeneralHud.getHudCamera(), out localPoint))
        {
            Vector2 normalPoint = new Vector2(localPoint.x / mapRect.sizeDelta.x, localPoint.y / mapRect.sizeDelta.y);
            normalPoint.x += 0.5f;
            normalPoint.y += 0.5f;
        }
    }
    private void OnEnable()
    {
        infoTextField.transform.parent.gameObject.SetActive(false);
        onGameInfo = false;
        select_Mark.gameObject.SetActive(false);
        CommandoControl.instance.initJustManagementMode();

        mapCamera.gameObject.SetActive(true);

        // Old icons are destroyed so that each opening rebuilds the list from the current world
        // state.
        for (int i = iconList.Count - 1; i >= 0; i--)
            Destroy(iconList[i].gameObject);
        iconList.Clear();

        for (int i = 0; i < WorldSectionTravelNode.travelNodes.Count; i++)
        {
            createIconOn(WorldSectionTravelNode.travelNodes[i].gameObject, travelNode, MapIcon.IconType.TravelNode);
        }

        // Only locations on clean positions get a flag: onLine locations get the enemy flag, the
        // others the hero flag.
        for (int i = 0; i < WorldSection.currentSection.locationData.Length; i++)
        {
            if (WorldSection.currentSection.posIsOnCleanPos(WorldSection.currentSection.locationData[i].location.transform.position))
            {
                if (WorldSection.currentSection.locationData[i].location.onLine)
                {
                    createIconOn(WorldSection.currentSection.locationData[i].location.gameObject, enemyFlag, MapIcon.IconType.Location);
                }
                else
                {
                    createIconOn(WorldSection.currentSection.locationData[i].location.gameObject, heroFlag, MapIcon.IconType.Location);
                }
            }
        }
        // The current vehicle's icon blinks; any other vehicle off a clean position still gets an
        // icon, but a hidden one, so it keeps a slot in iconList and in the cycling order.
        for (int i = 0; i < GameData.instance.currentVehicles.Count; i++)
        {
            MapIcon newIcon = createIconOn(GameData.instance.currentVehicles[i].gameObject, GameData.instance.currentVehicles[i].mapIcon, MapIcon.IconType.PlayerVehicle);

            if (MapPlayerVehicle.currentVehicle != null && GameData.instance.currentVehicles[i] == MapPlayerVehicle.currentVehicle)
            {
                newIcon.setBlinking();
            }
            else if (!WorldSection.currentSection.posIsOnCleanPos(GameData.instance.currentVehicles[i].transform.position))
            {
                newIcon.gameObject.SetActive(false);
            }
        }
        // The camera copies position, rotation and orthographic size from the section's map
        // reference camera.
        mapCamera.transform.position = WorldSection.currentSection.cameraMapRef.transform.position;
        mapCamera.transform.rotation = WorldSection.currentSection.cameraMapRef.transform.rotation;
        mapCamera.orthographicSize = WorldSection.currentSection.cameraMapRef.orthographicSize;
        WorldSection.currentSection.showMapMask();
        GameHud.hideHealthBarLayer(true);
        // Turns the map camera off after 0.7 seconds of unscaled time.
        StartCoroutine(ExecuteAfterTime(0.7f));

        clearThings();
        // Needs at least one icon; select_Mark moves under the icons' parent so that an
        // anchoredPosition copied from an icon lands on that icon.
        if (iconList.Count > 0)
        {
            select_Mark.SetParent(iconList[0].transform.parent,false);
            showIndexedInfo(currentIndex);
        }
    }

    private void OnDisable()
    {

    }

    public void showGameInfo()
    {
        // Each call flips between the map and info panels; the summary text is rebuilt only when
        // switching to info.
        onGameInfo = !onGameInfo;
        if (onGameInfo)
        {
            fillGameInfoData();
        }

        infoTextField.transform.parent.gameObject.SetActive(onGameInfo);
        mapRect.gameObject.SetActive(!onGameInfo);
        // Button labels name the panel the button will switch to.
        foreach (var buttonText in infoButtonText)
        {
            if (onGameInfo)
            {
                buttonText.text = "MAP";
            }
            else
                buttonText.text = "INFO";
        }
    }
    void fillGameInfoData()
    {
        // Rich-text summary: three region lines with fixed text, then casualties and credits read
        // from the player data.
        string s = string.Empty;
        s += "<color=white>Desert: </color><color=red>on enemy hands</color>\n";
        s += "<color=white>Sea: </color><color=red>on enemy hands</color>\n";
        s += "<color=white>Swamp: </color><color=red>on enemy hands</color>\n";
        s += "<color=white>Enemy casualties: </color>" + GameData.instance.playerData.enemyCasualties + "\n";
        s += "<color=white>Credits: </color><color=green>" + GameData.instance.playerData.money + "</color>\n";

        infoTextField.text = s;
    }

    IEnumerator ExecuteAfterTime(float time)
    {

        // Counts unscaled time, so the countdown keeps running when Time.timeScale is 0.
        while (time > 0f)
        {
            time -= Time.unscaledDeltaTime;
            yield return null;
        }
        mapCamera.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as the opening delay, but one second long.
    /// </summary>
    public void lateCamOff()
    {
        StartCoroutine(ExecuteAfterTime(1f));
    }

    void clearThings()
    {
        locationSideIcon.gameObject.SetActive(false);
        for (int i = 0; i < missionDetailList.Count; i++)
        {
            Destroy(missionDetailList[i]);
        }
        missionDetailList.Clear();
    }

    /// <summary>
    /// index must be a valid iconList position; it becomes the current selection and places the
    /// mark. Earlier detail icons are cleared first so panels never stack.
    /// </summary>
    internal void showInfo(int index, MapIcon.IconType iconType, MapIcon mapIcon)
    {
        clearThings();

        GameObject objectFrom = mapIcon.objectToFollow;
        currentIndex = index;
        locationSideIcon.gameObject.SetActive(true);
        select_Mark.gameObject.SetActive(true);
        select_Mark.anchoredPosition = iconList[index].GetComponent<RectTransform>().anchoredPosition;
        descriptionText.gameObject.SetActive(true);
        if (iconType == MapIcon.IconType.PlayerVehicle)
        {
            // Only the current vehicle's icon blinks, so it reads "You"; the others read "Parked
            // Vehicle".
            if (mapIcon.blink)
                descriptionText.text = StringMap.getText("You");
            else
                descriptionText.text = StringMap.getText("Parked Vehicle");
            locationSideIcon.sprite = heroFlahRef;
            title.text = StringMap.getText(objectFrom.name);
        }
        else if (iconType == MapIcon.IconType.Location)
        {
            Location location = objectFrom.GetComponent<Location>();

            title.text = StringMap.getText(location.name);
            string s = string.Empty;

            // Enemy-held locations list level, exports, imports and targets; any other location
            // just reads "Liberated".
            if (location.onLine)
            {
                locationSideIcon.sprite = evilFlahRef;
                // The text holds the headings only; the icons created below fill in each row.
                s += "Lv." + location.getLocationLevel() + "\n-------\nExports:\n\nImports:\n\nTargets:";

                float reinforcementImport = 0;

                for (int i = 0; i < location.exportingProduction.Length; i++)
                {
                    GameObject detailIcon = Instantiate(exportRef);
                    detailIcon.transform.SetParent(exportRef.transform.parent, false);
                    detailIcon.SetActive(true);
                    RectTransform iconRect = detailIcon.GetComponent<RectTransform>();

                    // Exports are created first, so missionDetailList.Count equals this export's
                    // position: the third export sits two scaled widths to the right of the
                    // template.
                    iconRect.anchoredPosition = iconRect.anchoredPosition + new Vector2(iconRect.localScale.x * iconRect.sizeDelta.x * missionDetailList.Count, 0f);
                    // Item exports show the upgrade pack icon from the item slot, reinforcement
                    // exports show the shared reinforcement icon, and other types keep the
                    // template's look.
                    if (location.exportingProduction[i].type == ProductionElement.Type.Item)
                        detailIcon.GetComponent<MapSmallIcon>().getData(
                            location.exportingProduction[i].itemSlot.GetComponent<UpgradePack>().icon,
                        string.Empty);
                    else if (location.exportingProduction[i].type == ProductionElement.Type.Reinforcement)
                        detailIcon.GetComponent<MapSmallIcon>().getData(
                            IconMap.instance.reinforcementIcon, string.Empty);

                    missionDetailList.Add(detailIcon);
                }

                reinforcementImport = 0f;
                int iconCount = 0;
                bool reinfRend = false;
                // Item imports get one icon each; reinforcement imports are only counted here and
                // shown later as a single icon.
                for (int i = 0; i < location.receivingProduction.Count; i++)
                {
                    if (location.receivingProduction[i].type == ProductionElement.Type.Item)
                    {
                        GameObject detailIcon = Instantiate(importRef);
                        detailIcon.transform.SetParent(importRef.transform.parent, false);
                        detailIcon.SetActive(true);
                        RectTransform iconRect = detailIcon.GetComponent<RectTransform>();

                        iconRect.anchoredPosition = iconRect.anchoredPosition + new Vector2(iconRect.localScale.x * iconRect.sizeDelta.x * iconCount, 0f);
                        detailIcon.GetComponent<MapSmallIcon>().getData(
                            location.receivingProduction[i].itemSlot.GetComponent<UpgradePack>().icon,
                        " ");

                        missionDetailList.Add(detailIcon);
                        iconCount++;
                    }
                    else if (location.receivingProduction[i].type == ProductionElement.Type.Reinforcement)
                        reinforcementImport++;
                }

                // The single reinforcement icon follows the item imports and carries the count:
                // two item imports plus three reinforcements give icons at slots 0 and 1, then
                // "x3" at slot 2.
                if (reinforcementImport > 0)
                {

                    GameObject detailIcon = Instantiate(importRef);
                    detailIcon.transform.SetParent(importRef.transform.parent, false);
                    detailIcon.SetActive(true);
                    RectTransform iconRect = detailIcon.GetComponent<RectTransform>();

                    iconRect.anchoredPosition = iconRect.anchoredPosition + new Vector2(iconRect.localScale.x * iconRect.sizeDelta.x * iconCount, 0f);
                    detailIcon.GetComponent<MapSmallIcon>().getData(
                            IconMap.instance.reinforcementIcon,
                        "x" + reinforcementImport);

                    missionDetailList.Add(detailIcon);
                }

                List<MissionGroup> missionGroups = location.getMissionList().missionGroup;
                iconCount = 0;
                for (int i = 0; i < missionGroups.Count; i++)
                {
                    // Only the first mission of a group picks the icon; groups with no mission are
                    // skipped and take no grid slot.
                    MissionObjective.ObjectiveType objectiveType = missionGroups[i].missions[0].objectiveType;
                    if (objectiveType == MissionObjective.ObjectiveType.ID_NO_MISSION)
                        continue;
                    GameObject detailIcon = Instantiate(missionRef);
                    // Parented under the import template's parent, not the mission template's.
                    detailIcon.transform.SetParent(importRef.transform.parent, false);
                    detailIcon.SetActive(true);
                    RectTransform iconRect = detailIcon.GetComponent<RectTransform>();
                    // Mission icons fill a grid three wide: the fifth shown icon (iconCount 4)
                    // goes to column 1, row 1.
                    int posX = iconCount % 3;
                    int posY = iconCount / 3;

                    Sprite spr = null;
                    // Destroy, alarm, loot and rescue objectives have their own icons; any other
                    // type uses the misc icon.
                    if (objectiveType == MissionObjective.ObjectiveType.ID_MISSION_DESTROY)
                    {
                        spr = IconMap.instance.missionDestroy;
                    }
                    else if (objectiveType == MissionObjective.ObjectiveType.ID_MISSION_DISABLE_ALARM)
                    {
                        spr = IconMap.instance.missionAlarm;
                    }
                    else if (objectiveType == MissionObjective.ObjectiveType.ID_MISSION_LOOT)
                    {
                        spr = IconMap.instance.missionLoot;
                    }
                    else if (objectiveType == MissionObjective.ObjectiveType.ID_MISSION_RESCUE_ALLY)
                    {
                        spr = IconMap.instance.missionRescue;
                    }
                    else
                    {
                        spr = IconMap.instance.missionMisc;
                    }

                    // Vertical spacing multiplies the height by the x scale.
                    iconRect.anchoredPosition = iconRect.anchoredPosition + new Vector2(
                                            iconRect.localScale.x * iconRect.sizeDelta.x * posX,
                                            iconRect.localScale.x * iconRect.sizeDelta.y * -posY);
                    detailIcon.GetComponent<MapSmallIcon>().getData(
                            spr,
                        "x" + missionGroups[i].targetsLeft);

                    missionDetailList.Add(detailIcon);
                    iconCount++;
                }
            }
            else
            {
                locationSideIcon.sprite = heroFlahRef;
                s = "Liberated";
            }
            descriptionText.text = s;
        }
        else if (iconType == MapIcon.IconType.TravelNode)
        {
            locationSideIcon.sprite = evilFlahRef;
            // Title and description both show the localised name of the section the node leads to.
            string sectionName = StringMap.getText(objectFrom.GetComponent<WorldSectionTravelNode>().worldSectionToTravelName);
            title.text = sectionName;
            descriptionText.text = sectionName;
        }
    }
    /// <summary>
    /// Steps the selection forward or back; showIndexedInfo wraps past either end.
    /// </summary>
    public void showNextInfo(bool next)
    {
        if (next)
            currentIndex++;
        else
            currentIndex--;
        showIndexedInfo(currentIndex);
    }
    void showIndexedInfo(int index)
    {
        currentIndex = index;
        // Wraps both ways: an index equal to Count goes to 0 and -1 goes to Count - 1, so iconList
        // must not be empty.
        if (currentIndex >= iconList.Count)
            currentIndex = 0;
        else if (currentIndex < 0)
            currentIndex = iconList.Count - 1;
        showInfo(currentIndex, iconList[currentIndex].iconType, iconList[currentIndex]);
    }
    internal void hideInfo(int index)
    {
    }

    /// <summary>
    /// The two overloads differ only in taking a sprite array or a single sprite; both pass
    /// iconList.Count before adding, so the index an icon receives equals its list position.
    /// </summary>
    MapIcon createIconOn(GameObject target, Sprite[] mapIcon, MapIcon.IconType iconType)
    {
        GameObject icon = Instantiate(mapIconRef);
        icon.transform.SetParent(mapRect, false);
        icon.SetActive(true);
        icon.GetComponent<MapIcon>().showIcon(target, mapIcon, mapCamera, iconList.Count, this, iconType);
        iconList.Add(icon.GetComponent<MapIcon>());
        return icon.GetComponent<MapIcon>();
    }
    MapIcon createIconOn(GameObject target, Sprite mapIcon, MapIcon.IconType iconType)
    {
        GameObject icon = Instantiate(mapIconRef);
        icon.transform.SetParent(mapRect, false);
        icon.SetActive(true);
        icon.GetComponent<MapIcon>().showIcon(target, mapIcon, mapCamera, iconList.Count, this, iconType);
        iconList.Add(icon.GetComponent<MapIcon>());
        return icon.GetComponent<MapIcon>();
    }

    public void closeMap()
    {
        // Reverses OnEnable: restores normal time, hides the mask, shows the health bars again and
        // leaves management mode.
        Time.timeScale = 1;
        gameObject.SetActive(false);

        WorldSection.currentSection.hideMapMask();
        GameHud.hideHealthBarLayer(false);
        CommandoControl.instance.endJustManageMode();
    }
}
