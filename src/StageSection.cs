/*
 * Represents one section of a stage. It hides and shows itself together with its enemy HQ and
 * keeps the camera inside its view rectangle while following the squad. When one of its travel
 * points triggers, it moves the squad into the next section. show makes the shown section the
 * static instance. During travel, the next section from GroundStageManager is moved so its spawn
 * point lands on the travel point, and the commandos are placed around that spawn point and moved
 * between tilemaps. PlayerBase then switches to the new section's tilemap.
 */
using UnityEngine;

public class StageSection : MonoBehaviour {
    SectionTravelPoint[] travelPoints;
    public GameObject cameraCenterPoint;
    public TilemapData tilemap;
    public GameObject startingPoint;
    public static StageSection instance;
    EnemyHQ localHQ;
    public Rect viewLimitRect;
    public GameObject spawnPoint;

    bool cameraFollowPlayers;
    float cameraHeight;
    /// <summary>
    /// While true, the camera follows the selected commandos and is clamped to the rectangle; once
    /// disabled, it follows the whole squad without clamping.
    /// </summary>
    bool cameraSectionLock = true;

    Vector3[] dirs = new Vector3[8];
    void Awake() {
        travelPoints = GetComponentsInChildren<SectionTravelPoint>();
        tilemap = GetComponentInChildren<TilemapData>();
        localHQ = GetComponentInChildren<EnemyHQ>();
    }
    
    /// <summary>
    /// Travel point flags are polled here and cleared after handling, so each trigger causes one
    /// travel.
    /// </summary>
    void Update () {
        for (int i = 0; i < travelPoints.Length;i++ ) {
            if (travelPoints[i].triggered) {
                initSectionTravel(travelPoints[i]);
                travelPoints[i].triggered = false;
            }

        }
        if (cameraFollowPlayers) {
            Vector3 pos = CommandoControl.getMidSelectedPoint();
            pos += Vector3.up * 3;

            // viewLimitRect acts as a centre offset (x, y map to world x, z) plus a size. For a
            // section at x 100 with rect.x 10 and width 20, x is clamped to 100..120.
            if (cameraSectionLock) {
                if (pos.x < transform.position.x + viewLimitRect.x - viewLimitRect.width * 0.5f) {
                    pos.x = transform.position.x + viewLimitRect.x - viewLimitRect.width * 0.5f;
                }
                else if (pos.x > transform.position.x + viewLimitRect.x + viewLimitRect.width * 0.5f) {
                    pos.x = transform.position.x + viewLimitRect.x + viewLimitRect.width * 0.5f;
                }

                if (pos.z < transform.position.z + viewLimitRect.y - viewLimitRect.height * 0.5f) {
                    pos.z = transform.position.z + viewLimitRect.y - viewLimitRect.height * 0.5f;
                }
                else if (pos.z > transform.position.z + viewLimitRect.y + viewLimitRect.height * 0.5f) {
                    pos.z = transform.position.z + viewLimitRect.y + viewLimitRect.height * 0.5f;
                }
            }
            else {
                pos = CommandoControl.getMidSquadPoint();
                pos += Vector3.up * 3;
            }
            // The 5-unit shift toward negative x is applied after clamping.
            pos.x -= 5;
            
            PlayerBase.moveCameraTo(pos);
        }
    }

    internal static void disableCameraSectionLock() {
        instance.cameraSectionLock = false;
    }

    /// <summary>
    /// Draws the same rectangle the clamp uses, centred at the section position plus (rect.x, 0,
    /// rect.y).
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = Color.white;
        Vector3 pos = transform.position;
        pos.x += viewLimitRect.x;
        pos.z += viewLimitRect.y;
        Gizmos.DrawWireCube(pos, new Vector3(viewLimitRect.width, 0, viewLimitRect.height));
    }
    
    /// <summary>
    /// Aligns the next section's spawn point with the travel point. For example, a section at
    /// (0,0,0) with its spawn point at (5,0,5) gives vecTranslate (-5,0,-5), so placing it for a
    /// travel point at (50,0,0) puts the section at (45,0,-5) and its spawn point exactly on the
    /// travel point.
    /// </summary>
    void initSectionTravel(SectionTravelPoint sectionTravelPoint) {
        sectionTravelPoint.parentSection.hide();
        GameObject startingSectionGO = GroundStageManager.getNextStageSection();
        StageSection startingSS = startingSectionGO.GetComponent<StageSection>();
        Vector3 vecTranslate = startingSectionGO.transform.position - startingSS.spawnPoint.transform.position;
        startingSectionGO.transform.position = sectionTravelPoint.transform.position + vecTranslate;
        startingSS.show();
        Vector3 pos = new Vector3();
        int n = 0;
        // First pass averages the active commandos' positions and halts them; null slots are
        // skipped and not counted.
        for (int i = 0; i < CommandoControl.getNumActiveCommandos(); i++) {
            DutyCommando comando = CommandoControl.getComando(i);
            if (comando == null) continue;
            pos += comando.transform.position;
            n++;
            comando.haltMovement();
        }
        pos /= n;

        // Each commando lands one unit from the new spawn point, in the direction it had from the
        // squad's centre; a commando right at the centre normalizes to zero and lands on the spawn
        // point.
        for (int i = 0; i < CommandoControl.getNumActiveCommandos(); i++) {
            DutyCommando comando = CommandoControl.getComando(i);
            if (comando == null) continue;
            Vector3 distanceVector = comando.transform.position - pos;
            distanceVector.Normalize();
            comando.transform.position = startingSS.spawnPoint.transform.position + distanceVector;
            // Leaves this section's tilemap before being planted on the new one.
            tilemap.removeSoldier(comando);
            startingSS.tilemap.plantSoldierOnBoid(comando);
            comando.setStateStop();
            comando.abortMission();
        }
        PlayerBase.setBaseTilemapData(startingSS.tilemap);
    }

    public void hide() {
        if (localHQ != null) {
            localHQ.turnOff();
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// With a camera centre point, the camera is placed once; without one, Update makes the camera
    /// follow the squad.
    /// </summary>
    public void show() {
        instance = this;
        if (cameraCenterPoint != null) {
            MainGame.setCamPos(cameraCenterPoint.transform.position);
        }
        else {
            cameraHeight = Camera.main.transform.position.y;
            cameraFollowPlayers = true;
        }

        if (localHQ != null) {
            localHQ.turnOn();
        }
        gameObject.SetActive(true);
    }
}
