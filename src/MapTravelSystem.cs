/*
 * Controls world-map travel on top of ManagementWindow. While active it advances fuel and the
 * clock whenever the vehicle drives, and shows a popup for any MapLeafNode within 1.5 units.
 * Confirming a node, or choosing squad management, enters STATE_ONZOOM, starts paired camera
 * transitions and activates the level base prefab. Update loads the scene once the transitions
 * end. Returning from a stage starts in STATE_BACK, which destroys the old PlayerBase before
 * travel resumes.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
using UnityEngine.UI;

public class MapTravelSystem : ManagementWindow
{
    public bool openWorldMode = false;
    public static MapTravelSystem instance;
    public Camera cam;
    public GameObject player;
    public GameObject stageAboardButton;
    public GameObject loadingButton;
    public Text stageAboardText;

    public TilemapData tilemap;

    Vector3 camStartPos;

    Vector3 offset;
    float camStartSize;

    public float playerSpeed;

    private int mapState = 0;
    private int MAPSTATE_IDDLE = 0;
    private int MAPSTATE_WALKING = 1;
    private int MAPSTATE_LOADING = 2;
    private int MAPSTATE_BACK = 5;

    public MapLeafNode mainNode;

    private Vector3 playerGoal;
    public GameObject[] possibleVehicles;
    float delay = 0f;
    //----------------HUD--------------
    public Text testText;
    public MapPopup mapPopup;
    public MapPopup summaryScreenRef;

    string currentSceneName = string.Empty;


    List<ItemID> sortedGifts;
    string currentArea = "Desert";
    //-------------TRAVELDATA----------
    public EncounterData encounterAmbush;
    EncounterData encounterData;

    /// <summary>
    /// Drives Update. STATE_ON runs travel and node detection, STATE_WINDOW pauses it, STATE_ONZOOM
    /// waits on the departure cameras, and STATE_BACK waits on the return. STATE_LOADING has no
    /// branch.
    /// </summary>
    public int state;
    private int STATE_ON = 0;
    private int STATE_WINDOW = 1;
    private int STATE_ONZOOM = 2;
    private int STATE_LOADING = 3;
    private int STATE_BACK = 5;

    private int STAGE_DESERT = 0;
    private int STAGE_WATER = 1;
    private int STAGE_SWAMP = 2;
    public int playerStage = 0;

    /// <summary>
    /// Seconds left until the next encounter roll; it resets to 1 after each roll.
    /// </summary>
    float randomCounter = 1f;
    /// <summary>
    /// Compared against an integer roll from 0 to 100, so 10 means 10 of 101 outcomes.
    /// </summary>
    public float randomEnemyChancePerSecond = 10f;

    private int MISSION_IDDLE = 0;
    private int MISSION_GO = 1;
    private int MISSION_CHANGE_VEHICLE = 2;
    private int currentMission = 0;
    private GameObject currentPlayerVehicle;
    private GameObject vehicleToChange;
    MapLeafNode currentMapNode;
    bool showingMapWindow = false;
    string levelNameToLoad = string.Empty;

    public static string getCurrentAreaName()
    {
        return instance.currentArea;
    }

    void Awake()
    {
        instance = this;
        

    }
    // Use this for initialization
    void Start()
    {
        // On return from a stage, both cameras start exit transitions and the audio listener moves
        // to the map camera; Update finishes this in STATE_BACK.
        if (MainManager.isLoadingFromStage())
        {
            mapState = MAPSTATE_BACK;
            state = STATE_BACK;
            gc = PlayerBase.getGameCamera();
            gcmap = cam.GetComponent<GameCamera>();

            gc.initExit(true);
            gcmap.initExit(false);

            gcmap.enableAudioListener(true);
            gc.enableAudioListener(false);
        }
        currentPlayerVehicle = player;
        camStartPos = cam.transform.position;
        camStartSize = cam.orthographicSize;

        offset = cam.transform.position - (player.transform.position);

        if (stageAboardButton != null)
        {
            stageAboardButton.SetActive(false);
        }
        if (loadingButton != null)
        {
            loadingButton.SetActive(false);
        }

        Color shine = Color.black;
        shine.a = 0.075f;

    }
    void sendPlayerToWalk(Vector3 point)
    {
        if ((bool)stageAboardButton)
            stageAboardButton.SetActive(false);

        currentSceneName = string.Empty;
    }
    void stopAndCheck()
    {
        // Snaps the vehicle to playerGoal and returns to idle before the pin checks for areas.
        currentPlayerVehicle.transform.position = playerGoal;
        mapState = MAPSTATE_IDDLE;
        currentPlayerVehicle.GetComponent<MapPlayerPin>().checkMapCollision();
    }

    /// <summary>
    /// Called by MapStageArea.activateMap. It moves the board button over the area and remembers
    /// the area's scene for loadMap.
    /// </summary>
    public void locationFound(MapStageArea mapStageArea)
    {
        stageAboardButton.SetActive(true);
        stageAboardButton.transform.position = mapStageArea.transform.position;
        stageAboardText.text = mapStageArea.stageName;
        currentSceneName = mapStageArea.sceneName;
    }

    /// <summary>
    /// Guarded by the base class's activated flag, which is cleared after the request so repeated
    /// clicks ask only once.
    /// </summary>
    public void loadMap()
    {
        if (!activated)
        {
            return;
        }
        main.askToLoadStage(currentSceneName);

        activated = false;
    }
    /// <summary>
    /// Each call with addValues burns one fuel unit and adds five travelTime units per second. The
    /// hour is the floor of travelTime modulo 24, and hours below 6 or above 18 are night.
    /// travelTime 50.7 gives hour 2, which is night; 18.9 gives hour 18, which is day.
    /// </summary>
    void updateTravelVars(bool addValues =true)
    {
        if (addValues)
        {
            GameData.playerFuel -= Time.deltaTime;
            GameData.travelTime += Time.deltaTime * 5f;
        }
        float day = GameData.travelTime % 24;
        int hour = Mathf.FloorToInt(day);
        bool isNight = (hour < 6 || hour > 18);
        string s = "Time: " + (hour) + "h\n";
        if (isNight)
        {
            s += "night";
        }
        else
        {
            s += "day";
        }
        s+="\nGAS: " + Mathf.FloorToInt(GameData.playerFuel);
        testText.text = s;
    }
    void calculateRandomEvents()
    {
        //randomEnemyChancePerSecond irá manipular o odd de de um evendo aleatorio para ser deflagrado
        randomCounter -= Time.deltaTime;
        // Rolls once per accumulated second rather than every frame.
        if (randomCounter < 0)
        {
            randomCounter = 1f;
            rollDiceForRandomEncounter();
        }
    }

    private void rollDiceForRandomEncounter()
    {

        // Unity's integer Random.Range excludes the upper bound, so this yields 0 through 100.
        int randomEnemy = Random.Range(0, 101);//100 + escala de dificuldade

        if (randomEnemy < randomEnemyChancePerSecond)
        {
            initRandonEncounter("randomEnemy");
        }
    }

    private void initRandonEncounter(string encounterType)
    {
        if (encounterType=="randomEnemy")
        {
            int isAmbushing = Random.Range(0, 101);
            // Values 76 to 100 (25 of 101) take the ambush branch; both branches show the
            // encounterAmbush data.
            if (isAmbushing > 75)
            {
                showAmbushWindow();
            }
            else
            {
                showEnemyEncounterWindow();
            }
        }
    }

    void haltToPopup()
    {
        state = STATE_WINDOW;
    }
    /// <summary>
    /// A null list only reports the location as gone. Otherwise at most one gift is drawn by
    /// weight: the roll walks the list, subtracting each weight until it falls below one. For
    /// weights 50, 30 and 20 with a roll of 65, the second item wins. Equipment also goes to
    /// GameData's inventory.
    /// </summary>
    void showRewardsScreen(List<MapEquipmentData> list)
    {
        sortedGifts = new List<ItemID>();
        state = STATE_WINDOW;
        string s = string.Empty;

        if (list == null)
        {
            s+= "This location is no more!";
        }
        else {
            s += "This location is no more!\nYour team found:\n";
            float range = 0;
            for (int i = 0; i < list.Count; i++)
            {
                range += list[i].percentage;
            }

            float rand = Random.Range(0, range);

            for (int i = 0; i < list.Count; i++)
            {
                if (rand < list[i].percentage)
                {
                    sortedGifts.Add(list[i].item);

                    s += list[i].item.name + " x" + list[i].item.quantity + "\n";
                    if (list[i].item.itemType == ItemID.ItemType.equipment)
                    {
                        //if is a equipment like vehicles or weapons, give to the primary inventory
                        GameData.addToInventory(list[i].item.gameObject);
                    }
                    break;
                }
                else
                {
                    rand -= list[i].percentage;
                }
            }
        }


        summaryScreenRef.gameObject.SetActive(true);
        summaryScreenRef.showText(s, "OK", string.Empty);
    }

    /// <summary>
    /// Returns to STATE_ON so Update resumes travel and node detection.
    /// </summary>
    public void closeSummaryScreen()
    {
        state = STATE_ON;
        summaryScreenRef.gameObject.SetActive(false);
    }

    private void showEnemyEncounterWindow()
    {
        showPopup(encounterAmbush);
    }
    private void showAmbushWindow()
    {
        showPopup(encounterAmbush);
    }
    void showPopup(EncounterData ed)
    {
        encounterData = ed;
        mapPopup.showText(ed.description, ed.option1, ed.option2);
    }
    void hidePopup()
    {
        mapPopup.hide();
        showingMapWindow = false;
    }

    GameCamera gc;
    GameCamera gcmap;

    GameObject currentLevelPrefab;
    void Update()
    {
        
        // While inactive the delay stays at 0.65 s, so each activation waits that long before
        // travel logic runs.
        if (!activated)
        {
            delay = 0.65f;
            return;
        }
        delay -= Time.deltaTime;
        if (delay > 0)
        {
            return;
            //delay is for the LOAD window fornt arrives, don't count.
        }
        // A pending vehicle swap completes only once the current vehicle stops driving. After
        // that, player and currentPlayerVehicle both point to the new vehicle.
        if (currentMission == MISSION_CHANGE_VEHICLE)
        {
            if (!currentPlayerVehicle.GetComponent<MouseCarControl>().isDriving())
            {
                //vehicle (mission done), start to follow!
                currentMission = MISSION_IDDLE;

                player = vehicleToChange;
                currentPlayerVehicle = vehicleToChange;
            }
        }

        if (state == STATE_ON)
        {
            if (currentPlayerVehicle.GetComponent<MouseCarControl>().isDriving())
            {
                updateTravelVars();
            }
            //if player isn't in movement, check around for locations
            currentMission = MISSION_IDDLE;
            // Looks for MapLeafNode colliders within 1.5 units; setting i to the array length ends
            // the loop at the first match.
            Collider[] colliders = Physics.OverlapSphere(currentPlayerVehicle.transform.position, 1.5f);
            int i = 0;
            MapLeafNode map;
            bool nodeFound =false;
            // With a node window open, the popup closes once no node is in range. Otherwise the
            // first node found becomes current, and its window opens only if that node is onLine.
            if (showingMapWindow)
            {
                for (; i < colliders.Length; i++)
                {
                    map = colliders[i].GetComponent<MapLeafNode>();
                    if (map != null)
                    {
                        nodeFound = true;
                        i = colliders.Length;
                    }
                }
                if (nodeFound == false)
                {
                    hidePopup();
                }
            }
            else
            {
                for (; i < colliders.Length; i++)
                {
                    map = colliders[i].GetComponent<MapLeafNode>();
                    if (map != null)
                    {
                        currentMapNode = map;
                        {
                            if (currentMapNode.onLine)
                                showMapNodeWindow();
                        }
                        i = colliders.Length;
                    }
                }
            }
        }
        else if (state == STATE_ONZOOM)
        {
            // Once the map camera's transition is over and the base camera has not switched yet,
            // the base camera takes over and the map camera object is disabled.
            if (!gcmap.onTransition && !gc.transitionSwitched)
            {
                //camera anim is done!
                gc.retakeFromTransition();
                gcmap.gameObject.SetActive(false);
            }
            // When the base camera's transition ends, the stored level is loaded. Moving to
            // STATE_LOADING keeps this from repeating.
            if (!gc.onTransition)
            {
                //if black screen fornt is 100%
                MainManager.loadScene(levelNameToLoad, false);
                state = STATE_LOADING;
            }
        }
        else if (state == STATE_BACK)
        {
            // Waits for the map camera's shader fade to reach zero and destroys the PlayerBase if
            // one exists. Travel resumes when the map camera's transition ends.
            if (gcmap.shaderLerp <= 0)
            {
                if (PlayerBase.instance != null)
                {
                    //destroy old base now :)
                    PlayerBase.selfDesctruct();
                    Debug.Log("Destroy old player base!");
                }
                if (!gcmap.onTransition)
                {
                    state = STATE_ON;
                    mapState = MAPSTATE_IDDLE;
                }
            }
                
        }
    }

    /// <summary>
    /// Builds the node popup text. It lists the node name, then the enemy power and its label when
    /// power is above zero (up to 1 Normal, up to 2 Difficult, up to 3 Hard, otherwise Very hard).
    /// Equipment and gift percentages and the money reward follow.
    /// </summary>
    private void showMapNodeWindow()
    {
        showingMapWindow = true;
        string info = currentMapNode.name;

        if (currentMapNode.currentPower > 0)
        {
            info += "\nEnemy Power: " + (currentMapNode.currentPower) + " ";
            if (currentMapNode.currentPower <= 1)
            {
                info += "(Normal)";
            }
            else if (currentMapNode.currentPower <= 2)
            {
                info += "(Difficult)";
            }
            else if (currentMapNode.currentPower <= 3)
            {
                info += "(Hard)";
            }
            else
            {
                info += "(Very hard)";
            }
        }

        info += "\n";
        info += "Enemy hardware: \n";
        for (int j = 0; j < currentMapNode.enemyEquipment.Length; j++)
        {
            info += currentMapNode.enemyEquipment[j].item.name + " - " + currentMapNode.enemyEquipment[j].percentage + "%\n";
        }
        info += "Rewards: \n";
        info += "$ "+currentMapNode.rewardMoney+"\n";
        for (int j = 0; j < currentMapNode.possibleGifts.Length; j++)
        {
            info += currentMapNode.possibleGifts[j].item.name + " - " + currentMapNode.possibleGifts[j].percentage + "%\n";
        }
        mapPopup.showText(info, "OK", "CANCEL");
    }

    /// <summary>
    /// After hiding the popup, the 0.5 s delay holds Update off before node detection can show a
    /// window again.
    /// </summary>
    public void ConfirmOption2()
    {
        hidePopup();
        delay = 0.5f;
    }

    public override void showWindow(ManagementSystem ms)
    {
        base.showWindow(ms);
        
    }
    public override void enableWindow()
    {
        base.enableWindow();
        delay = 0.5f;

    }

    /// <summary>
    /// Uses the same camera hand-off as loadNewStage, but targets the SquadManagement scene.
    /// </summary>
    public void goToSquadManagement()
    {
        //set vehicle 0 as default
        int vehicleID = 0;

        for (int i = 0; i < possibleVehicles.Length; i++)
        {
            if (currentPlayerVehicle == possibleVehicles[i])
            {
                vehicleID = i;
            }
        }

        //select level to night, if needed
        float day = GameData.travelTime % 24;
        int hour = Mathf.FloorToInt(day);
        bool isNight = (hour < 6 || hour > 18);

        GameData.isNight = isNight;

        mapState = MAPSTATE_LOADING;
        state = STATE_ONZOOM;
        // The base prefab comes from the pin. Its camera is aligned with the pin's facing, and it
        // transitions in while the map camera transitions out, with the audio listener moving to
        // it.
        currentLevelPrefab = currentPlayerVehicle.GetComponent<MapPlayerPin>().sceneBasePrefab;


        gc = currentLevelPrefab.GetComponent<GameCamera>();
        gcmap = cam.GetComponent<GameCamera>();

        gc.ChageRotFromVec(currentPlayerVehicle.GetComponent<MapPlayerPin>().getDir());

        gc.initTransition(true);
        gcmap.initTransition(false);

        gc.enableAudioListener(true);
        gcmap.enableAudioListener(false);

        currentLevelPrefab.SetActive(true);


        // Keeps the base prefab alive through the scene load that Update starts when the
        // transition ends.
        currentPlayerVehicle.GetComponent<MapPlayerPin>().initNewLevel("SquadManagement");

        levelNameToLoad = "SquadManagement";
    }
    public void ConfirmOption1()
    {
        GameData.difficultyLevel = currentMapNode.currentPower;
        hidePopup();
        loadNewStage();
    }

    /// <summary>
    /// Starts the zoom into the current node's level. It sets GameData.isNight, enters STATE_ONZOOM
    /// and stores levelName for Update to load.
    /// </summary>
    public void loadNewStage()
    {
        //set vehicle 0 as default
        int vehicleID = 0;

        for (int i = 0; i < possibleVehicles.Length; i++)
        {
            if (currentPlayerVehicle == possibleVehicles[i])
            {
                vehicleID = i;
            }
        }

        //select level to night, if needed
        float day = GameData.travelTime % 24;
        int hour = Mathf.FloorToInt(day);
        bool isNight = (hour < 6 || hour > 18);

        GameData.isNight = isNight;

        mapState = MAPSTATE_LOADING;
        state = STATE_ONZOOM;
        Debug.Log("init zoom");
        currentLevelPrefab = currentPlayerVehicle.GetComponent<MapPlayerPin>().sceneBasePrefab;

        gc = currentLevelPrefab.GetComponent<GameCamera>();
        gcmap = cam.GetComponent<GameCamera>();

        gc.ChageRotFromVec(currentPlayerVehicle.GetComponent<MapPlayerPin>().getDir());

        gc.initTransition(true);
        gcmap.initTransition(false);

        gc.enableAudioListener(true);
        gcmap.enableAudioListener(false);

        currentLevelPrefab.SetActive(true);


        currentPlayerVehicle.GetComponent<MapPlayerPin>().initNewLevel(currentMapNode.levelName);

        levelNameToLoad = currentMapNode.levelName;

    }


}
