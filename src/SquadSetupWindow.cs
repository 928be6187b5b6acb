/*
 * Drives the squad setup window, showing one of three screens at a time: squad editing,
 * consumables or turret placement. resetScreens runs before every switch; it hides all three,
 * destroys the tile markers and asks TurretSetup to confirm exit when leaving turret mode. init
 * opens the window and builds turret buttons when turrets are used; endSetup closes it, saves
 * turret data through PlayerBase and hands control back to SS_SquadSetup. Each frame, a
 * left-button release on a HUD object named Bg opens that soldier's editor, and the turret
 * buttons' placed and selected marks are refreshed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadSetupWindow : MonoBehaviour {
    public GameObject squadScreen;
    public GameObject consumableScreen;
    public GameObject turretsScreen;

    public static SquadSetupWindow instance;

    private bool usesTurret;
    private List<GameObject> turretOptions;
    /// <summary>
    /// Indexes into playerTurrets that refreshTurretButtons compares each turret against.
    /// </summary>
    private List<int> placedTurrets = new List<int>();
    private SS_SquadSetup squadSetupSS;
    public GameObject turretThumbRef;
    private List<GameObject> turretButtons = new List<GameObject>();

    /// <summary>
    /// when true, initializes the creation of new turret options(each once)
    /// </summary>
    private bool turretFirstTime = true;


    public GameObject showTile;
    /// <summary>
    /// Holds 0 until a screen is opened; resetScreens reads it to decide whether turret placement
    /// must be confirmed.
    /// </summary>
    private int state;
    private int STATE_ON;
    private int STATE_SQUAD = 1;
    private int STATE_TURRETS = 2;
    private int STATE_CONSUMABLES = 3;
    public Camera hudCamera;
    private List<GameObject> drewTiles = new List<GameObject>();

    public GameObject[] consumableButtons;
    public GameObject highlight;

    private void Awake()
    {
        // The first window to wake keeps the static reference that saveTurretData uses; every
        // window then hides itself until init is called.
        if (instance == null)
        {
            instance = this;
        }
        gameObject.SetActive(false);
    }

    internal void init(bool usesTurret)
    {
        this.usesTurret = usesTurret;

        gameObject.SetActive(true);

        resetScreens();

        if (usesTurret)
        {
            createTurretOptions();
        }
        else
        {
            turretThumbRef.SetActive(false);
        }
    }


    internal void SSCall(SS_SquadSetup squadSetup)
    {
        squadSetupSS = squadSetup;
    }

    public void endSetup()
    {
        // Resetting the flag makes the next init call run TurretSetup.init again. resetScreens
        // runs before deactivation, so confirmExit still runs if turret mode was open.
        turretFirstTime = true;
        resetScreens();
        gameObject.SetActive(false);
        saveTurretData();
        SS_SquadSetup.instance.endSetup();
    }

    private void createTurretOptions()
    {
        refreshTurretButtons();
    }

    private void refreshTurretButtons()
    {
        // TurretSetup.init runs once per setup session, not on every rebuild.
        if (turretFirstTime)
        {
            turretFirstTime = false;
            turretsScreen.GetComponent<TurretSetup>().init();
        }

        for (int i = 0; i < turretButtons.Count; i++)
        {
            Destroy(turretButtons[i].gameObject);
        }
        turretButtons.Clear();

        float move = 63f;
        int j = 0;
        for (int i = 0; i < GameData.instance.playerTurrets.Count; i++)
        {
            bool allowed = true;
            for (int k = 0; k < placedTurrets.Count; k++)
            {
                if (i == placedTurrets[k])
                {
                    allowed = false;
                }
            }

            GameObject instantiation = Instantiate<GameObject>(turretThumbRef);
            instantiation.transform.SetParent(turretThumbRef.transform.parent, false);
            instantiation.SetActive(true);
            turretButtons.Add(instantiation);
            ItemID itemId = GameData.instance.playerTurrets[i].GetComponent<ItemID>();
            // The flag holds the turret's index in playerTurrets.
            instantiation.GetComponent<ItemSlot>().flag = i;
            instantiation.GetComponent<ItemSlot>().updateValues(GameData.instance.playerTurrets[i], GameData.instance.playerTurrets[i].name, GameData.instance.playerTurrets[i].GetComponent<ItemID>().icon);
            instantiation.GetComponent<ItemSlot>().updateNoValues(itemId.name, "", itemId.icon);


            // Buttons fill columns of eight: j modulo 8 steps along y and j / 8 along x, 63 units
            // each, so j = 9 gets an offset of (63, 63).
            int index = j;
            while (index >= 8)
                index -= 8;
            instantiation.GetComponent<RectTransform>().anchoredPosition += new Vector2((j / 8) * move, move * index);

            j++;
        }
    }


    public void initTurretPlacement(ItemSlot clickedSlot)
    {
        resetScreens();
        
        // State is set after resetScreens, so switching from one turret placement to another still
        // confirms the previous one.
        state = STATE_TURRETS;
        turretsScreen.GetComponent<TurretSetup>().initWithTurret(clickedSlot);

        

        // One showTile marker per main tile, placed at the tile's world point, turned toward the
        // tilemap's forward, raised 0.2 along its own y and tipped 90 degrees about x. The markers
        // are kept in drewTiles so that resetScreens can destroy them.
        List<Tiledata> tiledata = PlayerBase.instance.getMainTiles();
        for (int i = 0; i < tiledata.Count; i++)
        {
            Vector3 pos = PlayerBase.instance.getMainTilemap().transform.TransformPoint(tiledata[i].vector3);
            GameObject go = Instantiate(showTile, pos, PlayerBase.instance.getMainTilemap().transform.rotation);
            go.transform.LookAt(pos + PlayerBase.instance.getMainTilemap().transform.forward);
            go.transform.Translate(0,0.2f,0);
            go.transform.Rotate(90, 0, 0);
            drewTiles.Add(go);
        }
    }

    
    // Update is called once per frame
    void Update ()
    {
        updateClickOnGameHud();

        updateTurretButtons();
    }

    public static void saveTurretData()
    {
        instance.updateTurretGameData();
    }

    private void updateTurretGameData()
    {
        PlayerBase.saveTurretData();
    }

    private void updateTurretButtons()
    {
        for (int i = 0; i < turretButtons.Count; i++)
        {
            turretButtons[i].GetComponent<ItemSlotSigns>().activateSign1(turretsScreen.GetComponent<TurretSetup>().isPlaced(i));
            turretButtons[i].GetComponent<ItemSlotSigns>().activateSign2(turretsScreen.GetComponent<TurretSetup>().currentTurretIndex == i);
        }
    }

    private void updateClickOnGameHud()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = hudCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Casts up to 3000 units, hitting only the HUD layer through the bit mask 1 <<
            // layerHud.
            if (Physics.Raycast(ray, out hit, 3000, 1 << LayerData.layerHud))
            {
                if (hit.transform.name == "Bg")
                {
                    initSoldierEdit(hit.transform.gameObject);
                }
            }
        }
    }

    private void initSoldierEdit(GameObject panelBg)
    {
        resetScreens();
        openSquadWindow(panelBg.GetComponent<SoldierRef>().index);
        DutyCommando soldier = panelBg.GetComponent<SoldierRef>().soldier;

        state = STATE_SQUAD;
    }

    private void resetScreens()
    {
        highlight.SetActive(false);


        for (int i = 0; i < drewTiles.Count; i++)
        {
            // Markers that were already destroyed elsewhere compare equal to null and are skipped.
            if (drewTiles[i] != null)
            {
                Destroy(drewTiles[i].gameObject);
            }
        }
        drewTiles.Clear();

        // Turret mode is confirmed only when leaving it; state itself is left for the caller to
        // set.
        if (state == STATE_TURRETS)
        {
            turretsScreen.GetComponent<TurretSetup>().confirmExit();
        }


        squadScreen.SetActive(false);
        consumableScreen.SetActive(false);
        turretsScreen.SetActive(false);
    }

    private void openSquadWindow(int index)
    {
        squadScreen.SetActive(true);
        state = STATE_SQUAD;
        squadScreen.GetComponent<SquadSetup_SquadScreen>().openWithSoldierNo(index);
    }


    public void initConsumableSelection(int slotIndex)
    {
        initConsumableEdit();
        highlight.SetActive(true);
        // Moves the highlight onto the chosen consumable button; slotIndex must be a valid index
        // into consumableButtons.
        highlight.transform.position = consumableButtons[slotIndex].transform.position;
        consumableScreen.GetComponent<SquadSetup_Consumables>().init(slotIndex);

    }

    private void initConsumableEdit()
    {
        resetScreens();
        consumableScreen.SetActive(true);
        state = STATE_CONSUMABLES;
    }
}
