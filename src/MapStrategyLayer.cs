/*
 * Builds the strategy map's locations on a tilemap, plus a heat map of their power. Start turns
 * each non-null turretMap tile into a world-space free tile and a zero-weight heat sample. If
 * saved locations exist, it rebuilds them directly and moves to state 1. Otherwise it sends 3 + i
 * satellites out from each enemy base and waits one second in state 0. It then adds extra
 * satellites on free tiles, builds the heat map, disables location movement and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapStrategyLayer : MonoBehaviour
{
    public TilemapData tilemap;
    public GameObject mapLocationPrefab;


    /// <summary>
    /// Pre-placed bases. Saved bases are assigned to them in order, and the first base's parent
    /// also parents every created satellite.
    /// </summary>
    public MapLocation[] enemyBases;
    List<MapLocation> locations;
    public static MapStrategyLayer instance;
    /// <summary>
    /// Candidate world positions for extra satellites; the list is thinned as locations claim space
    /// around them.
    /// </summary>
    public List<Vector3> freeTiles = new List<Vector3>();
    int baseIndex;

    /// <summary>
    /// Parallel lists: heatMapWeight[i] is the weight of the sample at heatMapPos[i].
    /// </summary>
    List<Vector3> heatMapPos = new List<Vector3>();
    List<float> heatMapWeight = new List<float>();

    float interval = 1f;
    public Camera camera;

    /// <summary>
    /// 0 while freshly generated satellites spread out, 1 once the layout is final.
    /// </summary>
    int state;

    void Awake()
    {
        instance = this;
        // Deactivating the template makes every Instantiate copy start inactive until
        // createExtraSatellite has set it up.
        mapLocationPrefab.SetActive(false);
    }

    void cleanFreeTilesNearBases()
    {
        for (int i = 0; i < locations.Count; i++)
        {
            // Bases reserve a 6-unit radius and other locations a 3-unit radius, measured as 3D
            // distance.
            float d = 1;
            if (locations[i].isBase)
            {
                d = 6f;
            }
            else
            {
                d = 3f;
            }
            for (int j = freeTiles.Count - 1; j >= 0; j--)
            {
                if (Vector3.Distance(locations[i].transform.position, freeTiles[j]) < d)
                {
                    freeTiles.RemoveAt(j);
                }
            }
        }
    }


    MapLocation loadSavedLocation(MapLocationSaveData loadedLoc)
    {
        MapLocation m;
        if (loadedLoc.isBase)
        {
            // Saved entries marked as bases take enemyBases[0], [1] and so on, in the order they
            // appear in the save.
            m = enemyBases[baseIndex];
            addLocationToMap(m);
            baseIndex++;
        }
        else
        {
            m = createExtraSatellite();
        }

        m.transform.position = loadedLoc.pos;
        m.fixTimeLeft = loadedLoc.fixTimeLeft;

        // Bases keep their own code; only satellites take the saved code.
        if (!loadedLoc.isBase)
        {
            m.setCode(loadedLoc.locationCode);
        }

        return m;
    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < tilemap.turretMap.Length; i++)
        {
            if (tilemap.turretMap[i] != null)
            {

                Vector3 realPos = tilemap.turretMap[i].vector3;
                realPos = tilemap.transform.TransformPoint(realPos);
                freeTiles.Add(realPos);
                heatMapPos.Add(realPos);
                heatMapWeight.Add(0f);
            }
        }

        locations = new List<MapLocation>();
        if (GameData.getSavedMapLocations() != null && GameData.getSavedMapLocations().Count > 0)
        {
            state = 1;
            for (int i = 0; i < GameData.getSavedMapLocations().Count; i++)
            {
                // Each load adds exactly one entry to locations, so locations[i] matches saved
                // entry i. The neighbour links below rely on this.
                loadSavedLocation(GameData.getSavedMapLocations()[i]).index = i;
            }

            for (int i = 0; i < GameData.getSavedMapLocations().Count; i++)
            {
                if (GameData.getSavedMapLocations()[i].isBase)
                {
                    for (int j = 0; j < GameData.getSavedMapLocations()[i].linkedMaps.Count; j++)
                    {
                        for (int k = 0; k < GameData.getSavedMapLocations().Count; k++)
                        {
                            // Links are matched by reference against the saved entries, not by
                            // name or position.
                            if (GameData.getSavedMapLocations()[i].linkedMaps[j] == GameData.getSavedMapLocations()[k])
                            {
                                locations[i].getNeighbour(locations[k]);
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < locations.Count; i++)
            {
                // A loaded layout is already final, so location movement is switched off at once.
                locations[i].GetComponent<TilemapBoid>().enabled = false;
            }
            
            calculateBasesPower();
            calculateHeatMap();
        }
        else
        {
            state = 0;
            for (int i = 0; i < enemyBases.Length; i++)
            {
                // Base i gets 3 + i satellites: 3 for the first base, 5 for the third.
                createSatelliteLocations(enemyBases[i], i);
            }
        }
    }

    internal static float getHeatAt(Vector3 position)
    {
        return instance.getHeatValueAt(position);
    }

    internal float getHeatValueAt(Vector3 position)
    {
        // Linear scan for the closest sample; any position snaps to the weight of its nearest
        // tile.
        float dist = 999999f;
        int index = 0;
        for (int i = 0; i < heatMapWeight.Count; i++)
        {
            if (Vector3.Distance(heatMapPos[i], position) < dist)
            {
                dist = Vector3.Distance(heatMapPos[i], position);
                index = i;
            }
        }

        return heatMapWeight[index];
    }

    void calculateHeatMap()
    {
        for (int i = 0; i < locations.Count; i++)
        {
            // Heat adds up. A sample 2 units from a base of power 5 and from a satellite of power
            // 2 gets 7. Running this again would add every power a second time.
            float d = 3; //Bases will have a larger influence
            if (locations[i].isBase)
                d = 6;

            for (int j = 0; j < heatMapWeight.Count; j++)
            {
                if (Vector3.Distance(heatMapPos[j], locations[i].transform.position) < d)
                {
                    heatMapWeight[j] += locations[i].power;
                }
            }
        }
    }

    void calculateBasesPower()
    {
        for (int i = 0; i < enemyBases.Length; i++)
        {
            int p = enemyBases[i].getPower();
        }
    }

    void createAditionalLocations()
    {
        cleanFreeTilesNearBases();
        // Places fifteen satellites. Each pick removes its own tile and every free tile within 3
        // units, so extra satellites stay at least 3 units apart.
        for (int i = 0; i < 15; i++)
        {
            MapLocation m = createExtraSatellite();

            // The integer Range excludes the upper bound, so the result is always a valid index
            // for the current list.
            int rand = UnityEngine.Random.Range(0, freeTiles.Count);

            Vector3 selectedPos = freeTiles[rand];

            m.transform.position = selectedPos;

            freeTiles.RemoveAt(rand);

            for (int j = freeTiles.Count - 1; j >= 0; j--)
            {
                if (Vector3.Distance(selectedPos, freeTiles[j]) < 3)
                {
                    freeTiles.RemoveAt(j);
                }
            }
        }
    }

    private MapLocation createExtraSatellite()
    {

        GameObject satelliteObject = Instantiate(mapLocationPrefab);
        MapLocation satellite = satelliteObject.GetComponent<MapLocation>();
        satellite.setRandomSatelliteLocation();
        addLocationToMap(satellite);
        satelliteObject.SetActive(true);
        // Parented without keeping the world position; callers set transform.position afterwards,
        // so the final world placement comes from them.
        satelliteObject.transform.SetParent(enemyBases[0].transform.parent, false);
        return satellite;
    }

    void addLocationToMap(MapLocation ml)
    {
        ml.cam = camera;
        locations.Add(ml);
        ml.plantOnTilemap(tilemap);
    }

    void createSatelliteLocations(MapLocation motherBase, int i)
    {
        int numSatellites = 3 + i;
        addLocationToMap(motherBase);
        for (int j = 0; j < numSatellites; j++)
        {
            MapLocation ml = createExtraSatellite();
            float x = UnityEngine.Random.Range(-1f, 1f);
            float z = UnityEngine.Random.Range(-1f, 1f);
            Vector3 dir = new Vector3(x, 0, z);
            dir.Normalize();

            motherBase.getNeighbour(ml);

            // Each satellite starts on its base and heads off in a random horizontal direction.
            // The countdown in Update gives them time to move before the layout is final.
            ml.transform.position = motherBase.transform.position;
            ml.goToDir(dir);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (state == 0)
        {
            interval -= Time.deltaTime;
            if (interval < 0)
            {

                state = 1;
                //Randoms locations must fill some empty spaces near the enemy bases
                createAditionalLocations();
                calculateBasesPower();
                calculateHeatMap();
                disableLocationBoids();

                // Saving only after generation means later loads take the saved branch in Start.
                saveDataToGameData();
            }
        }
        else
        {
            for (int i = 0; i < heatMapWeight.Count; i++)
            {
                // Debug lines show each sample's heat as a vertical height in the Scene view.
                Debug.DrawLine(heatMapPos[i], heatMapPos[i] + heatMapWeight[i] * Vector3.up, Color.black);
            }
        }
    }

    private void disableLocationBoids()
    {
        for (int i = 0; i < locations.Count; i++)
        {
            locations[i].GetComponent<TilemapBoid>().enabled = false;
        }
    }

    private void saveDataToGameData()
    {
        GameData.saveLocationsData(locations);
    }
}
