/*
 * Serves stage-level queries and spawns for one level. It picks randomised parachute positions and
 * finds the nearest base boid, drop point or base object to a given point. It also spawns assault
 * vehicles by kind while raising MainGame.aliveEnemies, and gives a vector pointing away from the
 * player base.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseStageManager : MonoBehaviour {

    internal GameObject playerBase;

    public List<BoidBase> targetBase;
    public TilemapData baseTilemap;

    public GameObject[] parachuteDepoyPositions;
    public float truckRegainSpeed = 1;
    public float fleeDistance = 50;
    public float normalSpeed = 1f;
    public float slowSpeed = 0.6f;
    public GameObject[] dropPoints;
    internal Vector3 bossIntendedPosition;
	// Use this for initialization

	void Start () {
	
	}

    public virtual Vector3 getParachuteDeployPosition()
    {
        // The integer Random.Range excludes its upper bound, so the index is always valid. Each
        // call jitters x and z by up to 1.5 units, and y is unchanged.
        int index = UnityEngine.Random.Range(0, parachuteDepoyPositions.Length);
        Vector3 vec = parachuteDepoyPositions[index].transform.position;
        vec.x = UnityEngine.Random.Range(vec.x - 1.5f, vec.x + 1.5f);
        vec.z = UnityEngine.Random.Range(vec.z - 1.5f, vec.z + 1.5f);
        return vec;
    }

    public BoidBase getNearestBossBoid(Vector3 position)
    {
        float smallestDistance = 500000;
        int index = 0;
        Vector3 diff;
        // Needs at least one entry. Ties keep the earlier entry because the comparison is strict,
        // and nothing farther than 500000 is ever chosen over index 0.
        for (int i = 0; i < targetBase.Count; i++)
        {
            diff = targetBase[i].transform.position - position;
            if (diff.magnitude < smallestDistance)
            {
                index = i;
                smallestDistance = diff.magnitude;
            }
        }
        return targetBase[index];
    }

    internal GameObject dropAttack(AssaultPos assaultPos, Vector3 initialPos, int extra)
    {
        string kind;
        GameObject result = null;
        kind = assaultPos.kind;
        if (kind == "dirtyCarOrTowner")
        {
            // The integer Random.Range(0, 2) returns 0 or 1, so about half the calls, those that
            // get 0, become towner and the rest become attack.
            bool dirtyCarOrTowner = UnityEngine.Random.Range(0, 2) <= 0.5f ;
            if (dirtyCarOrTowner)
            {
                kind = "towner";
            }
            else
            {
                kind = "attack";
            }
        }
        if (kind == "drop")
        {
            result = Instantiate(Resources.Load("_enemies/desert/dropcar_towner")) as GameObject;
            DropCarTurbo dc = result.GetComponent<DropCarTurbo>();
            result.transform.position = initialPos;
            result.GetComponent<AssaultUnit>().goToNewPosition(assaultPos.pos);
            int drops;
            // With extra at 0, the car lays 1 to 4 drops, since the upper bound is excluded;
            // otherwise extra sets the count. Only the drops are added to aliveEnemies, not the
            // car itself.
            if (extra == 0)
            {
                 drops = UnityEngine.Random.Range(1, 5);
            }
            else {
                drops = extra;
            }
            MainGame.aliveEnemies += drops;
            dc.layDrops( drops );
        }
        else if (kind == "attack")
        {
            result = Instantiate(Resources.Load("_enemies/desert/attackcar_punkLight")) as GameObject;
            result.transform.position = initialPos;
            // A light attack car is moved to the assault position only when extra is non-zero.
            if (extra != 0)
            {
                result.GetComponent<AssaultUnit>().goToNewPosition(assaultPos.pos);
            }
            MainGame.aliveEnemies++;
        }
        else if (kind == "towner")
        {
            result = Instantiate(Resources.Load("_enemies/desert/dropcar_towner")) as GameObject;
            result.transform.position = initialPos;
            CarMountedTowner cr = result.GetComponent<CarMountedTowner>();
            cr.initDrop(assaultPos);
            // The spawned object is handed back to the assault position after the drop is set up.
            assaultPos.getGameObject(result);
            MainGame.aliveEnemies++;

        }


        // Any other kind spawns nothing and returns null.
        return result;
    }

    public virtual GameObject getNearestDropPoint(Vector3 pos)
    {
        float smallestDistance = 99999;
        GameObject result = null;
        for (int i = 0; i < dropPoints.Length; i++)
        {
            float dis = (dropPoints[i].transform.position - pos).magnitude;
            if (dis < smallestDistance)
            {
                smallestDistance = dis;
                result = dropPoints[i];
            }
        }
        // Returns null when the array is empty or every drop point is 99999 units away or more.
        return result;
    }

    public Vector3 getNearestBossPoint(Vector3 position)
    {
        float smallestDistance = 500000;
        int index = 0;
        Vector3 diff;
        for (int i = 0; i < targetBase.Count; i++)
        {
            diff = targetBase[i].transform.position - position;
            if (diff.magnitude < smallestDistance)
            {
                index = i;
                smallestDistance = diff.magnitude;
            }
        }

        return targetBase[index].transform.position;
    }

    public GameObject getNearestBaseGOPoint(Vector3 position)
    {
        float smallestDistance = 500000;
        int index = 0;
        Vector3 diff;
        for (int i = 0; i < targetBase.Count; i++)
        {
            diff = targetBase[i].transform.position - position;
            if (diff.magnitude < smallestDistance)
            {
                index = i;
                smallestDistance = diff.magnitude;
            }
        }

        return targetBase[index].gameObject;
    }

    internal virtual GameObject getPlayerBaseGameObject()
    {
        return playerBase;
    }

    public Vector3 getNearestEscapeRoute(Vector3 position)
    {
        Vector3 dirVector = playerBase.transform.position - position;
        dirVector.Normalize();

        // The result points from the player base toward the given position, with length
        // fleeDistance. It is an offset, because the position itself is not added.
        return dirVector * -fleeDistance;
    }


    // Update is called once per frame
    void Update () {
	}
}
