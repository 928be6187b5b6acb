/*
 * Keeps the player's mobile base as a singleton, `instance`, which `initAsMain` sets. Static
 * helpers use it to reach the base's tilemap, boids, aboard sections, deploy zones and commando
 * points. `initPlayerBase` fills `playerMainTiles` with the main tilemap's tiles that have a
 * `turretMap` entry, and the nearest-tile and random-position queries search that list in the
 * tilemap's local space. `Update` runs only on the main instance and drives a ground-stage state
 * machine: `GS_GOAWAY` pushes the vehicle away with rising speed for a set time, and
 * `GS_INIT_RESCUE` eases it to a rescue point and then switches to `GS_WAIT_RESCUE`. Commando
 * queries and orders are forwarded to the `CommandoInOutRoutines` component cached in `Awake`.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerBase : MonoBehaviour
{
    public enum TerrainType { Desert, Water, Swamp }

    public TerrainType terrainType;

    /// <summary>
    /// Holds one of the `ST_` constants or 0; `endSetup` sets `ST_CLOSING` and `squadIsReadyToGo`
    /// sets 0.
    /// </summary>
    private int state = 0;
    /// <summary>
    /// Phase flag for `releaseAnotherSoldier`: false means the next call creates the current
    /// commando, true means the next call sends it to its stay point and moves on.
    /// </summary>
    private bool sentToPos = false;
    private float interval = 0;
    /// <summary>
    /// Set by `initAsMain`; `Start` and `Update` do work only on the object equal to it, and most
    /// static helpers dereference it, so they need it set first.
    /// </summary>
    public static PlayerBase instance;

    public TilemapData tilemap;
    public GameObject vehicleObject;
    public List<Collider> tilemapLinkPoints;
    public GameObject stepAreaObject;
    /// <summary>
    /// The external tilemap last passed to `attachBaseToTilemap`, kept so `reSampleTilemap` and
    /// `LateHeightCheck` can refresh its ground again later.
    /// </summary>
    private TilemapData tilemapToRecheck;
    private EnemyHQ enemyHQ;

    public Vector3 currentDirection;
    public float currentSpeed;

    public Boid[] baseBoids;
    public AboardSection[] aboardSections;
    private int currentSoldierToDrop;
    /// <summary>
    /// Filled by `initPlayerBase`; each tile's `vector3` is in the base tilemap's local space,
    /// which is why the queries convert positions with the tilemap transform.
    /// </summary>
    internal List<Tiledata> playerMainTiles;
    public GameObject[] dropPoints;
    public GameObject[] parachuteDepoyPositions;
    public BoxCollider frontDeployZone;
    public BoxCollider backDeployZone;
    internal Vector3 targetPos;


    internal bool drawFreeTiles = false;
    public GameObject centerJumpRef;
    internal GameCamera gameCamera;
    private CommandoInOutRoutines commInOutRoutines;

    public GameObject commandoSpawnPoint;
    public GameObject[] commandoDropPoint;

    private Vector3 groundStageVehicleRescuePoint;

    private List<InstalledTurretData> installedCopy;

    /// <summary>
    /// Shows the step area, assigns the external tilemap to the base and links the two both ways,
    /// then refreshes the external ground; `enableCombatMode(false)` is the counterpart that
    /// unlinks and hides the step area.
    /// </summary>
    internal void attachBaseToTilemap(TilemapData tilemap)
    {
        if (stepAreaObject != null)
        {
            stepAreaObject.SetActive(true);
        }

        tilemap.assignToPlayerBase(this.tilemap);
        this.tilemap.linkTilemap(tilemap);
        tilemapToRecheck = tilemap;
        tilemap.refreshLocationGround();
    }

    public static void reSampleTilemap()
    {
        instance.tilemapToRecheck.refreshLocationGround();
    }

    public void LateHeightCheck()
    {
        Vector3 p = tilemap.transform.position;

        tilemapToRecheck.refreshLocationGround();
        // Runs after the linked tilemap's ground refresh, so the base's `"_VehicleExitTiles"`
        // group is resampled against the updated ground.
        tilemap.resampleTileGroupHeight("_VehicleExitTiles");
    }

    internal void resetBoids()
    {
        for (int a = 0; a < baseBoids.Length; a++)
        {
            baseBoids[a].reset();
        }
    }

    /// <summary>
    /// Copies the `EnemyHQ` found in `Awake` onto the base tilemap before marking it as the current
    /// main enemy HQ.
    /// </summary>
    internal static void setEnemyHqBaseInhouse()
    {
        instance.tilemap.enemyHQ = instance.enemyHQ;
        instance.enemyHQ.signAsCurrentMainEnemyHQ();
    }

    internal static void GroundStage_GoAway()
    {
        instance.groundStage_GoAway();
    }

    internal static void setCommandosOut()
    {
        instance.commInOutRoutines.releaseCommandosForInspection();
    }

    /// <summary>
    /// `GS_IDDLE` is left at its default 0, and so is `groundStageState`, so the base starts idle.
    /// </summary>
    private int GS_IDDLE;
    private int GS_GOAWAY = 1;
    private int groundStageState;
    private float gssInterval;
    private float gssAwaySpeed = 5f;

    /// <summary>
    /// Starts the drive-away for 4 seconds at speed 2, which `Update` raises by 5 per second.
    /// Example: after 4 s the speed is about 22, and the vehicle has moved about 2·4 + 0.5·5·16 =
    /// 48 units along `currentDirection`, scaled by its length.
    /// </summary>
    private void groundStage_GoAway()
    {
        groundStageState = GS_GOAWAY;
        gssInterval = 4;
        gssAwaySpeed = 2f;
    }

    private int GS_INIT_RESCUE = 2;
    private int GS_WAIT_RESCUE = 3;
    private int GS_GETOUT_RESCUE = 4;

    internal static bool commandosAreIddleAndReady()
    {
        return instance.commInOutRoutines.commandosAreIddleAndReady();
    }

    private int ST_INTRO = 1;
    private int ST_ON = 2;
    private int ST_ON_SETUP = 3;
    private int ST_CLOSING = 4;

    /// <summary>
    /// Filled by enemies through `registerEnemyPlantedBomb`; `getPlantedBombList` returns this same
    /// list object, so callers see later additions.
    /// </summary>
    List<GameObject> plantedBombs = new List<GameObject>();

    public static List<GameObject> getPlantedBombList()
    {
        return instance.plantedBombs;
    }

    internal static void registerEnemyPlantedBomb(GameObject bomb)
    {
        // Bombs registered while no base instance exists are dropped.
        if(instance != null)
        {
            instance.plantedBombs.Add(bomb);
        }
    }

    internal static bool commandosAreInside()
    {
        return instance.commInOutRoutines.commandosAreInside();
    }

    public List<Tiledata> getMainTiles()
    {
        return playerMainTiles;
    }

    internal static bool commandosAreDown()
    {
        return instance.commInOutRoutines.commandosAreDown();
    }

    /// <summary>
    /// Counts the commando slots that hold a commando and, among them, those whose `tilemapData` is
    /// the base tilemap. Example: 3 filled slots with 2 aboard give false; with no commandos it
    /// returns false rather than true.
    /// </summary>
    public bool allCommandosAreHere()
    {
        int onBase = 0;
        int tot = 0;
        for (int a = 0; a < CommandoControl.instance.comandos.Length; a++)
        {
            if (CommandoControl.getComando(a) != null)
            {
                tot++;
                if (CommandoControl.getComando(a).tilemapData == this.tilemap)
                {
                    onBase++;
                }
            }
        }
        if(tot == 0)
        {
            return false;
        }
        return onBase>= tot;
    }

    /// <summary>
    /// Takes the direction from `MapPlayerVehicle.getRoadCombatDir`, not from the
    /// `currentDirection` field.
    /// </summary>
    internal static Vector3 getCurrentDirection()
    {
        return MapPlayerVehicle.getRoadCombatDir();
    }

    internal static float getCurrentSpeed()
    {
        return instance.currentSpeed;
    }

    /// <summary>
    /// Ranks boids by centre distance minus radius, so it finds the nearest surface. Example: a
    /// boid 10 away with radius 4 scores 6 and beats one 7 away with radius 0; a position inside a
    /// boid gives a negative score.
    /// </summary>
    internal static Boid getNearestBoid(Vector3 position)
    {
        int index = -1;
        float minDist = 100000000f;
        for (int a = 0; a < instance.baseBoids.Length; a++)
        {
            float dis = Vector3.Distance(position, instance.baseBoids[a].transform.position);
            dis -= instance.baseBoids[a].radius;
            if(dis < minDist)
            {
                minDist = dis;
                index = a;
            }
        }
        return instance.baseBoids[index];
    }

    /// <summary>
    /// Same search as `getNearestBoid`, but it returns the score; a negative value means the
    /// position lies inside that boid's radius.
    /// </summary>
    internal static float getNearestBoidDis(Vector3 position)
    {
        int index = -1;
        float minDist = 100000000f;
        for (int a = 0; a < instance.baseBoids.Length; a++)
        {
            float dis = Vector3.Distance(position, instance.baseBoids[a].transform.position);
            dis -= instance.baseBoids[a].radius;
            if (dis < minDist)
            {
                minDist = dis;
                index = a;
            }
        }
        return minDist;
    }

    internal static void setCurrentSpeed(float value)
    {
        instance.currentSpeed = value;
    }

    internal static void enableCombatMode(bool enable)
    {
        // Only disabling has an effect: it unlinks the tilemaps, hides the step area and resamples
        // the exit-tile heights; passing true changes nothing.
        if(enable == false)
        {
            instance.tilemap.unlinkTilemaps();
            if(instance.stepAreaObject != null)
            {
                instance.stepAreaObject.SetActive(false);
            }
            instance.tilemap.resampleTileGroupHeight("_VehicleExitTiles");
        }
    }

    internal static void sendSoldiersToEnterVehicle()
    {
        instance.commInOutRoutines.sendSoldiersToEnterVehicle();
    }

    internal static GameCamera getGameCamera()
    {
        return instance.GetComponent<GameCamera>();
    }

    internal static void enableDrawOfFreeTiles(bool enable)
    {
        instance.drawFreeTiles = enable;
    }

    internal static Vector3 getEscapeJumpCenter()
    {
        return instance.centerJumpRef.transform.position;
    }

    public static void moveCameraTo(Vector3 newPos)
    {
        Debug.Log("out of use, deprecated");
        getGameCamera().lerpTo(newPos);
    }

    /// <summary>
    /// The static commando helpers forward to `commInOutRoutines`, so `CommandoInOutRoutines` has
    /// to sit on this same GameObject.
    /// </summary>
    void Awake()
    {
        enemyHQ = GetComponent<EnemyHQ>();
        commInOutRoutines = GetComponent<CommandoInOutRoutines>();
    }

    internal static Vector3 getCommandoStayPoint(int currentSoldierToDrop)
    {
        return instance.commandoDropPoint[currentSoldierToDrop].transform.position;
    }

    internal static Vector3 getCommandoSpawnPoint()
    {
        // Returns the spawn point's local position; `releaseAnotherSoldier` passes this value to
        // `createCommandoFromPlayerData`.
        return instance.commandoSpawnPoint.transform.localPosition;
    }

    internal static Vector3 getCommandoSpawnDownDir()
    {
        return -instance.commandoSpawnPoint.transform.up;
    }

    void Start()
    {
        // Only the object already set as `instance` initializes here; `initAsMain` initializes the
        // others when they become main.
        if (instance == this)
        {
            initPlayerBase();
        }
    }

    /// <summary>
    /// Tiles are matched by index between `tilemap.tilemap` and `tilemap.turretMap`, so `turretMap`
    /// must be at least as long as `tilemap`; each call rebuilds the list from scratch.
    /// </summary>
    public void  initPlayerBase()
    {
        playerMainTiles = new List<Tiledata>();
        tilemap = getMainTilemap();
        for (int a = 0; a < tilemap.tilemap.Length; a++)
        {
            if (tilemap.turretMap[a] != null)
            {
                playerMainTiles.Add(tilemap.tilemap[a]);
            }
        }
    }

    internal void initAsMain(MapPlayerVehicle mapPlayerVehicle)
    {
        instance = this;
        initPlayerBase();
    }

    internal static void initGroundStageRescue(GameObject vehicleRescueStartPos, GameObject vehicleRescueTargetPos)
    {
        instance.initGroundStageRescueObj(vehicleRescueStartPos, vehicleRescueTargetPos);
    }

    /// <summary>
    /// Moves the vehicle to the start point at its current height, and flattens the target to that
    /// height, so the later `Lerp` in `Update` moves it only horizontally.
    /// </summary>
    private void initGroundStageRescueObj(GameObject vehicleRescueStartPos, GameObject vehicleRescueTargetPos)
    {
        Vector3 pos = vehicleRescueStartPos.transform.position;

        pos.y = vehicleObject.transform.position.y;

        vehicleObject.transform.position = pos;
        groundStageState = GS_INIT_RESCUE;

        groundStageVehicleRescuePoint = vehicleRescueTargetPos.transform.position;
        groundStageVehicleRescuePoint.y = pos.y;
    }

    internal static void sendCommandosToCombatHell()
    {
        instance.commInOutRoutines.initCommandosToCombat();
    }

    public static bool groundStageRescueIsReady()
    {
        return instance.groundStageState == instance.GS_WAIT_RESCUE;
    }

    void Update()
    {
        if (instance != this)
        {
            return;
        }
        if(groundStageState == GS_GOAWAY)
        {
            vehicleObject.transform.position += currentDirection * Time.deltaTime * gssAwaySpeed;
            gssAwaySpeed += Time.deltaTime * 5f;
            gssInterval -= Time.deltaTime;
            if(gssInterval < 0)
            {
                groundStageState = GS_IDDLE;
            }
        }
        else if (groundStageState == GS_INIT_RESCUE)
        {
            // A `Lerp` factor of `deltaTime` covers a fixed fraction of the remaining gap each
            // frame, about 1.7% at 60 fps, so the vehicle slows as it nears the target. The 1.5
            // threshold ends the approach, because the gap itself never quite reaches zero.
            vehicleObject.transform.position = Vector3.Lerp(vehicleObject.transform.position, groundStageVehicleRescuePoint, Time.deltaTime);
            if(Vector3.Distance(vehicleObject.transform.position, groundStageVehicleRescuePoint) < 1.5f)
            {
                groundStageState = GS_WAIT_RESCUE;
            }
        }
        
        // Enabled through `enableDrawOfFreeTiles`; it draws every main tile each frame with
        // `drawGLTile`.
        if (drawFreeTiles)
        {
            for (int a = 0; a < playerMainTiles.Count; a++)
            {
                tilemap.drawGLTile(playerMainTiles[a]);
            }
        }

    }


    internal void endSetup()
    {
        state = ST_CLOSING;
    }

    private void squadIsReadyToGo()
    {
        state = 0;
    }

    /// <summary>
    /// Takes two calls per soldier: the first creates the commando at the spawn point, the second
    /// sends it to `commandoDropPoint[index]` and advances. It returns true after the second call
    /// for the fourth soldier, that is on the eighth call, so at least four drop points are needed.
    /// </summary>
    private bool releaseAnotherSoldier()
    {
        if (!sentToPos)
        {
            CommandoControl.instance.createCommandoFromPlayerData(currentSoldierToDrop, getCommandoSpawnPoint());
            sentToPos = true;
        }
        else
        {
            CommandoControl.instance.sendCommandoToPos(currentSoldierToDrop, getCommandoStayPoint(currentSoldierToDrop));
            currentSoldierToDrop++;
            sentToPos = false;
        }
        return currentSoldierToDrop >= 4;
    }

    internal TilemapData getMainTilemap()
    {
        return tilemap;
    }

    /// <summary>
    /// Plants the soldier on a boid through the tilemap, then takes `StageManag`'s nearest drop
    /// point and shifts x and z by `RU.Range` values bounded by plus or minus half of that point's
    /// local scale.
    /// </summary>
    internal static Vector3 aboardSoldierToNearestPoint(BaseSoldier soldier)
    {
        instance.tilemap.plantSoldierOnBoid(soldier);
        GameObject place = StageManag.getNearestDropPoint(soldier.transform.position);
        Vector3 pos = place.transform.position;
        pos.x += RU.Range(-place.transform.localScale.x / 2f, place.transform.localScale.x / 2f);
        pos.z += RU.Range(-place.transform.localScale.z / 2f, place.transform.localScale.z / 2f);
        return pos;
    }

    internal void applyDamageToAboardedBoids(float damage)
    {
        tilemap.applyDamageToAboardedBoids(damage);
    }

    internal static void setBaseTilemapData(TilemapData tilemap)
    {
        instance.tilemap = tilemap;
    }

    internal static Vector3 getRandomAvailablePlayerPos()
    {
        // `RU.Range` gives an index over `playerMainTiles`, and the chosen tile's local `vector3`
        // is converted to world space.
        int index = RU.Range(0, instance.playerMainTiles.Count);
        return instance.tilemap.transform.TransformPoint(instance.playerMainTiles[index].vector3);
    }

    internal static Vector3 getNearestEscapeRoute(Vector3 position)
    {
        Debug.Log("get nearest escape route was called. this function is fucked up");
        return Vector3.zero;
    }

    internal static void saveTurretData()
    {
        Debug.Log("we're not saving data here anymore");
    }

    /// <summary>
    /// Compares distances to the first node of each aboard section's path and returns that node's
    /// GameObject; returns null when no base instance exists.
    /// </summary>
    internal static GameObject getNearestBaseGOPoint(Vector3 position)
    {
        if (instance == null)
        {
            return null;

        }
        float dist = 9999f;
        int cp = 9999;
        for (int a = 0; a < instance.aboardSections.Length; a++)
        {
            float s = Vector3.Distance(position, instance.aboardSections[a].path[0].transform.position);
            if (dist > s)
            {
                dist = s;
                cp = a;
            }
        }
        return instance.aboardSections[cp].path[0].gameObject;
    }

    internal static GameObject getPlayerBase()
    {
        return instance.vehicleObject;
    }

    internal static void selfDesctruct()
    {
        Destroy(instance.gameObject);
    }

    internal static Tiledata getNearestFreeTile(Vector3 globalPos)
    {
        return getNearestFreeTile(globalPos, 99999f);
    }

    /// <summary>
    /// Searches in the tilemap's local space because tile positions are local. The nearest tile is
    /// returned only if it lies within `minDisTo`, otherwise null; the one-argument overload passes
    /// 99999, so practically any nearest tile qualifies.
    /// </summary>
    internal static Tiledata getNearestFreeTile(Vector3 globalPos, float minDisTo)
    {
        Vector3 locSpace = instance.tilemap.transform.InverseTransformPoint(globalPos);

        float minDist = 99999f;
        int index = 0;
        for (int a = 0; a < instance.playerMainTiles.Count; a++)
        {
            float dis = Vector3.Distance(locSpace, instance.playerMainTiles[a].vector3);
            if (dis < minDist)
            {
                minDist = dis;
                index = a;
            }
        }
        if(minDist <= minDisTo)
        {
            return instance.playerMainTiles[index];
        }
        return null;
    }

    /// <summary>
    /// Instance version of `getNearestFreeTile`; it first rebuilds the tile list when it is missing
    /// or empty, so it works before `Start` has run.
    /// </summary>
    internal Tiledata getNearestFreeTileL(Vector3 globalPos, float minDisTo)
    {
        if (playerMainTiles == null || playerMainTiles.Count <= 0)
        {
            initPlayerBase();
        }

        Vector3 locSpace = tilemap.transform.InverseTransformPoint(globalPos);

        float minDist = 99999f;
        int index = 0;
        for (int a = 0; a < playerMainTiles.Count; a++)
        {
            float dis = Vector3.Distance(locSpace, playerMainTiles[a].vector3);
            if (dis < minDist)
            {
                minDist = dis;
                index = a;
            }
        }
        if (minDist <= minDisTo)
        {
            return playerMainTiles[index];
        }
        return null;
    }

    internal static BoxCollider getSpawnCollider(bool frontalAttack)
    {
        if (frontalAttack)
        {
            return instance.frontDeployZone;
        }
        return instance.backDeployZone;
    }

    internal static AboardSection getRandomAboardSection()
    {
        // The integer `Random.Range` excludes its upper bound, so the index covers every section.
        int a = Random.Range(0, instance.aboardSections.Length);
        return instance.aboardSections[a];
    }

    internal static AboardSection getNearestAboardSection(Vector3 position)
    {
        return instance.getNearestAboardSect(position);
    }

    /// <summary>
    /// Compares the sections' own transform positions, unlike `getNearestBaseGOPoint`, which uses
    /// each `path[0]`; on a tie the earlier section wins.
    /// </summary>
    internal AboardSection getNearestAboardSect(Vector3 position)
    {
        float dist = 5000000f;
        int index = 0;
        for (int a = 0; a < aboardSections.Length; a++)
        {
            Vector3 dif = (aboardSections[a].transform.position - position);
            if (dif.magnitude < dist)
            {
                index = a;
                dist = dif.magnitude;
            }
        }
        return aboardSections[index];
    }

}
