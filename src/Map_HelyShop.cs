/*
 * Patrols a loop of waypoints on the tilemap. Every pathTime seconds it advances to the next
 * waypoint, wrapping to 0, and hands its TilemapBoid a tilemap path to it. Between switches the
 * boid walks that path.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map_HelyShop : MonoBehaviour
{

    public GameObject[] path;
  

    public float pathTime=4;
    int currentNode;

    float interval;
    TilemapBoid tb;
    public TilemapData tilemap;

    void Awake()
    {
        tb = GetComponent<TilemapBoid>();
        // Because interval starts at 0, the first Update advances at once, so the first target is
        // the node after this random one.
        currentNode = UnityEngine.Random.Range(0, path.Length);
    }

    // Update is called once per frame
    void Update()
    {
        interval -= Time.deltaTime;
        if (interval < 0) {

            interval = pathTime;
            currentNode++;
            if (currentNode >= path.Length)
            {
                currentNode = 0;
            }

            gotopath();
        }
        else
        {
            GetComponent<TilemapBoid>().updatePathWalk();
        }
    }

    private void gotopath()
    {
        List<Tiledata> p = tilemap.getPathFromWorldPos(transform.position, path[currentNode].transform.position);
            tb.getPath(p);
    }
}
