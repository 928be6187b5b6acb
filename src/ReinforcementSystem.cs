/*
 * Spawns enemy reinforcements for the parent Location once initAmbush starts it. While triggered,
 * it waits each frame until the location is online, has received roads and has alarms left, then
 * counts down an interval. When the interval runs out, it either sends transport vehicles whose
 * troops fill the gap up to maxAliveSoldiers, or spawns one ambusher directly if there is room.
 * setRatio scales the squad and soldier limits, and getNodeAndPath builds the route a transport
 * drives.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReinforcementSystem : MonoBehaviour {
    GameObject transportVehicleGround;
    GameObject transportVehicleWater;
    public ParkingSystem parkingSystem;
    public GameObject[] ambushers;
    public StageHitArea ambushStageHitArea;
    public GameObject ambushSpawnPoint;
    List<GameObject> soldiers = new List<GameObject>();
    public Transform reinforcementSpawnRefPos;
    /// <summary>
    /// Awake stores these starting values so that setRatio always scales from them, never from an
    /// already scaled value.
    /// </summary>
    private int squadSize = 3;
    private int maxAliveSoldiers = 3;
    public float squadInterval = 0.9f;
    public GameObject vehicleCenterSeekPoint;
    public List<GameObject> waypoints;
    private int maxAliveSoldiersStart;
    private int squadSizeStart;
    private int squadMax;
    
    private float ratio = 1;
    List<TroopTransport> transportInboud = new List<TroopTransport>();
    /// <summary>
    /// Chooses between delivery by vehicle and direct spawning, both in Update and in
    /// createANewAmbusher.
    /// </summary>
    private bool usesTransportVehicle = true;
    internal bool ambushTriggered;
    private bool alarmIsPlaying;
    public float troopInterval = 0.4f;
    /// <summary>
    /// Distance along the road direction used in getNodeAndPath.
    /// </summary>
    private float enemyDisFromGoal = 200;
    public AboardSection aboardSection;
    private TilemapData tilemapToPlantOn;
    
    /// <summary>
    /// Needs a Location on the parent object and a TilemapData on this object.
    /// </summary>
    private void Awake() {
        location = transform.parent.gameObject.GetComponent<Location>();
        tilemapToPlantOn = GetComponent<TilemapData>();
        squadSizeStart = squadSize;
        maxAliveSoldiersStart = maxAliveSoldiers;
        squadMax = squadSize;
        
    }

    public float getRatio() {
        return ratio;
    }

    /// <summary>
    /// For example, ratio 2 gives squadMax 6 and maxAliveSoldiers 6. Ratio 0.5 gives
    /// RoundToInt(1.5) = 2 for both. The system then hands itself to its location.
    /// </summary>
    internal void setRatio(float newRatio) {
        squadMax = Mathf.RoundToInt(squadSizeStart * newRatio);
        ratio = newRatio;
        maxAliveSoldiers = Mathf.RoundToInt(maxAliveSoldiersStart * newRatio);
        location.getReinforcementSystem(this);       
        Debug.Log(location.name + "ratio: " + newRatio + " squad max: " + squadMax+" max alive soldiers: "+maxAliveSoldiers);

    }

    private void Update() {
        if (ambushTriggered) {
           
            // Spawning pauses, and the alarm flag clears, whenever the location is offline, has no
            // roads yet or has no alarms left.
            if (!location.onLine || !location.receivedRoads || location.alarms <= 0) {
                if (alarmIsPlaying) {
                    alarmIsPlaying = false;
                }
                return;
            }

            if (!alarmIsPlaying) {
                alarmIsPlaying = true;
            }

            // The countdown only runs while these conditions hold. initAmbush sets it to 4, so the
            // first wave comes about 4 seconds of open time after the ambush starts.
            interval -= Time.deltaTime;

            if (interval < 0) {
                // squadSize drops by one on each expiry while it is 0 or more. Once it goes
                // negative, it refills to squadMax with the shorter troopInterval. In vehicle mode
                // the interval is overwritten with squadInterval right after.
                if (squadSize >= 0) {
                        interval = squadInterval;
                        squadSize--;
                   
                } else {
                    interval = troopInterval;
                    squadSize = squadMax;
                }
                if (usesTransportVehicle) {

                    createANewTransportVehicle();
                    interval = squadInterval;
                    // Destroyed soldiers compare equal to null. Pruning from the end keeps
                    // RemoveAt from skipping entries, so the next wave's gap counts only live
                    // soldiers.
                    for (int i = soldiers.Count - 1; i >= 0; i--) {
                        if (soldiers[i] == null) {
                            soldiers.RemoveAt(i);
                        }
                    }

                } else {

                    
                    // Direct mode spawns one soldier per expiry while below the cap, and otherwise
                    // waits squadInterval and prunes.
                    if (soldiers.Count < maxAliveSoldiers) {
                        createANewAmbusher();
                    }
                    else {
                        interval = squadInterval;
                        for (int i = soldiers.Count - 1; i >= 0; i--) {
                            if (soldiers[i] == null) {
                                soldiers.RemoveAt(i);
                            }
                        }
                    }

                }
            }
            
        }
    }

    /// <summary>
    /// Picks the prefab from the terrain of the route's end node, which is the location's own node.
    /// It then sends one vehicle per four missing soldiers, rounded up. For example, a gap of 6
    /// gives 1.5, so the loop runs twice with 4 and then 2 troops. A gap of 0 or less sends no
    /// vehicle.
    /// </summary>
    private void createANewTransportVehicle() {
        ReinforcementDriveData path = getNodeAndPath();

        GameObject transportPrefab = null;
        if (path.roadNodeEnd.terrainKind == RoadNode.TerrainKind.Ground) {
            transportPrefab = EnemyHardware.instance.reiforcementVehicle_ground;
        } else if (path.roadNodeEnd.terrainKind == RoadNode.TerrainKind.Water) {
            transportPrefab = EnemyHardware.instance.reiforcementVehicle_water;
        }
        
        int memberCount = maxAliveSoldiers - soldiers.Count;
        float transCount = memberCount / 4f;
        while (transCount > 0) {
            transCount--;

            int memberAllowed = 0;
            if (memberCount >= 4) {
                memberAllowed = 4;
            } else {
                memberAllowed = memberCount;
            }
            memberCount -= memberAllowed;
            GameObject go = Instantiate(transportPrefab);

            TroopTransport transport = go.GetComponent<TroopTransport>();
            transport.getRDriveData(path);
            if (reinforcementSpawnRefPos != null) {
                // Vehicles appear near the reference point, offset by -2 to 1 on x and z because
                // the integer range excludes 2, and face this object.
                transport.transform.position = reinforcementSpawnRefPos.position + Vector3.right * RU.Range(-2, 2) + Vector3.forward * RU.Range(-2, 2);
                transport.transform.LookAt(transform.position);
            }


            for (int i = 0; i < memberAllowed; i++) {
                // Each troop is also added to soldiers, so it counts toward the cap.
                transport.addTroop(createANewAmbusher());
            }
        }
    }
   

    /// <summary>
    /// Picks ambusher prefabs round-robin, has the location arm each one and gives it the
    /// waypoints. In direct mode it also places the soldier at ambushSpawnPoint and boards it onto
    /// aboardSection if one is set.
    /// </summary>
    private GameObject createANewAmbusher() {
        GameObject ambusher = Instantiate(ambushers[ambusherIndex]);
        soldiers.Add(ambusher);

        Enemy_BasePatrol patrol = ambusher.GetComponent<Enemy_BasePatrol>();
        patrol.dropParachuteItemOnly = false;
        location.armSoldier(patrol);
        
        if (!usesTransportVehicle) {
            tilemapToPlantOn.plantSoldierOnBoid(patrol);
            ambusher.transform.position = ambushSpawnPoint.transform.position;
            if (aboardSection != null) {
                aboardSection.aboardThis(patrol, false);
            }
        }

        

        patrol.getPatrolPoints(waypoints); //gets its orders

        ambusherIndex++;
        if (ambusherIndex >= ambushers.Length) {
            ambusherIndex = 0;
        }
        
        return ambusher;
    }

    float interval;
    int ambusherIndex;
    public void initAmbush() {
        interval = 4;
        ambushTriggered = true;
        Debug.Log("ratio: " + ratio + " squad max: " + squadMax + " max alive soldiers: " + maxAliveSoldiers);

    }

    void Start() {

        Invoke("LateStart", 0.5f);
        
    }

    public GameObject[] boidsToPark;
    public GameObject centerRef;
    public void LateStart() {
        lateStartFired = true;
    }

    bool lateStartFired;
    /// <summary>
    /// Picks a random road connection of the location's node. If that connection ends at the
    /// location, the route runs backward from its exitNode; otherwise it starts from its endNode.
    /// When the location has no road node, the message is logged and the next call then throws
    /// NullReferenceException.
    /// </summary>
    public ReinforcementDriveData getNodeAndPath() {
        if (!lateStartFired) {
            LateStart();
        }

        RoadNode locationNode = location.getRoadNode();
        if (locationNode == null) {
            Debug.Log("location " + location.name + " is not attached to any road node");
        }

        RoadNodeConnection roadConn = locationNode.getRandomConnectedNode();
        bool goForward= true;
        if (roadConn.endNode == locationNode) {
            goForward = false;
        }
        
        RoadNode farNode;

        if (!goForward) {
            farNode = roadConn.exitNode;
        } else {
            farNode = roadConn.endNode;
        }
        
        PlayerParkingData parkingArea = location.getNearestParkingFrom(locationNode.transform.position);

        Vector3 tStartPos = locationNode.transform.position;
        Vector3 tEndPos = farNode.transform.position;



        Vector3 tDirection = tStartPos - tEndPos;
        tDirection.Normalize();

        tDirection *= enemyDisFromGoal;

        Vector3 addpos = tStartPos + tDirection;

        // The far node is passed as the route start and the location node as its end. The parking
        // position is converted from the location's local space to world space.
        return new ReinforcementDriveData(farNode, locationNode, goForward, roadConn, parkingArea, location.transform.TransformPoint(parkingArea.parkPos),location);
    }

    public bool hasOrigin() {
        return originBoid != null;
    }

    public GameObject originBoid;
    private Location location;
    private float reinforcementStrength;
    public Vector3 getOrigin() {
        return originBoid.transform.position;
    }

    /// <summary>
    /// Does a linear search for the closest boid. An empty array throws, and if nothing is closer
    /// than 500000 units, the first boid is returned.
    /// </summary>
    internal GameObject getNearestParkingBoid(Vector3 position) {
        float minimum = 500000;
        int newIndex=0;

        

        for (int i = 0; i < boidsToPark.Length; i++)
        {
            Vector3 dir = boidsToPark[i].transform.position - position;
            if (dir.magnitude < minimum) {
                newIndex = i;
                minimum = dir.magnitude;
            }

        } 



        return boidsToPark[newIndex].gameObject;
    }

    internal void setReinforcementPower(float currentReinforcementPower) {
         reinforcementStrength = currentReinforcementPower;
        // The stored strength is applied directly as the spawn ratio.
        setRatio(reinforcementStrength);


    }
}

/// <summary>
/// Carries the route for one transport: the start and end nodes, their direction, the road
/// connection, and the parking area with its world position.
/// </summary>
public class ReinforcementDriveData {
    public RoadNode roadNodeStart;
    public RoadNode roadNodeEnd;
    bool goForward;
    RoadNodeConnection roadConn;
    PlayerParkingData parkingArea;
    internal Location location;
    private Vector3 parkingPos;

    public ReinforcementDriveData(RoadNode roadNodeStart, RoadNode roadNodeEnd, bool goForward, RoadNodeConnection roadConn, PlayerParkingData parkingArea, Vector3 parkPos, Location location) {
        this.roadNodeStart = roadNodeStart;
        this.roadNodeEnd = roadNodeEnd;
        this.goForward = goForward;
        this.roadConn = roadConn;
        this.parkingArea = parkingArea;
        this.parkingPos = parkPos;
        this.location = location;
    }

    public Vector3 getStartPos() {
        // Takes the midpoint of the connection's spline and shifts it randomly on x and z by up to
        // half of the spline's first scale value.
        Vector3 p = roadConn.bspline.GetPoint(0.5f);
        float scaling = roadConn.bspline.scales[0] * 0.5f;
        p.x += RU.Range(-scaling, scaling);
        p.z += RU.Range(-scaling, scaling);
        return p;
    }

    internal Vector3 getParkPos() {
        return parkingPos;
    }

    internal Location getLocation() {
        return location;
    }
}
