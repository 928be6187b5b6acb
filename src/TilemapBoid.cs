/*
 * Moves an agent across a tile grid. It blends boid steering (separation, cohesion and alignment
 * with a shared list of other boids) with following a path of Tiledata waypoints, and it switches
 * into special movement states for ladders, jumps, ziplines, roll-jumps and no-control. Each
 * frame, Update and the seek calls made through updatePathWalk add into the direction accumulator.
 * LateUpdate then adds alignment, normalizes the sum, runs the handler for the current movState
 * and clears direction. A path is walked from its last index down to index 0, which is the
 * destination, and reachedTiledata chooses the next state from the tile being left and the one
 * ahead. The ladder, jump and zipline states call reachedTiledata again when they finish, so
 * walking continues along the path.
 */
using UnityEngine;
using System.Collections.Generic;


public class TilemapBoid : MonoBehaviour
{
    /// <summary>
    /// When false, Update and LateUpdate skip steering and movement. Start clears it when no
    /// tilemap is found, initNoControl clears it, and safeJumpTo sets it again.
    /// </summary>
    public bool working = true;

    /// <summary>
    /// Idle boids skip cohesion and alignment, are left out of other boids' cohesion and alignment
    /// averages, and count as occupants in onClearPosition.
    /// </summary>
    public bool iddle;
    public float speed = 1;
    /// <summary>
    /// Captured in Awake so that decreaseSpeed always scales from the unslowed value instead of
    /// compounding.
    /// </summary>
    private float originalSpeed = 1;

    public bool pushable = true;

    /// <summary>
    /// Per-frame steering accumulator. Seek methods and Update add to it, LateUpdate normalizes and
    /// consumes it, then resets it to zero.
    /// </summary>
    Vector3 direction;
    public TilemapData tilemap;

    bool onClearBoidPosition = true;
    public bool usePathRegen = true;

    List<TilemapBoid> boidSoldiers;
    internal BaseSoldier soldier;
    bool usesSoldier = true; 
    /// <summary>
    /// Index 0 is the destination. currentTilemapNode starts at Count-1 and counts down, and a
    /// value of -1 means the last waypoint was reached.
    /// </summary>
    List<Tiledata> currentTilemapPath;
    int currentTilemapNode = 0;
    /// <summary>
    /// Length of the animated path line drawn so far. drawPath grows it, and getPath resets it
    /// unless the call is a periodic repath.
    /// </summary>
    float pathLength = 0;

    public float seekPathStrength = 0.5f;
    internal Vector3 globalWalkDir =default(Vector3);

    Vector3 offsetDrawPath = new Vector3(0,0.5f,0);
    float pathDrawLengthSpeed = 72;

    /// <summary>
    /// Toggled in reachedTiledata each time the current node moves into or out of a tile with
    /// hasAbse.
    /// </summary>
    bool enteredAboardSection = false;
    internal Vector3 lastAboardSafePoint;
    internal TilemapData lastTilemapSafe;

    Vector3[] ladderAskOffsets = new Vector3[] {
        new Vector3(1, 0, 0),
        new Vector3(0, 0, -1),
        new Vector3(-1, 0, 0),
        new Vector3(0, 0, 1)
    };


    /// <summary>
    /// Ladder end points in tilemap local space. ladderModeUp picks which end exitLadderMode snaps
    /// to.
    /// </summary>
    Vector3 ladderTileUp;
    Vector3 ladderTileDown;
    bool ladderModeUp;
    float ladderSpeed = 2.5f;

    /// <summary>
    /// Holds one of the MOV_ constants. Every state except MOV_NORMAL counts as busy.
    /// </summary>
    public int movState = 0;
    const int MOV_NORMAL = 0;
    const int MOV_LADDER = 1;
    const int MOV_JUMP = 2;
    const int MOV_ROLLJUMP = 3;
    const int MOV_ZIPLINE = 5;
    const int MOV_NO_CONTROL = 555;

    /// <summary>
    /// dashRefill is the cooldown that blocks performDash, and dashTime is the remaining dash
    /// boost. Both are set to 2 seconds.
    /// </summary>
    float dashRefill = 0;
    float dashTime = 0;

    /// <summary>
    /// Push state from getPush. pushVector is the sum of the directions received, pushForce decays
    /// by one unit per second, and pushGainLock makes the first push of each frame replace the old
    /// values.
    /// </summary>
    Vector3 pushVector= default(Vector3) ;
    bool onPush;
    bool pushGainLock = true;
    float pushForce;

    public bool separateIddle = true;
    public float separeteIddleStrength = 0.5f;

    public float mass = 5;
    public float pushResistanceRatio = 1.0f;
    /// <summary>
    /// Speed multiplier for dashes, upward ladder climbing and dashing jumps.
    /// </summary>
    float dashRatio = 2f;

    public bool driveMode;

    public bool floorYCorrection = true; //y correct - floor vs soldier who can walk on a platform

    public bool useSeparation = true;
    public float separationRadius = 5;
    public float separationStrength = 1;
    public float tilemapSeparationStrength = 3;
    public float tilemapDirectionStrength = 1.5f;
    public float cohesionRadius = 6;
    public float cohesionStrength = 0.25f;
    public bool doCohesion = true;
    public float alignmentRadius = 5;
    public float alignmentStrength = 0.2f;
    public bool useAligment = true;
    public bool bounceable = false;
    Vector3 whiskerAngle = new Vector3(0.45f, 0f, 0.45f);
    public float halfSize = 0.25f;
    public bool separateFromTilemap = true;
    float tileHalf=0.5f;
    Rect r1 = new Rect();
    Rect r2 = new Rect();
    float bouceDetectorRange = 0.55f;
    float tileMapForward = 1;
    internal Vector3 lastDirectionWhenMoving;
    Tiledata lastSafeTile;
    internal Vector3 lastDirection;

    public bool followTilemapDirection = true;
    /// <summary>
    /// Counts down to the next automatic repath in updatePathWalk and is reset to
    /// intervalToReCheckPath.
    /// </summary>
    float timeToReCheck = 1;
    public float intervalToReCheckPath = 1;
    float fullSize;
    /// <summary>
    /// Local position at the end of the previous movement step. Tilemap separation and the
    /// tilemap-jump block test compare against it.
    /// </summary>
    Vector3 lastPos;
    /// <summary>
    /// World position of the current path's index 0, kept so that repaths and roll-jump recovery
    /// aim at the same destination.
    /// </summary>
    Vector3 targetPos;

    /// <summary>
    /// When set, crossing a blocked tile edge during movement tries to land on tilemapToJump
    /// instead of stopping.
    /// </summary>
    internal bool jumpTilemap;
    internal TilemapData tilemapToJump;

    /// <summary>
    /// Jump arc coefficients. The height offset is jumpA·r² + jumpB·r for progress r from 0 to 1.
    /// </summary>
    float jumpA;
    float jumpB;
    float jumpC;
    float jumpRatio;
    float jumpSeconds;

    /// <summary>
    /// usesSoldier lets the boid run without a BaseSoldier, in which case onClearPosition always
    /// reports clear and updatePathWalk skips animation updates.
    /// </summary>
    void Awake()
    {
        soldier = GetComponent<BaseSoldier>();
        usesSoldier = soldier != null;

        originalSpeed = speed;
    }
    void Start()
    {
        // lastPos starts at the spawn position so the first movement step has a valid previous
        // position.
        lastPos = transform.localPosition;

        fullSize = halfSize * 2;


        // Falls back to the tilemap under the world position. Without one, the boid disables
        // itself because movement needs tile lookups.
        if (tilemap == null)
        {
            tilemap = TilemapUtilities.getTilemapUnder(transform.position);
            if (tilemap == null)
            {
                working = false;
                return;
            }
        }
    }
    internal bool onRollJump()
    {
        return movState == MOV_ROLLJUMP;
    }
    /// <summary>
    /// Reports false while any idle, working boid in the shared list is within 1 unit, or while
    /// this boid is in a special state. Disabled boids and boids without a soldier always count as
    /// clear.
    /// </summary>
    public bool onClearPosition()
    {
        if (!working)
            return true;
        if (!usesSoldier)
            return true;

        for (int a = 0; a < boidSoldiers.Count; a++)
        {

            if (!boidSoldiers[a].iddle)
                continue;

            if (!boidSoldiers[a].working)
                continue;

            if (boidSoldiers[a] == null)
                continue;
            float dist = (boidSoldiers[a].transform.localPosition - transform.localPosition).magnitude;
            if (dist < 1)
            {
                return false;
            }
        }

        if (isBusy())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Records the current spot as the safe return point, in both local and world form, before
    /// handing control away. Setting working to false stops Update and LateUpdate.
    /// </summary>
    internal void initNoControl()
    {
        changeState(MOV_NO_CONTROL);
        lastSafePos = transform.localPosition;
        lastTilemapSafe = tilemap;
        lastAboardSafePoint = transform.position;
        working = false;
    }

    /// <summary>
    /// True for any special movement state. Path regeneration, path walking and isBusy callers
    /// treat these states as not interruptible.
    /// </summary>
    internal bool isBusy()
    {
        if (movState == MOV_JUMP
            || movState == MOV_LADDER
            || movState == MOV_ROLLJUMP
            || movState == MOV_ZIPLINE
            || movState==MOV_NO_CONTROL
            )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True while heading to the final waypoint (node 0) and after finishing it (node -1).
    /// </summary>
    internal bool reachedEndOfPath()
    {
        return  currentTilemapNode<1;
    }

    /// <summary>
    /// Supplies the tilemap and the list of boids shared with the others. Separation, cohesion and
    /// alignment iterate this list, so it must be assigned before the boid's first working frame.
    /// </summary>
    public void getTilemap(TilemapData tilemapData, List<TilemapBoid> boidSoldiers)
    {
        this.tilemap = tilemapData;
        this.boidSoldiers = boidSoldiers;
        this.tileHalf = tilemapData.tileHalf;
    }

    /// <summary>
    /// Debug aid: a blue line along dir and a red tip extending it to 1.2 times its length.
    /// </summary>
    void drawDir(Vector3 dir)
    {
        Debug.DrawLine(transform.position, transform.position + dir, Color.blue); 
        Debug.DrawLine(transform.position + dir, (transform.position + dir*1.2f), Color.red);
    }

    /// <summary>
    /// Adds a unit vector toward a tilemap-local target, weighted by strength, and returns the
    /// distance before normalizing. For example, a target 3 units away with strength 0.5 adds 0.5
    /// in that direction and returns 3.
    /// </summary>
    public float seekLocalTarget(Vector3 target, float strength)
    {
        Vector3 steer = (target - transform.localPosition);
        float d = steer.magnitude;
        steer.Normalize();
        direction += steer * strength;
        return d;
    }

    /// <summary>
    /// Same as seekLocalTarget but in world space.
    /// </summary>
    public float seekTarget(Vector3 target, float strength)
    {
        Vector3 steer = (target - transform.position);
        float d = steer.magnitude;
        steer.Normalize();
        direction += steer * strength;
        return d;
    }

    /// <summary>
    /// targetDir is a struct copy, so normalizing it does not change the caller's vector. The
    /// returned value is its original length.
    /// </summary>
    public float seekDirection(Vector3 targetDir, float strength)
    {
        float d = targetDir.magnitude;
        targetDir.Normalize();
        direction += targetDir * strength;
        return d;
    }

    [HideInInspector]
    public bool hasDieDestiny = false;
    /// <summary>
    /// Advances along the current path once per call and returns true when there is no path or it
    /// has been finished. It steers toward the current node, drives the walk animation and sprite
    /// facing, and calls reachedTiledata when the node is close enough.
    /// </summary>
    public bool updatePathWalk()
    {
        
        // Periodic repath toward targetPos only in normal mode. In other states the timer just
        // restarts.
        timeToReCheck -= Time.deltaTime;
        if (timeToReCheck < 0 && tilemap != null)
        {
            if (onNormalMode() && usePathRegen)
            {
                generatePathTo(targetPos, true);
            } else
            {
                timeToReCheck = intervalToReCheckPath;
            }
        }
        if (currentTilemapPath == null)
        {
            return true;
        }

        // Keeps the index inside the list if the path was replaced by a shorter one. A negative
        // index means the path is done.
        if (currentTilemapNode >= currentTilemapPath.Count)
        {
            currentTilemapNode = currentTilemapPath.Count - 1;
        }else if (currentTilemapNode < 0)
        {
            return true;
        }

        Vector3 targetAgainst = currentTilemapPath[currentTilemapNode].vector3;
        if (usesSoldier && !soldier.isEnemy && soldier.isAlive)
        {
            drawPath();
        }

        float d1 = seekLocalTarget(targetAgainst, seekPathStrength);
        // The returned seek distance is replaced by the RU.Dis2d measure for the arrival test.
        d1 = RU.Dis2d(transform.localPosition, targetAgainst);
        float maxDistanceToReachPath = 0.5f;
        // On the final node with free surroundings the arrival radius shrinks from 0.5 to
        // minlDistToFinalPath (0.35), so the boid settles closer to its exact destination.
        if (currentTilemapNode < 1 && onClearPosition())
        {
            maxDistanceToReachPath = minlDistToFinalPath;
        }

        // Special states drive the position themselves, so arrival is not evaluated while busy.
        if (isBusy())
        {
            return false;
        }

        if (d1 < maxDistanceToReachPath)
        {
            reachedTiledata();
            if (currentTilemapNode<0)
            {
                return true;
            }
        }
        else
        {
            // The walk direction is computed in world space from the tilemap-local waypoint so the
            // sprite faces the same way the HUD shows.
            if (usesSoldier)
            {
                soldier.setWalkAni();
                targetAgainst = tilemap.transform.TransformPoint(targetAgainst);
                globalWalkDir = targetAgainst - transform.position;
                globalWalkDir.Normalize();
                soldier.updateSpriteDirection(globalWalkDir);
            }
        }
        return false;
    }

    public float minlDistToFinalPath = 0.35f;

    /// <summary>
    /// Roll-jump lasts rollJumpTime (1 s) of forced motion, followed by recoverRollJumpTime (0.3 s)
    /// without movement before normal walking resumes.
    /// </summary>
    float rollJumpSpeed = 10;
    float rollJumpTime = 1;
    float recoverRollJumpTime = 0.3f;

    /// <summary>
    /// Draws the path on the HUD as a line that grows by pathDrawLengthSpeed each unscaled second.
    /// It spends the grown length first on the leg from the boid to the current node, then on each
    /// leg toward index 0, and draws a partial segment where the length runs out. For example,
    /// after 0.1 s the budget is 7.2; a 3-unit first leg leaves 4.2 for the following legs.
    /// </summary>
    private void drawPath()
    {
        pathLength += Time.unscaledDeltaTime * pathDrawLengthSpeed;
        float pathTotalLength = pathLength;
        if (currentTilemapNode >= 0)
        {
            // Path tiles may belong to different tilemaps, so each one is converted through its
            // own tilemapRef transform.
            Vector3 target = currentTilemapPath[currentTilemapNode].tilemapRef.transform.TransformPoint(currentTilemapPath[currentTilemapNode].vector3);

            float magnitude = RU.Dis(transform.position, target);
            if (magnitude <= pathTotalLength)
            {

                pathTotalLength -= magnitude;
                GameHudDraw.addSquadPathLine(transform.position+ offsetDrawPath, target+ offsetDrawPath, soldier.soldierIndex);

                if (pathTotalLength <= 0)
                {
                    return;
                }
            }
            else
            {
                // Length ran out on the first leg, so only a stub of pathTotalLength is drawn
                // toward the node.
                Vector3 normal = target - transform.position;
                normal.Normalize();
                GameHudDraw.addSquadPathLine(transform.position + offsetDrawPath, transform.position + (normal * pathTotalLength) + offsetDrawPath, soldier.soldierIndex);

                return;
            }
        }

        // Walks toward the destination, pairing each node with the next lower index.
        for (int a = currentTilemapNode; a > 0; a--)
        {
            Vector3 target = currentTilemapPath[a].tilemapRef.transform.TransformPoint(currentTilemapPath[a].vector3);
            Vector3 target2 = currentTilemapPath[a - 1].tilemapRef.transform.TransformPoint(currentTilemapPath[a - 1].vector3);

            float magnitude = RU.Dis(target, target2);
            if (magnitude <= pathTotalLength)
            {
                GameHudDraw.addSquadPathLine(target + offsetDrawPath, target2 + offsetDrawPath, soldier.soldierIndex);
                pathTotalLength -= magnitude;
                if (pathTotalLength <= 0)
                {
                    return;
                }
            }
            else
            {
                Vector3 normal = target2 - target;
                normal.Normalize();
                GameHudDraw.addSquadPathLine(target + offsetDrawPath, target + (normal * pathTotalLength) + offsetDrawPath, soldier.soldierIndex);
                return;
            }
        }
    }

    /// <summary>
    /// Called when the boid arrives at the current node. It inspects that tile and the next one
    /// (index - 1) to pick a zipline, ladder, jump, slider, tilemap jump or block jump, or plain
    /// walking, then moves the index down by one. Ladder, jump and zipline states call this again
    /// when they finish, so the landing tile is then processed the same way.
    /// </summary>
    private void reachedTiledata()
    {
        if (currentTilemapPath == null)
        {
            return;
        }



        // Arriving at the destination leaves the index at -1, which updatePathWalk reports as
        // finished.
        if (currentTilemapNode <= 0)
        {
            changeState(MOV_NORMAL);
            currentTilemapNode--;
            return;
        }


        if (currentTilemapPath[currentTilemapNode].hasZiplineLock && currentTilemapPath[currentTilemapNode - 1] == currentTilemapPath[currentTilemapNode].ziplineEndTile)
        {

            // A zipline is only boarded when the next waypoint is that zipline's end tile.
            aboardZipLine(currentTilemapPath[currentTilemapNode].zipline);
        }
        else if (currentTilemapPath[currentTilemapNode].isLadder && currentTilemapPath[currentTilemapNode].tileKind != Tiledata.WP_TILEMAP_JUMP)
        {
            // Ladder tile being left: try to climb toward the next tile. Jump-type tiles are
            // excluded so they reach the jump branches.
            if (currentTilemapNode > 0)
            {

                if (eligibleForLadderMode(currentTilemapPath[currentTilemapNode], currentTilemapPath[currentTilemapNode - 1], true))
                {
                }
            }
        }
        else if (currentTilemapNode > 0 && currentTilemapPath[currentTilemapNode - 1].isLadder && currentTilemapPath[currentTilemapNode].tileKind != Tiledata.WP_TILEMAP_JUMP)
        {

            // Next tile is a ladder: try the same check in the downward direction.
            if (eligibleForLadderMode(currentTilemapPath[currentTilemapNode - 1], currentTilemapPath[currentTilemapNode], false))
            {
            }
        }
        else if (currentTilemapPath[currentTilemapNode].tileKind == Tiledata.WP_JUMP)
        {
            // Jump of peak offset 3.5 (height 14 times 0.25 at mid-arc) lasting 1.7 s.
            jumpAboard(14, 1.7f);
        }
        else if (currentTilemapPath[currentTilemapNode].tileKind == Tiledata.WP_SLIDER)
        {
            // A negative height bends the arc downward, dipping 0.25 at mid-slide. The duration
            // scales with the distance, so an 8-unit slide takes 1 s.
            float d = Vector3.Distance(currentTilemapPath[currentTilemapNode].vector3, currentTilemapPath[currentTilemapNode- 1].vector3);
            jumpAboard(-1, d*0.125f);
        }
        else if (currentTilemapPath[currentTilemapNode].tileKind == Tiledata.WP_TILEMAP_JUMP)
        {
            setTilemapJump(currentTilemapPath[currentTilemapNode]);
        }
        else if (tilemap.isBlock(currentTilemapPath[currentTilemapNode], currentTilemapPath[currentTilemapNode - 1])
        && currentTilemapPath[currentTilemapNode].vector3.y > currentTilemapPath[currentTilemapNode - 1].vector3.y)
        {
            
                // Stepping up across a blocked edge becomes a 1-second jump of height 14.
                jumpAboard(14, 1);
            
        }
        else
        {
            changeState(MOV_NORMAL);
        }

        // The index moves down after every branch, including ones that started a special state.
        // Those states target the tile now at the current index.
        currentTilemapNode--;
        // Keeps enteredAboardSection matching whether the new current node has hasAbse.
        if (!enteredAboardSection)
        {
            if (onAboardSection())
            {
                enteredAboardSection = true;
            }
        }
        else
        {
            if (!onAboardSection())
            {
                enteredAboardSection = false;
            }
        }
    }

    /// <summary>
    /// Uses the current node and the next one, not the tiles passed to eligibleForLadderMode. When
    /// the pair is jumpable it starts a 1-second height-14 jump as a side effect.
    /// </summary>
    bool tileJumpCondition()
    {
        bool r = tilemap.tileIsJumpable(currentTilemapPath[currentTilemapNode], currentTilemapPath[currentTilemapNode - 1]);
        if(r)
        jumpAboard(14, 1);
        return r;
    }

    /// <summary>
    /// Clears the path so updatePathWalk returns true and hasNoPath reports true. The node index is
    /// left as is.
    /// </summary>
    internal void resetPath()
    {
        currentTilemapPath = null;
        hasDieDestiny = false;
    }

    /// <summary>
    /// True while the current node has hasAbse. getPath and generatePathTo refuse new paths in that
    /// case, and rollJumpToPos will not start.
    /// </summary>
    internal bool onAboardSection()
    {
        if (currentTilemapPath != null && currentTilemapNode >= 0 && currentTilemapPath[currentTilemapNode].hasAbse)
            return true;
        return false;
    }

    /// <summary>
    /// Saves the current tilemap and world position as the fallback, hands the soldier to the
    /// destination tilemap, then jumps with height 5 for a duration of one eighth of the distance
    /// to the next tile.
    /// </summary>
    void setTilemapJump(Tiledata td)
    {
        lastTilemapSafe = tilemap;
        lastAboardSafePoint = transform.position;
        td.tilemapToJump.plantSoldierOnBoid(soldier);
        float d = Vector3.Distance(transform.localPosition, currentTilemapPath[currentTilemapNode - 1].vector3);
        jumpAboard(5, d * 0.125f);
    }

    /// <summary>
    /// Swaps the path in without resetting the index or pathLength.
    /// </summary>
    internal void getPostRollData(List<Tiledata> path)
    {
        currentTilemapPath = path;
        
    }

    void changeState(int newState)
    {
        movState = newState;
    }

    /// <summary>
    /// Starts an upward climb. It snaps x and z to the bottom ladder tile in world space while
    /// keeping the current height.
    /// </summary>
    internal void initLadder(Vector3 endPoint, Vector3 endLadder)
    {
        ladderTileDown = endPoint;
        ladderTileUp = endLadder;
        ladderModeUp = true;
        Vector3 target = tilemap.transform.TransformPoint(ladderTileDown);
        target.y = transform.position.y;
        transform.position = target;
        changeState(MOV_LADDER);
    }

    /// <summary>
    /// Decides whether moving between two tiles should be a ladder climb and, if so, enters ladder
    /// mode. The climb happens when the destination end has hasAbse or the edge is blocked, unless
    /// tileJumpCondition finds it jumpable, in which case a jump is started instead and false is
    /// returned.
    /// </summary>
    bool eligibleForLadderMode(Tiledata tileDown, Tiledata tileUp, bool goUp)
    {
        // Identical positions mean there is no vertical distance to climb.
        if (tileDown.vector3.x == tileUp.vector3.x && tileDown.vector3.y == tileUp.vector3.y && tileDown.vector3.z == tileUp.vector3.z)
        {

            return false;
        }

        // Going up checks the lower tile's hasAbse, and going down checks the upper tile's.
        bool cond = false;
        if (goUp)
        {
            if (tileDown.hasAbse)
            {
                cond = true;
            }
        }
        else
        {
            if (tileUp.hasAbse)
            {
                cond = true;
            }
        }
        if (cond || tilemap.isBlock(tileDown, tileUp))
        {
            
            if (tileJumpCondition())
            {
                RU.drawCross(tilemap.transform.TransformPoint(tileDown.vector3), Color.red);
                RU.drawCross(tilemap.transform.TransformPoint(tileUp.vector3), Color.green);
                return false;
            }else
            {
                ladderTileDown = tileDown.vector3;
                ladderTileUp = tileUp.vector3;
                ladderModeUp = goUp;
                Vector3 target;
                // Aligns with the ladder object when the tile has one, otherwise with the tile's
                // world position.
                if (tileDown.ladderObj != null)
                {

                    target = tileDown.ladderObj.transform.position;

                }
                else
                {
                    target = tilemap.transform.TransformPoint(tileDown.vector3);
                }
                target.y = transform.position.y;
                if (!goUp)
                {
                    // Descents start 2 units below the current height. That is the same margin
                    // updateLadderMode uses when it ends an ascent.
                    target.y -= 2;
                }
                transform.position = target;
                changeState(MOV_LADDER);
                // The facing comes from whichever of the two tiles is the ladder. It stays zero if
                // neither is.
                Vector3 ladderDir = Vector3.zero;
                if (currentTilemapPath[currentTilemapNode].isLadder)
                    ladderDir = currentTilemapPath[currentTilemapNode].getLadderDir();
                else if (currentTilemapPath[currentTilemapNode - 1].isLadder)
                    ladderDir = currentTilemapPath[currentTilemapNode - 1].getLadderDir();

                ladderDir.Normalize();
                soldier.updateSpriteDirection(ladderDir);
                soldier.setLadderAni();
                return true;
            }

        }

        return false;
    }

    /// <summary>
    /// World position of the destination tile, converted through this boid's tilemap.
    /// </summary>
    internal Vector3 globalPathPosZero()
    {
        return tilemap.transform.TransformPoint(currentTilemapPath[0].vector3);
    }

    internal bool onDash()
    {
        return dashTime > 0;
    }

    /// <summary>
    /// Snaps to the end of the ladder in the climb direction and then processes the next waypoint
    /// through reachedTiledata.
    /// </summary>
    void exitLadderMode()
    {
        if (ladderModeUp)
        {
            transform.position = tilemap.transform.TransformPoint(ladderTileUp);
        }
        else
        {

            transform.position = tilemap.transform.TransformPoint(ladderTileDown);
        }

        changeState(MOV_NORMAL);

        reachedTiledata();
    }

    /// <summary>
    /// Moves vertically until the boid is near the ladder end. It climbs at ladderSpeed × dashRatio
    /// (2.5 × 2 = 5 units/s) and descends at 2.5 units/s.
    /// </summary>
    void updateLadderMode()
    {
        Vector3 pos = transform.position;
        if (ladderModeUp)
        {
            pos.y += Time.deltaTime * ladderSpeed * dashRatio;
            // Ascents end 2 units short of the top tile's height, and descents end 0.5 above the
            // bottom tile's height. exitLadderMode then snaps to the exact tile.
            if (transform.localPosition.y > ladderTileUp.y - 2)
            {
                exitLadderMode();
                return;
            }
        }
        else
        {
            pos.y -= Time.deltaTime * ladderSpeed;
            if (transform.localPosition.y < ladderTileDown.y + 0.5f)
            {
                exitLadderMode();
                return;
            }
        }
        transform.position = pos;
    }

    /// <summary>
    /// Only starts when the cooldown has run out. Both timers are set to 2 s, so a new dash cannot
    /// start until dashRefill, which drains in lateUpdateMovement, reaches zero.
    /// </summary>
    internal void performDash()
    {
        if (dashRefill <= 0)
        {
            dashRefill = 2;
            dashTime = 2;
        }
    }

    /// <summary>
    /// Accumulates a push in tilemap local space for lateUpdateMovement to apply.
    /// </summary>
    internal void getPush(Vector3 push)
    {
        if (!pushable)
        {
            return;
        }
        if (tilemap != null)
        {
            // Converted to tilemap local space because movement is applied to localPosition.
            push = tilemap.transform.InverseTransformDirection(push);
        }
        // The first push of a frame replaces the old values, and LateUpdate re-arms the lock.
        // Later pushes in the same frame add 27.5% of their magnitude, capped at 1.25. For
        // example, 0.6 then 1.0 gives 0.6 + 0.275 = 0.875.
        if (pushGainLock)
        {
            pushForce = push.magnitude;
            pushVector = push.normalized;
            pushGainLock = false;
        }
        else
        {
            if (pushForce > 0)
            {
                pushForce += push.magnitude * 0.275f;
            }
            else
            {
                pushForce += push.magnitude;
            }
            pushVector += push.normalized;
            if (pushForce > 1.25f)
            {
                pushForce = 1.25f;
            }
        }
        onPush = true;
    }

    /// <summary>
    /// Adds separation and cohesion to direction. Idle boids only separate from other idle boids,
    /// using separeteIddleStrength.
    /// </summary>
    void Update()
    {
        if (!working)
        {
            return;
        }

        if (!iddle)
        {
            if (useSeparation)
            {
                direction += separation() * separationStrength;
            }

            if (doCohesion)
            {
                direction += cohesion() * cohesionStrength;
            }
        }
        else if (separateIddle)
        {
            direction += separation(true) * separeteIddleStrength;
        }
    }
    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Turns the accumulated steering into motion for the current state, then clears the per-frame
    /// accumulators. Disabled boids only let a dead, non-enemy soldier on a ladder slide down.
    /// </summary>
    void LateUpdate()
    {

        if (!working)
        {



            // The body slides down at 10 units/s and stops exactly at the ladder's lower tile.
            if (movState == MOV_LADDER && !soldier.isAlive && !soldier.isEnemy)
            {
                if (transform.localPosition.y > ladderTileDown.y)
                {
                    Vector3 locPos = transform.localPosition;
                    locPos.y -= Time.deltaTime * 10f;
                    if (locPos.y < ladderTileDown.y)
                    {
                        locPos = ladderTileDown;
                    }
                    transform.localPosition = locPos;
                }
            }

            return;
        }

        if (!iddle && useAligment)
        {
            Debug.Log("n: "+base.name+" use alignment" );
            direction += alignment() * alignmentStrength;
        }



        // Drive mode adds inertia. The new input is scaled to 1/mass and added to last frame's
        // direction, so with mass 5 it adds 0.2 to a unit-length heading before renormalizing.
        if (driveMode && direction.magnitude != 0)
        {
            direction.Normalize();
            direction /= mass;
            direction = direction + lastDirection;
        }
        direction.Normalize();

        // The dash timer runs down in every state, even when dashRefill is not draining.
        dashTime -= Time.deltaTime;

        // Decays the push by one unit per second and drops it once it is effectively zero.
        if (onPush)
        {
            if (pushForce <= 0.00001f)
            {
                pushVector = Vector3.zero;
                onPush = false;
            }
            else
            {
                pushForce -= Time.deltaTime;
            }
        }
        if (movState == MOV_NORMAL)
        {
            lateUpdateMovement();
        }
        else if (movState == MOV_LADDER)
        {
            // In ladder state a dead soldier slides toward the lower tile at 1 unit/s instead of
            // climbing, and only non-enemy soldiers move.
            if (soldier.isAlive)
            {

                updateLadderMode();
            }
            else
            {
                Debug.Log(base.name + " - " + transform.localPosition.y + " - " + ladderTileDown.y);

                if (!soldier.isEnemy)
                {
                    if (transform.localPosition.y > ladderTileDown.y)
                    {
                        Vector3 locPos = transform.localPosition;
                        locPos.y -= Time.deltaTime;

                        if (locPos.y < ladderTileDown.y)
                        {
                            locPos = ladderTileDown;

                        }
                        transform.localPosition = locPos;

                    }
                }
            }
        }
        else if (movState == MOV_JUMP)
        {
            updateJump();
        }
        else if (movState == MOV_ZIPLINE)
        {
            updateZipLine();
        }
        else if (movState == MOV_ROLLJUMP)
        {
            // During a roll-jump the path is still tracked: nodes within 3.5 units are skipped
            // unless either the node or the next one has hasAbse. This keeps the index from
            // falling behind the roll.
            if (currentTilemapPath != null && currentTilemapNode > 0 && currentTilemapNode < currentTilemapPath.Count)
            {
                Vector3 targetAgainst = currentTilemapPath[currentTilemapNode].vector3;

                if (usesSoldier && !soldier.isEnemy && soldier.isAlive)
                {
                    drawPath();
                }

                float d = seekLocalTarget(targetAgainst, seekPathStrength);
                float d1 = RU.Dis2d(targetAgainst, transform.localPosition);

                if (d1 < 3.5f && !currentTilemapPath[currentTilemapNode - 1].hasAbse && !currentTilemapPath[currentTilemapNode].hasAbse)
                {

                    currentTilemapNode--;
                }

            }

            // For the first second the roll direction overrides steering. Between 0 and -0.3 s the
            // boid stays still, and after that normal walking and a repath resume.
            rollJumpTime -= Time.deltaTime;
            if (rollJumpTime > 0)
            {
                direction = rollJumpDir;
                lateUpdateMovement();
            }
            else if (rollJumpTime < -recoverRollJumpTime)
            {
                resumeFromRollJumpTime();
            }
        }
        // Only drive mode records the heading used for inertia on the next frame.
        if (driveMode && direction.magnitude != 0)
        {
            lastDirection = direction;
            lastDirectionWhenMoving = direction;
        }

        // Clears per-frame state. lastPos becomes the reference for the next frame's tilemap
        // checks, and pushGainLock re-arms the replace-on-first-push rule in getPush.
        lastPos = transform.localPosition;
        direction = Vector3.zero;
        pushGainLock = true;
    }

    /// <summary>
    /// Moves the boid along direction in small steps, applying speed, dash, swamp, push and
    /// roll-jump factors. After each step it resolves tilemap collisions and, at the end, the floor
    /// height.
    /// </summary>
    void lateUpdateMovement()
    {
        Tiledata td = tilemap.getTileAtLocalPos(transform.localPosition);
        // Remembers the last walkable tile. On a non-walkable tile the boid is snapped back to it,
        // and Debug.Break pauses the editor.
        if (td.isWalkable())
        {
            lastSafeTile = td;
        }
        else
        {
            td = lastSafeTile;
            transform.localPosition = td.vector3;
            lastPos = transform.localPosition;
            Debug.Log("ATENTION!!!! This is a non walkable tile fuckin fix");
            RU.drawColumn(transform.position, Color.yellow, 32);
            Debug.Break();
        }

        dashRefill -= Time.deltaTime;
        // Dash multiplier: 2 while more than 0.5 s remains, then 1 + dashTime, easing to 1. For
        // example, 0.3 s left gives 1.3.
        float dashing = 1;
        if (dashTime > 0)
        {
            if (dashTime > 0.5f)
            {
                dashing = dashRatio;
            }
            else
            {
                dashing = 1 + dashTime;
            }
        }

        Vector3 pos = ((direction) * Time.deltaTime) * speed * dashing;
        if (td != null)
        {

            // Swamp tiles halve the move.
            if (td.isSwamp)
            {
                pos *= 0.5f;
            }
        }

        if (onPush)
        {
            if (pushForce <= 0.00001f)
            {
                pushVector = Vector3.zero;
                onPush = false;
            }
            else
            {

                // pushVector is a sum of unit vectors and is not renormalized, so several pushes
                // in one frame add up.
                pos += pushVector * pushForce * Time.deltaTime * pushResistanceRatio * 4;
            }
        }

        // Roll-jumps move at twice the normal distance.
        if (movState == MOV_ROLLJUMP)
            pos *= 2;

        float magnitude = pos.magnitude;

        Vector3 extraSep = Vector3.zero;
        pos.Normalize();
        // Sub-steps the move so that no step is large enough to pass through a tile wall. With
        // halfSize 0.25, each step moves at most 0.125 and uses up 0.15 of the remaining length,
        // so a 0.2 move becomes steps of 0.125 and 0.05.
        while (magnitude > 0)
        {// shadow insertion. thickness of collisions
            if (magnitude < halfSize - 0.125f)
            {
                extraSep = pos * magnitude;
            }
            else
            {
                extraSep = pos * (halfSize - 0.125f);
            }
            magnitude -= (halfSize - 0.1f);

            transform.localPosition = transform.localPosition + extraSep;

            if (separateFromTilemap)
            {
                // Tilemap separation adjusts the position using the move from lastPos to the new
                // position and the boid's full size.
                tilemap.separateFromTilemap(gameObject, lastPos, transform.localPosition, fullSize);
            }


            // When crossing a blocked edge with a tilemap jump pending, eight probe offsets along
            // the walk direction (0 to 7 frame-steps) are tested against tilemapToJump. The first
            // unblocked one moves the soldier onto that tilemap; if none is unblocked, the
            // position returns to lastPos.
            if (jumpTilemap && tilemap.isBlock(tilemap.getTileAtLocalPos(lastPos), tilemap.getTileAtLocalPos(transform.localPosition)))
            {
                bool jumped = false;
                for (int a = 0; a < 8; a++)
                {
                    Vector3 newPos = transform.localPosition + direction * Time.deltaTime * speed *a;
                    if (!tilemap.isBlock(tilemap.getTileAtLocalPos(lastPos), tilemapToJump.getTileAtLocalPos(newPos)))
                    {
                        jumped = true;
                        transform.localPosition = newPos;
                        tilemapToJump.plantSoldierOnBoid(soldier);
                        break;
                    }
                }
                if (!jumped)
                {
                    transform.localPosition = lastPos;
                }
            }
        }
        // Snaps height to the tile's y so the boid follows the floor. A y of 9999 leaves the
        // height unchanged.
        if (floorYCorrection && td != null)
        {
            Vector3 locPos = transform.localPosition;

            if (usesSoldier && !soldier.dontUpdateYFlag)
            {
                locPos.y = td.vector3.y;
            }
            else
            {
                locPos.y = td.vector3.y;
            }
            if (locPos.y != 9999)
                transform.localPosition = locPos;
        }


    }

    /// <summary>
    /// Also updates lastPos so the next movement step does not treat the teleport as a move through
    /// tiles.
    /// </summary>
    internal void setHardPositionLocal(Vector3 localPos)
    {
        transform.localPosition = localPos;
        lastPos = localPos;
    }

    internal void setHardPosition(Vector3 pos)
    {
        transform.position = pos;
        lastPos = transform.localPosition;
    }

    Vector3 separation()
    {
        return separation(false);
    }
    /// <summary>
    /// Points away from neighbours whose separation radii overlap this boid's, as the negated
    /// average x/z offset. iddleOnly limits it to idle boids. Bounceable boids also push themselves
    /// with one eighth of the raw vector.
    /// </summary>
    Vector3 separation(bool iddleOnly)
    {



        Vector3 vCloseGuys = new Vector3();
        int totalCloseGuys = 0;
        for (int a = 0; a < boidSoldiers.Count; a++)     //the entire boodsoldier
        {
            if (boidSoldiers[a] == null)
            { continue; }

            if (!boidSoldiers[a].working)
            {
                continue;
            }

            if (iddleOnly && !boidSoldiers[a].iddle)
            {
                continue;
            }

            if (boidSoldiers[a] == this)
            {
                continue;
            }

            float dist = (boidSoldiers[a].transform.localPosition - transform.localPosition).magnitude;
            // The threshold is the sum of both radii, so a boid with a larger radius keeps others
            // further away.
            if (dist < (separationRadius+ boidSoldiers[a].separationRadius))
            {
                vCloseGuys.x += boidSoldiers[a].transform.localPosition.x - transform.localPosition.x;
                vCloseGuys.z += boidSoldiers[a].transform.localPosition.z - transform.localPosition.z;
                totalCloseGuys++;
            }
        }
        vCloseGuys.x /= totalCloseGuys;
        vCloseGuys.z /= totalCloseGuys;

        // Negated so that the result points away from the crowd.
        vCloseGuys.x *= -1;
        vCloseGuys.z *= -1;

        if (bounceable && totalCloseGuys > 0)
        {
            getPush(vCloseGuys*0.125f);
        }

        vCloseGuys.Normalize();
        return vCloseGuys;
    }

    internal void forcePosUpdate()
    {
        lastPos = transform.localPosition;
    }

    /// <summary>
    /// Average x/z heading of working, non-idle boids within alignmentRadius, normalized. Each
    /// boid's direction field is read as it stands when this runs.
    /// </summary>
    Vector3 alignment()
    {
        Vector3 vCloseGuys = new Vector3();
        int totalCloseGuys = 0;
        for (int a = 0; a < boidSoldiers.Count; a++)     //the entire boodsoldier
        {
            if (!boidSoldiers[a].working)
            { continue; }
            if (boidSoldiers[a].iddle)
            { continue; }
            float dist = (boidSoldiers[a].transform.localPosition - transform.localPosition).magnitude;
            if (dist < alignmentRadius)
            {
                vCloseGuys.x += boidSoldiers[a].direction.x;
                vCloseGuys.z += boidSoldiers[a].direction.z;
                totalCloseGuys++;
            }
        }
        vCloseGuys.x /= totalCloseGuys;
        vCloseGuys.z /= totalCloseGuys;

        vCloseGuys.Normalize();
        return vCloseGuys;
    }
    /// <summary>
    /// Points from this boid toward the average x/z position of working, non-idle boids within
    /// cohesionRadius.
    /// </summary>
    Vector3 cohesion()
    {
        Vector3 vCloseCenter = new Vector3();
        int totalCloseCenters = 0;
        for (int a = 0; a < boidSoldiers.Count; a++)     //the entire boodsoldier
        {
            if (!boidSoldiers[a].working)
            { continue; }
            if (boidSoldiers[a].iddle)
            { continue; }
            float dist = (boidSoldiers[a].transform.localPosition - transform.localPosition).magnitude;
            if (dist < cohesionRadius)
            {
                vCloseCenter.x += boidSoldiers[a].transform.localPosition.x;
                vCloseCenter.z += boidSoldiers[a].transform.localPosition.z;
                totalCloseCenters++;
            }
        }

        vCloseCenter.x /= totalCloseCenters;
        vCloseCenter.z /= totalCloseCenters;

        vCloseCenter.x = vCloseCenter.x - transform.localPosition.x;
        vCloseCenter.z = vCloseCenter.z - transform.localPosition.z;

        vCloseCenter.Normalize();
        return vCloseCenter;
    }

    /// <summary>
    /// Reflects dir off the edge between two tiles. The x part is flipped when both tiles share an
    /// x coordinate, otherwise the z part when they share z, otherwise both. The tiles and the
    /// result are drawn for debugging.
    /// </summary>
    Vector3 checkForBlock(Vector3 p1, Vector3 p2, Vector3 dir)
    {
        Vector3 tp1 = tilemap.getTileRoundPosFromLocalCoord(p1);
        Vector3 tp2 = tilemap.getTileRoundPosFromLocalCoord(p2);
        tilemap.drawTile(p1, Color.red);
        tilemap.drawTile(p2, Color.green);

        if (tp1.x == tp2.x)
        {
            dir.x *= -1;
        }
        else if (tp1.z == tp2.z)
        {
            dir.z *= -1;
        }
        else
        {
            dir *= -1;

        }
        tilemap.drawTile(p1 + dir * 2, Color.blue);
        return dir;
    }
    /// <summary>
    /// Adds nothing when summed into a steering vector.
    /// </summary>
    Vector3 bounceFromTilemap()
    {
        return Vector3.zero;
    }
    /// <summary>
    /// Returns the tile's direction scaled by the last non-zero tile orientation. A zero
    /// orientation keeps the previous tileMapForward.
    /// </summary>
    Vector3 tilemapDirection()
    {


        if (!followTilemapDirection)
        {
            return Vector3.zero;
        }
        Vector3 dir = tilemap.getTileDirection(transform.position);
        float tempOrientation = tilemap.getTileOrientation(transform.position);
        if (tempOrientation != 0)
        {
            tileMapForward = tempOrientation;
        }

        return tileMapForward * dir;
    }

    internal void generatePathTo(Vector3 targetPos)
    {
        generatePathTo(targetPos, false);
    }

    /// <summary>
    /// Restarts the repath timer and requests a new path to targetPos. It is skipped while aboard a
    /// hasAbse section or busy, and passes rePath true so the HUD line keeps its drawn length.
    /// </summary>
    internal void generatePathTo(Vector3 targetPos, bool ignoreFirstWaypoint)
    {
        timeToReCheck = intervalToReCheckPath;

        if (onAboardSection() || isBusy())
            return;
        getPath(TilemapUtilities.getPath(gameObject, targetPos), true);
    }

    internal void getPath(List<Tiledata> path)
    {
        getPath(path, false);
    }

    /// <summary>
    /// Installs a path and starts walking it from its last index. The first node gets the same
    /// special-tile handling as reachedTiledata so zipline, jump, slider and step-up starts begin
    /// immediately. A null path instead puts the boid back into normal mode.
    /// </summary>
    internal void getPath(List<Tiledata> path, bool rePath)
    {
        if (!rePath)
        {
            pathLength = 0;
        }

        // Roll-jumps and hasAbse sections keep the path they already have.
        if (movState == MOV_ROLLJUMP)
        {
            return;
        }
        if (onAboardSection())
        {
            Debug.Log("não vou cara!");
            return;
        }


        currentTilemapPath = path;
        if (currentTilemapPath != null)
        {
            currentTilemapNode = currentTilemapPath.Count - 1;
            // Already on a ladder: the climb direction comes from whether the edge between the
            // first two nodes is blocked. When climbing, the first node is skipped.
            if (movState == MOV_LADDER)
            {
                ladderModeUp = tilemap.isBlock(currentTilemapPath[currentTilemapNode - 1], currentTilemapPath[currentTilemapNode]);
                if (ladderModeUp)
                {
                    currentTilemapNode--;
                }
                else
                {
                    tilemap.drawGLTile(currentTilemapPath[currentTilemapNode - 1]);
                    tilemap.drawGLTile(currentTilemapPath[currentTilemapNode]
                 );
                }


            }
            // The destination is stored in world space through its own tilemap so later repaths
            // aim at it even after changing tilemaps.
            targetPos = currentTilemapPath[0].tilemapRef.transform.TransformPoint(currentTilemapPath[0].vector3);

            if (currentTilemapPath[currentTilemapNode].hasZiplineLock && currentTilemapPath[currentTilemapNode - 1] == currentTilemapPath[currentTilemapNode].ziplineEndTile)
            {
                aboardZipLine(currentTilemapPath[currentTilemapNode].zipline);
                currentTilemapNode--;
            }
            else if (currentTilemapPath[currentTilemapNode].tileKind == Tiledata.WP_JUMP)
            {
                // A path starting on a jump tile gets a longer 2-second jump than the 1.7 s used
                // mid-path.
                jumpAboard(14, 2);
                currentTilemapNode--;
            }
            else if (currentTilemapPath[currentTilemapNode].tileKind == Tiledata.WP_TILEMAP_JUMP)
            {
                setTilemapJump(currentTilemapPath[currentTilemapNode]);
                currentTilemapNode--;
            }
            else if (currentTilemapPath[currentTilemapNode].tileKind == Tiledata.WP_SLIDER)
            {

                float d = Vector3.Distance(currentTilemapPath[currentTilemapNode].vector3, currentTilemapPath[currentTilemapNode - 1].vector3);
                jumpAboard(-1, d*0.125f);
                currentTilemapNode--;
            }
            else if (currentTilemapNode > 0 && tilemap.isBlock(currentTilemapPath[currentTilemapNode], currentTilemapPath[currentTilemapNode - 1])
                && (currentTilemapPath[currentTilemapNode].vector3.y > currentTilemapPath[currentTilemapNode - 1].vector3.y))
            {
                if (tileJumpCondition())
                {
                    currentTilemapNode--;
                }
            }
            else
            {
                if (movState != MOV_LADDER)
                {
                    Tiledata td = tilemap.getTileAtLocalPos(transform.localPosition);
                    // Skips the first node when it is the tile already underneath, unless either
                    // of the first two nodes is a ladder, because ladder entry is handled on
                    // arrival at that node.
                    if (currentTilemapPath[currentTilemapNode].x == td.x && currentTilemapPath[currentTilemapNode].y == td.y && !currentTilemapPath[currentTilemapNode].isLadder && currentTilemapNode > 0 && !currentTilemapPath[currentTilemapNode - 1].isLadder)
                    {
                        currentTilemapNode--;
                    }
                }
            }
        }
        else
        {



            timeToReCheck = intervalToReCheckPath;
            setStandard();
            // With no path, reachedTiledata returns at once, so this leaves the boid in normal
            // mode with the repath timer restarted.
            reachedTiledata();

        }
        // Clamps the index so a start that consumed the only remaining node leaves the final node
        // active.
        if (currentTilemapNode < 0)
        {
            currentTilemapNode = 0;
        }

    }

    internal bool onZipline()
    {
        return movState == MOV_ZIPLINE;
    }

    internal bool onJump()
    {
        return movState == MOV_JUMP;
    }

    /// <summary>
    /// Records the current local position and tilemap as the return point.
    /// </summary>
    public void enableDieDestiny()
    {
        hasDieDestiny = true;
        lastSafePos = transform.localPosition;
        lastTilemapSafe = tilemap;
        lastAboardSafePoint = transform.localPosition;
    }

    internal void disableDieDestiny()
    {
        hasDieDestiny = false;
    }

    internal void exitDieDestiny(Vector3 endPos)
    {
        hasDieDestiny = false;
    }

    /// <summary>
    /// Jump start in tilemap local space and the tile being jumped to.
    /// </summary>
    Vector3 jumpStartPos;
    Tiledata jumpEndTile;

    /// <summary>
    /// Enters zipline state along the segment from the current node to the next one. It saves the
    /// current local position and tilemap as the safe point, starts at a quarter of the zipline's
    /// speed and faces the sprite along the ride direction.
    /// </summary>
    private void aboardZipLine(Zipline zipline)
    {
        lastSafePos = transform.localPosition;
        lastTilemapSafe = tilemap;
        lastAboardSafePoint = transform.localPosition;
        changeState(MOV_ZIPLINE);
        currentZipline = zipline;
        ziplineSpeed = zipline.getSpeed() * 0.25f;
        zipTile1 = currentTilemapPath[currentTilemapNode].vector3;
        zipTile2 = currentTilemapPath[currentTilemapNode - 1].vector3;
        
        // The ride direction depends on which zipline end the current tile belongs to. It selects
        // both the direction passed to getPos and the sprite facing.
        zipforward = zipline.isZipforward(currentTilemapPath[currentTilemapNode]);
        ziplineRatio = 0;
        soldier.playAni("setToZipline");
        if (zipforward)
        {
            soldier.updateSpriteDirection(zipline.points[1].transform.position - zipline.points[0].transform.position);
        }
        else
        {
            soldier.updateSpriteDirection(zipline.points[0].transform.position - zipline.points[1].transform.position);
        }
    }

    /// <summary>
    /// Starts a 1-second, height-14 jump to the given tile outside any path, and re-enables the
    /// boid. The end tile becomes the safe position.
    /// </summary>
    internal void safeJumpTo(Tiledata endPos)
    {
        working = true;
        
        float height = 14;
        float seconds = 1;

        jumpEndTile = endPos;
        lastSafePos = jumpEndTile.vector3;
        changeState(MOV_JUMP);

        Vector3 endVector = jumpEndTile.vector3;
        Vector3 newWalkDir = tilemap.transform.TransformPoint(endVector) - tilemap.transform.TransformPoint(transform.localPosition);
        jumpStartPos = tilemap.transform.InverseTransformPoint(transform.position);

        soldier.updateSpriteDirection(newWalkDir);
        soldier.setJumpAni();
        jumpRatio = 0f;

        float jumpHeight = height;

        jumpSeconds = seconds;
        jumpA = jumpHeight * -1;
        jumpB = jumpHeight;
        jumpC = 0;
        jumpIsDone = false;


    }

    /// <summary>
    /// Starts a jump from the current position to the next waypoint. str is the arc height (peak
    /// offset str/4) and seconds is the duration. Nothing happens on the final node, since there is
    /// no next tile.
    /// </summary>
    void jumpAboard(float str, float seconds)
    {
        if (currentTilemapNode <= 0)
            return;
        lastSafePos = transform.position;
        changeState(MOV_JUMP);

        Vector3 endVector = currentTilemapPath[currentTilemapNode - 1].vector3;

        Vector3 newWalkDir = tilemap.transform.TransformPoint(endVector )- tilemap.transform.TransformPoint(transform.localPosition);
        jumpStartPos = tilemap.transform.InverseTransformPoint(transform.position);

        jumpEndTile = currentTilemapPath[currentTilemapNode - 1];

        if (soldier == null)
        {
            Debug.Log("soldier is null? really?");
        }

        soldier.updateSpriteDirection(newWalkDir);
        soldier.setJumpAni();
        jumpRatio = 0;

        float jumpHeight = str;
        jumpSeconds =seconds;
        jumpA = jumpHeight * -1;
        jumpB = jumpHeight;
        jumpC = 0;
        jumpIsDone = false;
    }

    /// <summary>
    /// Ride progress from 0 to 1, its growth rate, and the tile where the ride ends.
    /// </summary>
    float ziplineRatio = 0;
    float ziplineSpeed = 1;
    Zipline currentZipline;
    Vector3 zipTile1;
    Vector3 zipTile2;

    /// <summary>
    /// Fallback position stored when entering jumps, ziplines, no-control and the state set by
    /// enableDieDestiny.
    /// </summary>
    internal Vector3 lastSafePos;

    bool zipforward;
    bool jumpIsDone = false;
    /// <summary>
    /// The rate starts at a quarter of the zipline speed and grows by 2 per second each second. For
    /// example, a speed of 2 starts at 0.5 per second. At a ratio of 1 the boid snaps to the end
    /// tile and resumes the path.
    /// </summary>
    private void updateZipLine()
    {
        ziplineRatio += Time.deltaTime * ziplineSpeed;
        ziplineSpeed += Time.deltaTime * 2;



        if (ziplineRatio > 1)
        {
            ziplineRatio = 1;

        }

        transform.position = currentZipline.getPos(ziplineRatio, zipforward);

        if (ziplineRatio >= 1)
        {
            soldier.dropParachuteItemOnly = false;
            jumpIsDone = true;
            transform.localPosition = zipTile2;

            setStandard();
            reachedTiledata();
        }
    }
    void updateJump()
    {
        if (onDash())
        {
            // Dashing advances the jump twice as fast without changing the arc.
            jumpRatio += Time.deltaTime / jumpSeconds * dashRatio;
        }
        else
        {
            jumpRatio += Time.deltaTime / jumpSeconds;
        }
        if (jumpRatio > 1)
        {
            jumpRatio = 1;

        }
        Vector3 newPos = Vector3.Lerp(jumpStartPos, jumpEndTile.vector3, jumpRatio);

        // The height offset is jumpA·r² + jumpB·r = h·r(1−r). With h = 14 it is 3.5 at r = 0.5 and
        // 0 at both ends, so the boid lands on the tile.
        newPos.y += jumpRatio * jumpRatio * jumpA + jumpB*jumpRatio;

        transform.localPosition = newPos;



        // On landing the boid snaps to the end tile. Calling reachedTiledata then processes the
        // landing tile, which is the current node by now, so the walk continues.
        if (jumpRatio >= 1)
        {
            soldier.dropParachuteItemOnly = false;
            jumpIsDone = true;
            transform.localPosition = jumpEndTile.vector3;

            setStandard();
            reachedTiledata();
        }
    }
    /// <summary>
    /// Clears leftover push so the boid does not drift after a special state ends.
    /// </summary>
    internal void setStandard()
    {
        changeState(MOV_NORMAL);
        pushForce = 0;
    }

    internal bool onNormalMode()
    {
        return movState == MOV_NORMAL;
    }

    /// <summary>
    /// Scans from the walking end of the path toward the destination for the first tile that is not
    /// a ladder, jump or tilemap jump, and returns its world position. Vector3.zero means none was
    /// found.
    /// </summary>
    internal Vector3 getFirstWalkableTileGlobalPos()
    {
        for(int a=currentTilemapPath.Count-1;a>=0;a--)
        {
            if (!currentTilemapPath[a].isLadder && currentTilemapPath[a].tileKind != Tiledata.WP_JUMP && currentTilemapPath[a].tileKind !=Tiledata.WP_TILEMAP_JUMP)
            {
                return currentTilemapPath[a].tilemapRef.transform.TransformPoint(currentTilemapPath[a].vector3);
            }
            
        }
        return Vector3.zero;
    }

    internal bool hasNoPath()
    {
        return currentTilemapPath == null;
    }

    /// <summary>
    /// Scales from the speed captured in Awake, so 0.5 halves it no matter how often this is
    /// called.
    /// </summary>
    internal void decreaseSpeed(float freezeRatio)
    {
        speed = originalSpeed * freezeRatio;
    }

    internal void recoverSpeed()
    {
        speed = originalSpeed;
    }

    internal bool freeToLookToWeaponDirection()
    {
        if (movState == MOV_ROLLJUMP)
            return false;
        return true;
    }

    Vector3 rollJumpDir;
    /// <summary>
    /// Starts a roll toward a world position from normal walking, if the soldier is alive and not
    /// in a hasAbse section. The world direction sets the sprite facing, and the same direction
    /// recomputed in tilemap local space drives movement.
    /// </summary>
    internal void rollJumpToPos(Vector3 pos)
    {
        if (movState == MOV_NORMAL && soldier.isAlive)
        {
            if (!onAboardSection())
            {
                Vector3 p1 = transform.position;
                Vector3 p2 = pos;

                rollJumpDir = p2 - p1;
                rollJumpDir.Normalize();
                rollJumpTime = 1;

                soldier.setRollAni();
                changeState(MOV_ROLLJUMP);
                soldier.updateSpriteDirection(rollJumpDir);

                p1 = transform.localPosition;
                p2 = tilemap.transform.InverseTransformPoint(pos);
                rollJumpDir = p2 - p1;
                rollJumpDir.Normalize();
            }
        }
    }

    /// <summary>
    /// Rolls toward the first entry of the given path and disables the soldier's box collider.
    /// resumeFromRollJumpTime enables it again when the roll ends.
    /// </summary>
    internal void rollJumpToPath(List<Tiledata> tempPath)
    {
        if (movState == MOV_NORMAL)
        {
            Vector3 p1 = tilemap.transform.TransformPoint(transform.localPosition);
            Vector3 p2 = tilemap.transform.TransformPoint(tempPath[0].vector3);

            rollJumpDir = p2 - p1;
            rollJumpDir.Normalize();
            rollJumpTime = 1;

            soldier.setRollAni();
            changeState(MOV_ROLLJUMP);
            soldier.updateSpriteDirection(rollJumpDir);
            soldier.boxCollider.enabled = false;

            p1 = transform.localPosition;
            p2 = (tempPath[0].vector3);
            rollJumpDir = p2 - p1;
            rollJumpDir.Normalize();
        }
    }

    /// <summary>
    /// Returns to walking and repaths to the destination saved before the roll.
    /// </summary>
    private void resumeFromRollJumpTime()
    {
        changeState(MOV_NORMAL);
        generatePathTo(targetPos, true);
        soldier.boxCollider.enabled = true;


    }
}
