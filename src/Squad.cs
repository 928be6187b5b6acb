/*
 * EnemyUnit describes one slot of a formation: its unit type, a coordinate and the live object
 * filling it. Squad places its units around one of PlayerBase's spawn colliders, then moves its
 * center toward the player's current vehicle. Each formation unit is pulled to its slot, first by
 * interpolation and then by Seek. Within 25 units of the player, the attack ends and every
 * surviving unit is released to road combat. The squad destroys itself once no unit has an object.
 * Credits mode creates units from TroopManager and sums their strength; list mode takes them from
 * Platoon's shared list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class EnemyUnit {
    public EnemyUnit.Type type;
    public EnemyUnit.Dir dir;

    public int soldier;
    public int support;
    public int sniper;
    public int melee;

    Squad squadRef;

    public GameObject objRef;
    public VehicleBehaviour vehicle;
    public Vector2 coord = new Vector2();
    public bool stayInFormation = true;
    public enum Dir { Front, Behind }
    public enum Type { TroopTransport, TankAttack, TankSupport, LightVehicle, ScoutVehicle }
    internal bool lerpToPosition = true;

   public void getSquadRef(Squad sq) {
       squadRef = sq;
    }
}

public class Squad : MonoBehaviour {


    public List<EnemyUnit> units;



    public bool attackIsOn;
    float speed = 5;
    public bool breakFormation;
    BoxCollider bc;

    internal int alive;

    GameObject target;
    List<GameObject> currentEnemies;
    Platoon ourPlatoon;
    /// <summary>
    /// Credits-mode entry. Returns the summed strenghtValue of the created units, which Platoon
    /// deducts from its money.
    /// </summary>
    internal float initAttack(bool frontalAttack) {
        return initAttack(frontalAttack, false);
    }

    internal float initAttack(bool frontalAttack, bool listMode) {
        breakFormation = false;
        attackIsOn = true;
        bc = PlayerBase.getSpawnCollider(frontalAttack);
        transform.position = bc.transform.position;
        float value = 0;
        for (int i = 0; i < units.Count; i++) {

            // Once the shared list is empty, the remaining slots stay without an object and Update
            // ignores them. listMode is checked first, so currentEnemies, unset in credits mode,
            // is never read then.
            if (listMode && currentEnemies.Count <= 0) {
                units[i].objRef = null;
                continue;
            }

            // Coordinates are scaled by 0.1, their axes swapped, and z flipped for a rear attack.
            // A coord of (5, -10) becomes (-1, 0.5), or (-1, -0.5) when not frontal. These are
            // fractions of the spawn box's half extents, and coord is rewritten in place.
            units[i].coord.x *= 0.1f;
            units[i].coord.y *= 0.1f;
            float a = units[i].coord.x;
            units[i].coord.x = units[i].coord.y;
            units[i].coord.y = a;

            if (!frontalAttack) {
                units[i].coord.y *= -1;
            }

            float x = units[i].coord.x;
            float z = units[i].coord.y;
            
            Vector3 halfSize = bc.bounds.size * 0.5f;
            // Half of the world-space bounds times the fractions gives an offset that
            // TransformPoint below places relative to the box's transform.
            Vector3 localPos = new Vector3(halfSize.x * x, 0, halfSize.z * z);
            

            GameObject go = null;
            if (!listMode) {
                go = TroopManager.getUnitRef(units[i].type);
                value += go.GetComponent<PlatoonReg>().strenghtValue;
            }
            else {
                // An object is chosen by an RU.Range index and removed, so no other unit or squad
                // takes it. It is then activated, counted as alive, set up for road combat,
                // registered with the platoon for separation and parented under PlayerBase.
                int rnd = RU.Range(0, currentEnemies.Count);
                go = currentEnemies[rnd];
                currentEnemies.RemoveAt(rnd);

                go.SetActive(true);
                alive++;

                Vehicle vehi = go.GetComponent<Vehicle>();
                vehi.initRoadCombatProcedures();
                ourPlatoon.addVehicleOnAction(vehi);

                //it need to be inside
                go.transform.parent = PlayerBase.instance.transform;
            }


            // Only newly created transports register their slot; list-mode vehicles skip this.
            if (!listMode && units[i].type == EnemyUnit.Type.TroopTransport) {
                TroopTransport tt = go.GetComponent<TroopTransport>();
                tt.registerUnit(units[i]);
            }



            
            Vector3 pos = bc.transform.TransformPoint(localPos);
            
            // Each unit starts up to 25 units beyond its slot, on the side away from the player's
            // vehicle. The distance is shorter when the two differ in height, because y is zeroed
            // after normalizing.
            Vector3 dir = (pos - MapPlayerVehicle.currentVehicle.transform.position).normalized;
            dir.y = 0;
            go.transform.position = pos + (dir * 25);
            // coord becomes the slot's world offset from the box center in x and z. Update adds it
            // to the squad center, which starts at the box position.
            Vector3 corValue = pos - bc.transform.position;
            units[i].coord.x = corValue.x;
            units[i].coord.y = corValue.z;

            units[i].objRef = go;
            units[i].vehicle = go.GetComponent<VehicleBehaviour>();
            // Paired with releaseToRoadCombat, which Update calls when the attack ends.
            units[i].vehicle.lockToRoadCombat();
        }

        return value;
    }

    void Update() {
        if (CommandoControl.gameIsPaused() || CommandoControl.onCutsceneMode()) return;
        // alive is recounted every frame. With no objects left the squad is destroyed, though the
        // rest of this frame still runs.
        alive = 0;
        for (int i = 0; i < units.Count; i++) {
            if (units[i] == null || units[i].objRef == null) {
                continue;
            }
            alive++;
        }
        if (alive == 0) {
            Destroy(gameObject);
        }
        if (attackIsOn) {
            target = MapPlayerVehicle.currentVehicle.gameObject;
            

            Debug.DrawLine(transform.position, transform.position + Vector3.up * 5, Color.magenta);
            // The center advances a fixed 5 units per second toward the target, 0.1 per frame at
            // 50 fps.
            Vector3 p = (target.transform.position - transform.position).normalized * (speed * Time.deltaTime);
            transform.position = transform.position + p;
            for (int i = 0; i < units.Count; i++) {
                if (units[i].objRef == null) {
                    continue;
                }

                if (!units[i].stayInFormation) {
                    continue;
                }

                float x = units[i].coord.x;
                float z = units[i].coord.y;

                Vector3 s = bc.bounds.size;

                // A slot keeps the unit's own height; only x and z follow the center.
                Vector3 formationPos =new  Vector3(transform.position.x + (units[i].coord.x),
                    units[i].objRef.transform.position.y, transform.position.z + (units[i].coord.y));

                // At first a unit is pulled 2*deltaTime of the way each frame. Within 3.5 units of
                // its slot it switches for good to steering by Seek.
                if (units[i].lerpToPosition) {
                    units[i].objRef.transform.position = Vector3.Lerp(units[i].objRef.transform.position, formationPos, Time.deltaTime*2);

                    float d = Vector3.Distance(units[i].objRef.transform.position, formationPos);
                    if (d < 3.5f) {
                        units[i].lerpToPosition = false;
                    }
                }
                else {
                    units[i].vehicle.Seek(formationPos);
                }
            }
            // Within 25 units the squad stops advancing for good and hands every live unit back,
            // including those outside the formation.
            if(Vector3.Distance(transform.position, target.transform.position)< 25) {
                attackIsOn = false;
                for (int i = 0; i < units.Count; i++) {
                    if (units[i] == null || units[i].objRef == null) continue;
                    units[i].vehicle.releaseToRoadCombat();
                }
            }
        }
    }

    /// <summary>
    /// List-mode entry. The shared list and the platoon are stored before initAttack runs, since
    /// the list path reads both.
    /// </summary>
    internal void initAttack(bool frontalAttack, List<GameObject> currentEnemies, Platoon platoonRef) {
        this.currentEnemies = currentEnemies;
        ourPlatoon = platoonRef;
        initAttack(frontalAttack, true);
    }
}
