/*
 * Runs one enemy soldier as a state machine on troopMainState, with sub-states for patrolling and
 * pursuing, built on inherited members such as boid, baseShooter and tilemapData. A patrol loops
 * over either the objPath objects or the squad's waypoints. Spotting a target or taking a hit
 * causes an alerted pause, after which pursuit reports an alarm to tilemapData and repaths every 4
 * s. Once the target is in range and the soldier's position is clear, it attacks. Losing the
 * target leads to a 5-second look around and then a halt. EnemyHQ sends taunts, turret missions
 * and alarm orders through orderImediatelyTaunt, getTurretOrder and getAttackOrder.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy_BasePatrol : DutyCommando
{
    public enum EnemySoldierCategory
    {
        standard,support,sniper,melee
    }

    public int troopMainState;
    /// <summary>
    /// A troopMainState matching none of the branches in Update, such as TMS_NUMB, leaves a living
    /// soldier doing nothing each frame.
    /// </summary>
    private int TMS_NUMB = -1;
    private int TMS_PATROL = 0;
    private int TMS_PURSUE = 1;
    private int TMS_ATTACK = 2;
    private int TMS_TURRET = 33;
    private int TMS_TAUNT = 5;
    /// <summary>
    /// The state that Update restores when a taunt's time runs out.
    /// </summary>
    int oldState;

    /// <summary>
    /// Used only while in TMS_PATROL; its default of 0 is PS_IDDLE.
    /// </summary>
    int patrolState;
    private int PS_MARCH = 1;
    private int PS_IDDLE = 0;
    private int PS_ALERTED = 2;
    
    /// <summary>
    /// Its default of 0 is PUS_SEEKING.
    /// </summary>
    int pursueState;
    private int PUS_IDDLE_LOOK = 1;
    private int PUS_SEEKING = 0;

    OctoSquad currentSquad;

    Vector3 targetPos;
    
    /// <summary>
    /// A single countdown shared by the idle wait, the alerted delay and the looking state; each of
    /// these resets it when it begins.
    /// </summary>
    float interval;
    public EnemySoldierCategory enemySoldierCategory;

    public SpriteRenderer sprite;
    bool blinkDeath=true;
    bool blinkin;
    /// <summary>
    /// While dead, blinkin toggles every 0.15 s, and only during the first half of the death time.
    /// </summary>
    float blink=0.2f;

    TilemapData currentTilemap;
    public bool dontWaitForClearPosFlag;
    internal bool busy;
    /// <summary>
    /// Set by setAsAboarding; when the next path finishes, the soldier marches to its next node
    /// instead of halting.
    /// </summary>
    bool isAboarding;
    /// <summary>
    /// Selects objPath over the squad waypoints. assignToSquad clears it, while getPatrolPoints and
    /// GoToWaypointAtOnce set it.
    /// </summary>
    bool onObjPathMode = true;
    /// <summary>
    /// Counts down on every living frame. While it is positive, a blocked path only halts the
    /// soldier. Once it expires, a blocked path skips to the next node or samples a reachable
    /// point, and the timer resets to 4.
    /// </summary>
    float sampleTimer = 4f;
    internal void assignToSquad(OctoSquad octoSquad)
    {
        this.currentSquad = octoSquad;
        onObjPathMode = false;
    }


    public GameObject originalMesh;
    public GameObject armoredModel;
    bool firstTime=true;

    public GameObject armoredModelHand;
    public GameObject nonArmoredModelHand;

    Vector3 gripLP;
    Quaternion gripLR;

    /// <summary>
    /// Activates one of the two models and reparents the weapon grip to that model's hand. It
    /// reapplies the grip's local pose captured on the first call, so both hands keep the same
    /// offset. The Animator is fetched again from the new mesh, and lastTrigger is cleared.
    /// </summary>
    internal void chooseArmorModel(bool armored)
    {
        GameObject origModel = this.armoredModel;
        origModel = this.armoredModel;

        this.mainMesh = mainMesh;
        if (this.firstTime == true)
        {
            this.firstTime = false;
            this.gripLP = this.weaponGripHolder.transform.localPosition;
            this.gripLR = this.weaponGripHolder.transform.localRotation;
        }
        if (armored)
        {
            origModel = this.originalMesh;
            this.mainMesh = this.armoredModel;
            this.weaponGripHolder.transform.parent = this.armoredModelHand.transform;
            this.weaponGripHolder.transform.localPosition = this.gripLP;
            this.weaponGripHolder.transform.localRotation = this.gripLR;
        }
        else
        {
            origModel = this.armoredModel;
            this.mainMesh = this.originalMesh;
            this.weaponGripHolder.transform.parent = this.nonArmoredModelHand.transform;

            this.weaponGripHolder.transform.localPosition = this.gripLP;
            this.weaponGripHolder.transform.localRotation = this.gripLR;

        }
        this.animator = mainMesh.GetComponent<Animator>();
        this.meshAnimator = this.animator;
        this.mainMesh.SetActive(true);

        origModel.SetActive(false);
        this.lastTrigger = string.Empty;
    }


    // Use this for initialization
    public override void Start()
    {
        // Numb soldiers skip the tilemap lookup, planting, arming and HQ registration. The tilemap
        // is looked up only when the soldier has a parent. The boid settings are applied after
        // base.Start has run.
        this.soldierType = SoldierType.Patrol;
        if (!this.isNumb())
        {
            if (this.transform.parent != null)
            {
                currentTilemap = TilemapUtilities.getTilemapUnder(this.transform.position);
            }
            if (currentTilemap != null)
            {
                currentTilemap.plantSoldierOnBoid(this);
                if (currentTilemap.isOnLocation())
                {
                    currentTilemap.armEnemySoldier(this);
                }
            }
            if (this.tilemapData != null)
            {
                this.tilemapData.registerSoldierToHQ(this);
            }

        }
        base.Start();

        this.boid.iddle = true;
        this.boid.minlDistToFinalPath = 3f;
    }



    public override void Update()
    {
        // Dead soldiers keep their boid disabled and still run base.Update each frame.
        if (!this.isAlive)
        {
            this.boid.working = false;
            this.boid.enabled = false;

            if (deadCount < MainCon.enemyDeadTime*0.5f)
            {
                blink -= Time.deltaTime;
                if (blink<0)
                {
                    blink = 0.15f;
                    blinkin = !blinkin;
                }
            }
            base.Update();
            // While rolling, the body is pushed along PlayerBase.getCurrentDirection at 10 units
            // per second.
            if (isRolling)
            {
                RU.drawLine(this.transform.position, Color.cyan);
                RU.drawLine(this.transform.position + PlayerBase.getCurrentDirection(), Color.magenta);
                this.transform.position = this.transform.position + PlayerBase.getCurrentDirection() * Time.deltaTime * 10;
            }
            return;
        }

        sampleTimer -= Time.deltaTime;

        if (troopMainState == TMS_PATROL)
        {
            updateAni();

            // During the idle wait the soldier keeps scanning; a sighting goes through getTarget,
            // which switches it to PS_ALERTED.
            if (patrolState == PS_IDDLE)
            {
                interval -= Time.deltaTime;
                if (interval < 0f)
                {
                    finishedIddleTime();
                }
                else
                {
                    lookForTargets();
                }
            }
            else if (patrolState == PS_MARCH)
            {
                updateWalkOnPath();
                lookForTargets();
            }
            else if (patrolState == PS_ALERTED)
            {
                // After the alert delay, and only once the boid is in normal mode, pursuit starts.
                // patrolState goes back to idle so that a later return to patrol begins with a
                // wait.
                interval -= Time.deltaTime;
                if (interval < 0f && boid.onNormalMode() && !this.isNumb())
                {
                    patrolState = PS_IDDLE;
                    this.initPursuit();
                }
            }
        }
        else if (troopMainState == TMS_PURSUE)
        {
            updateAni();
            if (pursueState == PUS_SEEKING)
            {
                RU.drawCross(transform.position, Color.green);
                if (this.baseShooter.checkCurrentTarget())
                {
                    // After a blocked path, targetPos stays on the sampled point instead of
                    // following the target.
                    if (!seeksToBlockedPath)
                    {
                        targetPos = baseShooter.currentTarget.transform.position;
                    }
                    if (baseShooter.targetIsOnRange())
                    {
                        if (boid.onClearPosition() || boid.hasNoPath() || dontWaitForClearPosFlag)
                        {
                            this.changeToAttackState();
                        }
                        // While the target is in range the soldier stops moving, and it keeps
                        // waiting until its position is clear, it has no path or
                        // dontWaitForClearPosFlag is set.
                        return;
                    }
                }
                updatePursuit();
                updateWalkOnPath();
            }
            else if (pursueState == PUS_IDDLE_LOOK)
            {
                RU.drawCross(transform.position, Color.blue);
                // Reacquiring the target resumes pursuit; otherwise, when the 5-second interval
                // ends, the soldier halts.
                if (this.baseShooter.checkCurrentTarget())
                {
                    this.initPursuit();
                }
                interval -= Time.deltaTime;
                if (interval < 0f)
                {
                    setToHaltMarch();
                }
            }
            this.worldModeCondition();
        }
        else if (troopMainState == TMS_ATTACK)
        {
            // base.Update is called only here and in the dead branch.
            base.Update();
            if (!baseShooter.checkCurrentTarget())
            {
                this.initPursuit();
            }
            else
            {
                this.targetPos = baseShooter.currentTarget.transform.position;
            }
            
            this.worldModeCondition();
        }
        else if (troopMainState == TMS_TURRET)
        {
            littleFixBasePatrolTurretOps();
        }
        else if (troopMainState == TMS_TAUNT)
        {
            RU.drawCross(transform.position,Color.white);
            tauntTime -= Time.deltaTime;
            // Only troopMainState is restored; the patrol and pursue sub-states keep whatever
            // values they had before the taunt.
            if (tauntTime<0)
            {
                troopMainState = oldState;
            }
        }
    }

    internal bool isEngagedOnCombat()
    {
        // EnemyHQ counts soldiers in these states as in combat.
        return troopMainState == TMS_PURSUE || troopMainState == TMS_ATTACK || troopMainState == TMS_TURRET || troopMainState == TMS_TAUNT;
    }

    private void finishedIddleTime()
    {
        // With a route to follow, the soldier marches to the next node; without one, it keeps
        // scanning. Squad mode reads currentSquad, so assignToSquad must have been called first.
        if (onObjPathMode)
        {
            if (tilemapData != null && objPath.Count>0)
            {
                marchToNextNode();
            }
            else
            {
                this.lookForTargets();
            }
        }
        else
        {
            if (tilemapData != null && currentSquad.waypoints.Length > 0)
            {
                marchToNextNode();
            }
            else
            {
                this.lookForTargets();
            }
        }
    }

    /// <summary>
    /// In world mode, when the player vehicle's speed is between -7 and 7 and it is within 14
    /// units, the soldier asks the nearest aboard section to take it. For example, a speed of -5 at
    /// a distance of 10 boards; a speed of 8 does not. jumpingToAboard makes the request happen
    /// only once.
    /// </summary>
    private void worldModeCondition()
    {
        if (MapPlayerVehicle.onWorldMode())
        {
            if (jumpingToAboard)
            {
                return;
            }
            if (MapPlayerVehicle.currentVehicle.getSpeed() < 7 && MapPlayerVehicle.currentVehicle.getSpeed() > -7)
            {
                float dist = RU.Dis(this.transform.position, MapPlayerVehicle.currentVehicle.transform.position);
                if (dist < 14f)
                {
                    PlayerBase.getNearestAboardSection(transform.position).aboardThis(this);
                    this.jumpingToAboard = true;
                }
            }
        }
    }

    internal bool isAvailableToTaunt()
    {
        return this.troopMainState != TMS_TURRET && !isOnTurret();
    }

    public bool onTaunt()
    {
        return troopMainState == TMS_TAUNT;
    }

    internal void orderImediatelyTaunt()
    {
        // EnemyHQ skips soldiers that are already taunting, which keeps oldState from being
        // overwritten with TMS_TAUNT, a value that would otherwise never be left.
        oldState = troopMainState;
        troopMainState = TMS_TAUNT;
        playAni("setTauntUp");
        this.setStateStop();
        boid.iddle = true;
        tauntTime = 3;
    }

    /// <summary>
    /// The soldier claims the turret only when goToMount produced a path. Recording itself in the
    /// turret data makes isAvailable false, and the arrival distance tightens to 0.2.
    /// </summary>
    internal void getTurretOrder(EnemyTurretData enemyTurretData)
    {
        baseShooter.useViewFrustum = false;
        goToMount(enemyTurretData.baseTurret);
        if (path == null)
        {
            Debug.Log("path to turret is null (enemy)");
        }
        else
        {
            enemyTurretData.soldier = this;
            this.enemyTurretData = enemyTurretData;
            busy = true;
            troopMainState = TMS_TURRET;
            boid.minlDistToFinalPath = 0.2f;
        }
    }

    internal bool availableForTurretMission()
    {
        // Only soldiers that are alive, busy and actively seeking in pursuit are offered turrets.
        return isAlive && busy && troopMainState == TMS_PURSUE && pursueState == PUS_SEEKING;
    }

    internal void getAttackOrder(EnemyHQ.PatrolOrder order)
    {
        getAttackPos(order.targetPos);
    }

    /// <summary>
    /// Starting pursuit here also reports an alarm from this soldier. The chain of alarms ends
    /// because initPursuit sets busy, and busy soldiers receive no further orders.
    /// </summary>
    internal void getAttackPos(Vector3 pos)
    {
        targetPos = pos;
        initPursuit();
    }

    public void setMarch()
    {
        Debug.Log("invoke march! WHY THIS hateful method uses Invoke?");
        // Invoke calls invokeMarch by name one second later, so renaming that method breaks this
        // call without a compile error.
        this.Invoke("invokeMarch", 1);
    }

    public void invokeMarch()
    {
        this.boid.working = true;
        this.boid.iddle = false;
        Debug.Log("who calls this? WHY???");
    }

    public void gotoPos(Vector3 p)
    {
        this.goToPath(this.path);
        this.troopMainState = TMS_PATROL;
        this.patrolState = PS_MARCH;

        this.boid.iddle = false;

        this.setBoidToTarget(p,true);
    }

    internal void marchToNextNode()
    {
        // Advances currentNode cyclically. With 3 nodes, currentNode 2 becomes 3 and wraps to 0.
        // Starting from 0, the first march goes to node 1.
        if (isNumb())
            return;
        if (onObjPathMode)
        {
            if (objPath.Count <= 0)
            {
                return;
            }
            currentNode++;
            if (currentNode >= objPath.Count)
            {
                currentNode = 0;
            }
            this.troopMainState = TMS_PATROL;
            this.patrolState = PS_MARCH;
            boid.iddle = false;
            this.setBoidToTarget(objPath[currentNode].transform.position, true);
        }
        else
        {
            if (currentSquad.waypoints.Length <= 0)
            {
                return;
            }
            currentNode++;
            if (currentNode >= currentSquad.waypoints.Length)
            {
                currentNode = 0;
            }
            this.troopMainState = TMS_PATROL;
            this.patrolState = PS_MARCH;
            boid.iddle = false;
            this.setBoidToTarget(currentSquad.getWaypoint(currentNode), true);
        }

    }

    private void initLookingState()
    {
        // The guard keeps repeated calls from restarting the 5-second look timer.
        if (pursueState != PUS_IDDLE_LOOK)
        {
            busy = false;
            troopMainState = TMS_PURSUE;
            pursueState = PUS_IDDLE_LOOK;
            setStopAni();
            interval = 5f;
            boid.iddle = true;
        }
    }

    void setToHaltMarch()
    {
        if (!this.isAlive)
        {
            return;
        }
        // Clearing busy lets HQ alarm orders reach the soldier again. After the 2-second idle
        // wait, finishedIddleTime picks the next move.
        troopMainState = TMS_PATROL;
        patrolState = PS_IDDLE;
        busy = false;
        setSoldierToStop();
        setStopAni();
        interval = 2f;
        boid.iddle = true;

    }

    bool lookForTargets()
    {
        bool result = baseShooter.checkCurrentTarget();
        if (result)
        {
            getTarget(baseShooter.currentTarget.transform.position);
        }
        return result;
    }

    /// <summary>
    /// Radius sent with every alarm this class raises; because it is static, all patrol soldiers
    /// share it.
    /// </summary>
    public static float ALARM_RADIUS = 7;

    public void getTarget(Vector3 pos)
    {
        if (!isAlive)
        {
            return;
        }
        // Setting busy keeps EnemyHQ from sending this soldier alarm orders. The balloon or lock
        // animation and the delay are set only when the soldier comes from idle or march, so
        // further hits while alerted only update the target.
        this.busy = true;
        if (patrolState == PS_IDDLE || patrolState == PS_MARCH)
        {
            if (showsBaloon)
            {
                interval = 1.25f;
                ChatSequence.showBaloon(base.gameObject, StringMap.getText("ID_CHAT_ALARM"),false,this);
            }
            else
            {
                interval = 0.4f;
            }
            playAni("setToLock");
        }
        troopMainState = TMS_PATROL;
        patrolState = PS_ALERTED;
        targetPos = pos;
        // If the boid is not in normal mode, updateWalkOnPath repaths to the target once the
        // current walk finishes.
        latePathCheckNeeded = !boid.onNormalMode();
    }



    private void initPursuit()
    {
        // Clearing pathToTargetWasCalculated makes the next updatePursuit compute a path as soon
        // as the boid is in normal mode.
        busy = true;
        if (tilemapData != null)
        {
            tilemapData.getAlarm(this.transform.position, targetPos, ALARM_RADIUS);
        }
        pathToTargetWasCalculated = false;
        troopMainState = TMS_PURSUE;
        pursueState = PUS_SEEKING;

        boid.iddle = false;
    }

    private void updatePursuit()
    {
        if (baseShooter.currentTarget != null && !seeksToBlockedPath)
        {
            targetPos = baseShooter.currentTarget.transform.position;
        }

        // After the first path is computed, the soldier repaths each time timer runs down from 4
        // s, and only while the boid is in normal mode.
        if (!pathToTargetWasCalculated)
        {
            if (boid.onNormalMode() && tilemapData != null)
            {
                getPathToTarget();
            }
        }
        else
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                if (boid.onNormalMode())
                {
                    getPathToTarget();
                }
            }
        }
        
    }
 


    public override void getDamage(Damageable bullet)
    {
        base.getDamage(bullet);
        if (troopMainState != TMS_NUMB)
        {
            // Seeking pursuers, attackers and turret gunners do not retarget when hit; other
            // soldiers turn toward the bullet's owner, or toward the bullet itself if it has no
            // owner.
            if (this.troopMainState == TMS_PURSUE && this.pursueState == PUS_SEEKING)
            {
                return;
            }
            else if (troopMainState == TMS_ATTACK || troopMainState == TMS_TURRET)
            {
                return;
            }


            if (bullet.owner != null)
            {
                getTarget(bullet.owner.transform.position);
            }
            else {
                getTarget(bullet.transform.position);
            }
        }
    }

    private void setBoidToTarget(Vector3 tp)
    {
        setBoidToTarget(tp, false);
    }
    private void setBoidToTarget(Vector3 tp, bool toNode)
    {
        // The path is marked as calculated and the 4-second repath timer resets even when the boid
        // cannot path right now.
        timer = 4f;
        pathToTargetWasCalculated = true;

         if (boid.onNormalMode() && !boid.onAboardSection())
            {
            boid.generatePathTo(tp);
            seeksToBlockedPath = boid.hasNoPath();
            if (seeksToBlockedPath)
            {
                if (sampleTimer > 0)
                {
                    setToHaltMarch();
                    return;
                }
                else {
                    // sampleTimer is reset before marchToNextNode, so a blocked next node halts
                    // the soldier instead of recursing again.
                    if (toNode)
                    {
                        sampleTimer = 4;
                        marchToNextNode();
                        return;
                    }
                    sampleToBlockedPath();
                    sampleTimer = 4;
                   return;
                }

            }
        }
    }

    private void getPathToTarget()
    {
        if (boid.onNormalMode() && !boid.onAboardSection())
            {
            setBoidToTarget(this.targetPos);
        }

        timer = 4f;
    }

    /// <summary>
    /// The soldier is stopped only if it is still moving.
    /// </summary>
    private void changeToAttackState()
    {
        if (!isAlive)
        {
            return;
        }
        this.troopMainState = TMS_ATTACK;
        if (!isIddle())
        {
            setStopAni();
            setSoldierToStop();
            boid.iddle = true;
        }
        
    }

    private void initTaunt()
    {
        setStateStop();
        boid.iddle = true;
        onTauntMode = true;
        tauntTime = 4;
        playAni("setTauntUp");
        Debug.Log("entering taunt mode!");
    }

    private void updateWalkOnPath()
    {
        // When the path finishes, the order of priority is: a pending late path check, then
        // aboarding, then looking when in pursuit, and otherwise a halt.
        if (boid.updatePathWalk())
        {
            if (latePathCheckNeeded)
            {
                latePathCheckNeeded = false;
                getPathToTarget();
                isAboarding = false;
            }
            else if (isAboarding)
            {
                marchToNextNode();
                isAboarding = false;
            }
              else if (troopMainState == TMS_PURSUE)
            {
                initLookingState();
            }
            else
            {
                setToHaltMarch();
            }

        }
        // The weapon faces the walking direction; when standing still in pursuit, it faces the
        // first point of the path.
        if (boid.globalWalkDir != Vector3.zero)
        {
            baseShooter.currentWeapon.transform.rotation = Quaternion.LookRotation(boid.globalWalkDir);
        }
        else
        {
            if (troopMainState == TMS_PURSUE)
            {
                if (!boid.hasNoPath())
                {
                    Vector3 goal = boid.globalPathPosZero();
                    baseShooter.currentWeapon.transform.rotation = Quaternion.LookRotation( goal - this.transform.position);
                }
            }
        }
    }

    internal void setAsWaiting()
    {
        this.troopMainState = TMS_NUMB;
    }
    bool jumpingToAboard;
    public bool jumpToBase(Vector3 vector3, Vector3 rayDir)
    {
        return false;
    }

    EnemyTurretData enemyTurretData;
    public bool askingForPursuit=false;

    /// <summary>
    /// tilemapData must be set before calling this.
    /// </summary>
    public void getPatrolPoints()
    {
        getPatrolPoints(tilemapData.patrolPoints);
        this.boid.working = true;
    }
    public override void initDropState(Vector3 start, Transform transform)
    {
        base.initDropState(start, transform);
        boid.working = false;
    }

    public List<GameObject> objPath;
    int currentNode;

    public float stopTime=0;
    public float timer=0f;
    bool debugFlag = false;

    bool latePathCheckNeeded=false;
    public bool showsBaloon = false;

    bool pathToTargetWasCalculated;
    /// <summary>
    /// Nodes are appended, not replaced, so calling this twice repeats the route; objPath must
    /// already exist.
    /// </summary>
    internal void getPatrolPoints(List<GameObject> list)
    {
        onObjPathMode = true;
       
        for (int i = 0; i < list.Count; i++)
        {
            objPath.Add(list[i]);
        }
    }

    Vector3 firstTargetPos;
    Vector3 lastSawTargetPos;

    bool seeksToBlockedPath;

    bool onTauntMode;
    float tauntTime;
    bool isRolling;

   
   
    public GameObject fireSprite;
    public override void callRollAnimation(bool roll)
    {
        // Only the first roll takes effect. Disabling the boid, the collider and the physics lets
        // the movement in the dead branch of Update push the transform freely.
        if (isRolling)
        {
            return;
        }
        if (roll)
        {
            boid.working = false;
            playAni("setToRoll");
            isRolling = true;
            Rigidbody rb = this.gameObject.GetComponent<Rigidbody>();

            BoxCollider bc = this.GetComponent<BoxCollider>();
            updateSpriteDirection(MapPlayerVehicle.getRoadCombatDir());
            bc.enabled = false;
            rb.isKinematic = true;
            rb.useGravity = false;
        }
        else
        {
            base.callRollAnimation(roll);
            GameObject splash = Instantiate(Resources.Load("_effects/effect Water Splash")) as GameObject;
            splash.transform.position = this.transform.position;
            // After the splash, the body is moved 100 units down.
            this.transform.Translate(0, -100, 0);
        }
    }
    float oldFOV;
    public override void callDeathAnimation(Damageable lastBullet)
    {

        // With no bullet, or with an ordinary bullet, one of three death triggers is picked from a
        // random value: 0, 1, or anything else.
        if (lastBullet==null)
        {
            int randomAlt = RU.Range(0, 3);
            if (randomAlt==0)
            {
                playAni("setToDie");
            }
            else if (randomAlt == 1)
            {
                playAni("setToDieAlt1");
            }
            else
            {
                playAni("setToDieAlt2");
            }

            return;
        }

        // Fire hides the mesh and shows fireSprite instead of playing an animation.
        if (lastBullet.isFire)
        {
            this.mainMesh.SetActive(false);
            fireSprite.SetActive(true);
        }
        else if (lastBullet.isExplosion || lastBullet.isExplosive)
        {
            playAni("setToBlowUp");
        }
        else
        {
            int randomAlt = RU.Range(0, 3);
            if (randomAlt == 0)
            {
                playAni("setToDie");
            }
            else if (randomAlt == 1)
            {
                playAni("setToDieAlt1");
            }
            else
            {
                playAni("setToDieAlt2");
            }
        }
    }

    public override void unmountTurret()
    {
        // Turns the view frustum back on and halts, which clears busy.
        base.unmountTurret();
        baseShooter.useViewFrustum = true;
        setToHaltMarch();
    }

    internal void setNumb()
    {
        // setUnNumb re-enables only the collider; troopMainState stays TMS_NUMB until something
        // else sets it.
        this.troopMainState = TMS_NUMB;
        this.boxCollider.enabled = false;
    }

    internal void setUnNumb()
    {
        boxCollider.enabled = true;
    }

   
    public override void gotKilled()
    {
        // The sound plays only if the soldier was still alive when killed.
        if (this.isAlive)
        {
            MusicPlayer.playSound("");
        }
        base.gotKilled();
    }

    internal void GoToWaypointAtOnce(List<GameObject> waypoints)
    {
        // Uses the given list itself as the route, and marching starts at currentNode + 1.
        onObjPathMode = true;
        objPath = waypoints;
        marchToNextNode();
    }

    internal bool isBusy()
    {
        if (!isAlive || busy)
        {
            return true;
        }
        return false;
    }

    internal void setAsAboarding()
    {
        isAboarding = true;
    }

    private void sampleToBlockedPath()
    {
        // Samples points from the target toward the soldier one unit at a time and hands the path
        // for the first reachable point to the boid. For example, if the target and the point 1
        // unit out are blocked but the point 2 units out is reachable, the soldier heads there. If
        // no point yields a path, the soldier stops.
        Vector3 dir = transform.position - targetPos;

        Vector3 norm = dir.normalized;
        float dis = dir.magnitude;
        float count = 0;
        List<Tiledata> res = null;

        List<Tiledata> finalTileList = null;


        Vector3 wepPosDif = this.baseShooter.currentWeapon.gameObject.transform.position - this.transform.position;

        while (count < dis)
        {
            Vector3 nextPos = (targetPos + norm * count);

            res = TilemapUtilities.getPath(this.gameObject,nextPos);
            if (res != null)
            {
                if (finalTileList==null)
                {
                    finalTileList = res;  
                }
                
                nextPos = res[0].tilemapRef.transform.TransformPoint(res[0].vector3) + wepPosDif;

                dis = (nextPos-targetPos).magnitude;
                boid.getPath(res);
                return;
            }

            count++;
        }

        if (finalTileList!=null && finalTileList.Count>1)
        {
            
            boid.getPath(finalTileList);
        }
        else
        {
            
            setSoldierToStop();
        }
    }
}
