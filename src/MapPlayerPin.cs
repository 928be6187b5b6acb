/*
 * A map marker that walks a tile path through its TilemapBoid and reports the stage areas it stops
 * on. getPath starts a walk, and initTravel disables the BoxCollider and the current area's
 * highlight, so OnTriggerStay cannot pick areas while moving. Update polls updatePathWalk each
 * frame and re-enables the collider when it returns true. The resting pin can then activate the
 * MapStageArea under it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class MapPlayerPin : MonoBehaviour
{
    public GameObject sceneBasePrefab;
    //--
    private bool walking;
    GameObject currentRectPos;

    public GameObject mesh;
    public Camera cam;
    // Use this for initialization
    void Awake()
    {
        if (sceneBasePrefab != null)
        {

        }
    }
    void Update()
    {
        if (walking)
        {
            if (GetComponent<TilemapBoid>().updatePathWalk())
            {
                setToStop();
            }
        }
    }

    private void setToStop()
    {
        walking = false;
        GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// TilemapBoid receives the path even when it is null; only a non-null path starts walking.
    /// </summary>
    public void getPath(List<Tiledata> path)
    {
        GetComponent<TilemapBoid>().working = true;
        GetComponent<TilemapBoid>().getPath(path);
        if (path != null)
        {

            walking = true;
            //if here, this pin is driving
            initTravel();
        }
    }

    public void initTravel()
    {

        GetComponent<BoxCollider>().enabled = false;
        if (currentRectPos != null)
        {
            currentRectPos.GetComponent<MapStageArea>().disableMap();
            //disable mesh highlight
        }
        currentRectPos = null;
    }
    public void checkMapCollision()
    {
    }
    void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<MapStageArea>() != null)
        {
            // This runs on every physics step while the colliders overlap, so activateMap repeats
            // for as long as the pin rests there.
            currentRectPos = other.gameObject;
            currentRectPos.GetComponent<MapStageArea>().activateMap();
            //HERE IS A MAP STAGE!
        }
    }

    internal bool isDriving()
    {
        return walking;
    }

    internal void halt()
    {
        setToStop();
        GetComponent<TilemapBoid>().working = false;
    }

    internal void initNewLevel(string levelName)
    {
        // Marks the scene base object to survive scene loads; MapTravelSystem activates it and
        // then loads a new scene.
        DontDestroyOnLoad(sceneBasePrefab.gameObject);
    }

    /// <summary>
    /// The facing is the mesh's negative right axis, which MapTravelSystem uses to orient the level
    /// camera.
    /// </summary>
    public Vector3 getDir()
    {
        return -mesh.transform.right;
    }

    internal Quaternion getMeshRotation()
    {
        return mesh.transform.rotation;
    }
}
