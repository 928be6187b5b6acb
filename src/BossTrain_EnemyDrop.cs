/*
 * Drops enemy soldiers onto free assault positions of a single train quadrant while its component
 * is enabled. Update runs updateCommand only while activeDropping is set, and kill clears that
 * flag. A countdown timer alternates between short gaps between single units and longer pauses
 * between platoons. Each platoon has a strength budget, and every successful drop costs 10. A
 * dropped soldier is parented here, placed on the tilemap, given a path, and sent either to a
 * turret or along the path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BossTrain_EnemyDrop : MonoBehaviour
{
    public GameObject enemyToDrop;
    private List<Tiledata> tempPath;

    public float waveStrength = 100;
    private int numPlatoons = 555;
    public float intervalPlatoon = 3;
    public float intervalUnit = 1.25f;

    public GameObject SpawnPoint;
    public TilemapData tilemapData;
    public GameObject terrain;

    private float currentInterval;
    private float currentStrength;
    private int currentPlatoon;

    public AssaultQuadrantScriptTrain quadrant;
    private List<AssaultPosTrain> assaultPosToSort;

    void Start()
    {
        if (terrain) { }
        // Strength starts at zero, so the first expiring tick opens a platoon rather than
        // dropping: platoon becomes 1, interval 3, strength 100 with the defaults.
        currentInterval = -5;
    }

    public void forceTotalDrop()
    {
        // Zero interval makes the next tick act at once, and the budget refills to a full wave.
        currentInterval = 0;
        currentStrength = waveStrength;
    }


    private bool activeDropping = true;

    private void updateCommand()
    {
        // The quadrant is refreshed from here, so it stops being updated once dropping ends.
        quadrant.Update();

        currentInterval -= Time.deltaTime;
        // With the defaults, 100 strength at 10 per drop gives ten drops 1.25 s apart, then a 3 s
        // pause. A tick with no free position costs 0, and the drop is retried after intervalUnit.
        if (currentInterval <= 0)
        {
            if (currentStrength <= 0)
            {
                currentPlatoon++;
                // After the last platoon the interval stays at or below zero, so this branch runs
                // again on every frame.
                if (currentPlatoon > numPlatoons - 1)
                {
                    checkTotalFreePos();
                }
                else
                {
                    currentInterval = intervalPlatoon;
                    currentStrength = waveStrength;
                }
            }
            else
            {
                currentInterval = intervalUnit;
                currentStrength -= nextAttack();
            }
        }
    }

    private void checkTotalFreePos()
    {
        int totalBusy = quadrant.getNumBusy();
    }

    private int nextAttack()
    {
        // Collects one free position from each available rect and then picks one uniformly.
        // Random.Range with ints excludes its upper bound.
        assaultPosToSort = new List<AssaultPosTrain>();
        for (int i = 0; i < quadrant.rects.Count; i++)
        {
            if (quadrant.rects[i].available())
            {
                assaultPosToSort.Add(quadrant.rects[i].posAvailable());
            }
        }

        int rn = UnityEngine.Random.Range(0, assaultPosToSort.Count);
        if (assaultPosToSort.Count > 0)
        {
            dropAttack(assaultPosToSort[rn]);
            return 10;
        }
        else
        {
            return 0;
        }
    }
    public void kill()
    {
        // Stops the drop loop and calls kill on every position of every rect.
        activeDropping = false;
        for (int i = 0; i < quadrant.rects.Count; i++)
        {
            for (int p = 0; p < quadrant.rects[i].positions.Count; p++)
            {
                quadrant.rects[i].positions[p].kill();
            }
        }

    }
    private void dropAttack(AssaultPosTrain assaultPos)
    {
        // The soldier spawns at the start object's position, and the created object is handed back
        // to the assault position.
        assaultPos.getGameObject(sendOneMoreToHell(assaultPos.startGO.transform.position, assaultPos.startGO.transform.position, assaultPos.endGO.transform.position, assaultPos.kind, assaultPos.endGO));
    }

    private GameObject sendOneMoreToHell(Vector3 spawnp, Vector3 startPos, Vector3 endPos, string kind, GameObject turret)
    {
        GameObject go = GameObject.Instantiate(enemyToDrop, spawnp, transform.rotation);
        // Parenting ties the soldier's lifetime to this object, because Unity destroys children
        // with their parent.
        go.transform.parent = this.transform;

        tilemapData.plantSoldierOnBoid(go.GetComponent<DutyCommando>());

        tempPath = tilemapData.getPathFromWorldPos(startPos, endPos);


        // Start is called explicitly so the commando is set up before it receives its path in this
        // same frame. Unity would otherwise run Start only later.
        go.GetComponent<DutyCommando>().Start();
        // A "turret" kind mounts the BaseTurret on the end object. Any other kind just walks the
        // path.
        if (kind == "turret")
        {
            go.GetComponent<DutyCommando>().goToMount(tempPath, turret.GetComponent<BaseTurret>());
        }
        else
        {
            go.GetComponent<DutyCommando>().goToPath(tempPath);
        }
        go.GetComponent<Enemy_BasePatrol>().setMarch();
        return go;
    }

    void Update()
    {
        if (activeDropping)
        {
            updateCommand();
        }
    }
}
