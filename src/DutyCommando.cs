/*
 * Runs one soldier, player or enemy, that walks tile paths through its boid, carries out one
 * pending mission at a time and fights through its shooter. Orders such as goTo, goToHelp,
 * goToMount, goToFixTurret, initStageMission and goToHunt cancel the running job in
 * checkCurrentMission, start a walk in goToPath, and then store the goal in endpathMission. While
 * walking, Update calls updateWalk, which stops the soldier when the path ends or the goal comes
 * within reach; setSoldierToStop then starts the work that matches endpathMission. While idle,
 * updateIddle sends each frame to the update for that mission, and the mission state is held in
 * endpathMission, currentMission and the target fields. The class also covers healing and
 * resurrection, turret mounting and repair, the special-attack charge (edc), items, pickups and
 * the arc flight that carries a fallen player soldier back to a safe point.
 */
using UnityEngine;
using System.Collections.Generic;

public class DutyCommando : BaseSoldier {
    /// <summary>
    /// Set by setSelected and cleared by setUnselected.
    /// </summary>
    internal bool isSelected;
    /// <summary>
    /// Lets Start run its body only once, even when it is called again after Unity's own call.
    /// </summary>
    private bool startedAlready;
    /// <summary>
    /// Mission codes are compared with endpathMission and currentMission. Each value only has to
    /// differ from the others; nothing here reads them as numbers.
    /// </summary>
    private int MISSION_RESCUE = 1;
    private int MISSION_TURRET = 2;
    private int MISSION_FIX = 3;
    private int MISSION_HUNT = 10;
    private int MISSION_MULTIMISSION = 30;
    private int MISSION_SKILL_FIELDDOCTOR = 70;
    private int MISSION_SKILL_INSTALL = 80;
    private int MISSION_TUTORIAL_DANCE = 999;
    /// <summary>
    /// Set by getDamage and cleared in LaterUpdate, so it is true only between a hit and the next
    /// LaterUpdate.
    /// </summary>
    internal bool tokeDamageLastUpdate;

    /// <summary>
    /// Countdown in seconds for rescue and multi-mission work. It is set when the work starts and
    /// lowered by Time.deltaTime each idle frame.
    /// </summary>
    private float currentMissionTime;

    /// <summary>
    /// Shared by the rescue and the field-doctor missions. It holds the soldier being revived or
    /// healed.
    /// </summary>
    private DutyCommando rescueTarget;
    /// <summary>
    /// The mission to start when the current walk ends. A value of 0 (MISSION_MARCH) means plain
    /// marching with no goal, and haltMovement stores -666, which matches no code.
    /// </summary>
    private int endpathMission;
    /// <summary>
    /// Only initTurretMount sets this to MISSION_TURRET; unmountTurret and abortMission reset it.
    /// isOnTurret and updateIddle read it to tell that the soldier is mounted.
    /// </summary>
    private int currentMission;
    /// <summary>
    /// This is never assigned, so it keeps the default 0. Setting endpathMission to MISSION_MARCH
    /// and setting it to 0 therefore have the same effect.
    /// </summary>
    private int MISSION_MARCH;
    public BaseTurret targetTurret;
    public GameObject selectionSprite;
    private UnityEngine.Animator selectionSpriteAnimator;
    private GameObject currentMissionTarget;
    public SpecialAttack specialAttack;
    public bool dirtyTurretKillBonus;
    public bool dirtyDocBonus;
    private GameObject warningLabel;
    public SoldierType soldierType;
    /// <summary>
    /// The turret left by the last unmountTurret. updateIddle mounts it again when
    /// wasOnOpenWorldTurret is set and the turret becomes available.
    /// </summary>
    private BaseTurret lastTurret;
    /// <summary>
    /// Set only by unmountTurretByDestruction. checkCurrentMission clears it, and updateIddle
    /// clears it when lastTurret is gone.
    /// </summary>
    private bool wasOnOpenWorldTurret;
    public GameObject selectedWepRange;
    public Sprite[] spritesForShow;

    private bool deadRollTrigger;
    private Vector3 deadRollDirection;
    private float timet;
    private bool deadFlyLock;
    /// <summary>
    /// Progress of the death arc, from 0 to 1. Update raises it by Time.deltaTime, so the flight
    /// lasts about one second.
    /// </summary>
    private float deadFlyRatio;
    private Vector3 deadFlyOrigin;
    private Vector3 deadFlyDestiny;
    [HideInInspector]
    public int STATE_JUMP = 6;
    [HideInInspector]
    public int STATE_WORKING = 10;
    public GameObject specialItem;
    public ItemID extraItemID;
    public int numSpecialExtras;
    [HideInInspector]
    public int STATE_ABOARD = 20;
    [HideInInspector]
    public int STATE_ABOARD_GRAB_CLIMB = 21;
    [HideInInspector]
    public int STATE_ABOARD_GRAB_JUMP = 22;
    private bool jumpedToBase;
    /// <summary>
    /// Divides every work countdown. For example, a ratio of 2 turns a 10 s defuse into 5 s.
    /// </summary>
    public float explosivesRatio = 1f;
    private float mechanicRatio = 1f;
    private Vector3 tvv = new Vector3(0, -1f, 0);
    private Vector3 tv2 = new Vector3(0, -1f, 0);
    private bool skipani = true;
    internal GameObject deviceToInstall;
    public float frameTime = 0.125f;
    public float frameSpeed = 8;
    private float huntRecheckTime;
    /// <summary>
    /// Arrival radius for every mission except turret mounting while walking, which
    /// checkIfNearMissionGoal checks at 1 unit.
    /// </summary>
    private float minDisToTarget = 2.8f;

    public string description = string.Empty;

    /// <summary>
    /// A mounted soldier reports the turret's position rather than its own transform's position.
    /// </summary>
    public Vector3 getInitPos() {
        if (isOnTurret()) {
            return targetTurret.transform.position;
        }
        return transform.position;
    }


    internal void initNoControlMode() {
        boid.initNoControl();
    }

    /// <summary>
    /// Empties the special-attack charge; askToDischarge needs it back at edcMax before another
    /// discharge.
    /// </summary>
    internal void clearEdc() {
        edc = 0;
    }

    /// <summary>
    /// perc is a fraction of maxEnergy. With maxEnergy 100 and perc 0.3, energy rises by 30. A dead
    /// soldier is first resurrected at half energy, so it ends at 80. The small per-frame
    /// regeneration from Update stays below the 0.2 threshold, so that regeneration plays no heal
    /// effect.
    /// </summary>
    public void receiveHealthPercentage(float perc) {
        if (perc > 0.2f) {
            GameObject tempFx = Instantiate(Resources.Load("_effects/Effect_HealUp")) as GameObject;
            // The effect is placed 2 units toward the camera and 2 units up, so it is drawn in
            // front of the soldier.
            Vector3 fxPos = transform.position - Camera.main.transform.forward * 2;
            fxPos.y += 2;
            tempFx.transform.position = fxPos;
            tempFx.transform.parent = transform;
        }

        if (!isAlive) {
            getRessurrected();
        }
        // The result is clamped, so overhealing never goes past maxEnergy.
        currentEnergy += maxEnergy * perc;
        if (currentEnergy > maxEnergy) {
            currentEnergy = maxEnergy;
        }
        if (healthBar != null) {
            healthBar.updateValues(currentEnergy, maxEnergy);
        }
    }

    internal void safeJumpTo(Tiledata endPos) {
        // Sets working before the boid jump starts, the same flag aboardTo and jumpOutOfTheChoppa
        // set.
        boid.working = true;
        boid.safeJumpTo(endPos);
    }

    /// <summary>
    /// Always plays the heal effect and resurrects a dead soldier, who then ends at full energy
    /// rather than half.
    /// </summary>
    public void receiveFullHealth() {
        GameObject tempFx = Instantiate(Resources.Load("_effects/Effect_HealUp")) as GameObject;
        Vector3 fxPos = transform.position;
        fxPos.y += 2;
        tempFx.transform.position = fxPos;
        tempFx.transform.parent = transform;

        if (!isAlive) {
            getRessurrected();
        }

        currentEnergy = maxEnergy;
        if (healthBar != null) {
            healthBar.updateValues(currentEnergy, maxEnergy);
        }
    }

    public override void getKillCount(float killValue) {
        base.getKillCount(killValue);
        // The perk registers a turret kill only when the dirtyTurretKillBonus flag is on and the
        // soldier is mounted at that moment.
        if (dirtyTurretKillBonus && isOnTurret()) {
            perkRegisterTurretKill();
        }
    }

    public void setSelected() {
        isSelected = true;
        selectionSpriteAnimator.SetTrigger("select");
        if (selectedWepRange != null) {
            selectedWepRange.SetActive(true);
            // The selected indicator is drawn at 1.5 times currentRange. weaponWasChanged rescales
            // it to 1 times currentRange.
            selectedWepRange.transform.localScale = new Vector3(currentRange * 1.5f, 1, currentRange * 1.5f);
        }
    }

    public void setUnselected() {
        isSelected = false;
        if (selectedWepRange != null) {
            selectedWepRange.SetActive(false);
        }
        selectionSpriteAnimator.SetTrigger("unselect");
    }

    /// <summary>
    /// Builds the help-needed label once and parents it one unit above the soldier. gotKilled shows
    /// it for player soldiers and getRessurrected hides it.
    /// </summary>
    private void createBarAndWarning() {
        if (warningLabel == null) {
            warningLabel = Instantiate(Resources.Load("interface/warningHelpNeeded")) as GameObject;
            warningLabel.SetActive(false);
            warningLabel.transform.parent = transform;
            warningLabel.transform.localPosition = Vector3.up;
        }
    }

    /// <summary>
    /// The boid starts as working and idle with standard settings, before any path is given.
    /// </summary>
    public override void Awake() {
        base.Awake();
        boid.working = true;
        boid.iddle = true;
        boid.setStandard();
    }

    public void OnEnable() {
    }


    public enum SpecialAttack { gunnerCrazy, grenadeThrow, healAll, cooldown, proximityBomb, installDevice }
    public enum SoldierType { Commando, Patrol, Melee }

    /// <summary>
    /// The charge is filled at start, so a special attack can be used at once. The selection
    /// animator must be fetched before any setSelected call, because that method uses it without a
    /// null check.
    /// </summary>
    public override void Start() {
        if (startedAlready) {
            return;
        }
        startedAlready = true;
        edc = edcMax;

        if (selectionSprite != null) {
            selectionSpriteAnimator = selectionSprite.GetComponent<Animator>();
        }
        createBarAndWarning();
        base.Start();

        // The placeholder mesh is hidden unless the debug rectangle display is turned on.
        if (!MainCon.showPlayerRect && GetComponent<MeshRenderer>() != null) {
            GetComponent<MeshRenderer>().enabled = false;
        }
    }


    public override void setLadderAni() {
        timet = frameTime;
        playAni("setToLadder", true);
    }

    /// <summary>
    /// The animator and renderer are fetched lazily from the sprite object; this lookup is skipped
    /// for HumanMesh. Only UnitySprite and HumanMesh soldiers get triggers. The previous trigger is
    /// reset first so that a pending one cannot fire after the new one. With once set, asking again
    /// for the trigger that is already active changes nothing; without it, the trigger fires every
    /// call.
    /// </summary>
    public override void playAni(string str, bool once) {
        if (animator == null && spriteType != SpriteType.HumanMesh) {
            animator = spriteGameObject.GetComponent<Animator>();
            spriteRenderer = spriteGameObject.GetComponent<SpriteRenderer>();
        }
        if (spriteType != SpriteType.UnitySprite && spriteType != SpriteType.HumanMesh) {
            return;
        }
        if (lastTrigger != string.Empty && lastTrigger != str) {
            animator.ResetTrigger(lastTrigger);
        }
        if (once) {
            if (lastTrigger != str) {
                timet = frameTime;
                animator.SetTrigger(str);
            }
        }
        else {
            timet = frameTime;
            animator.SetTrigger(str);
        }

        lastTrigger = str;
    }


    /// <summary>
    /// These set*Frames helpers reset the frame timer and then fire the matching animator trigger.
    /// </summary>
    private void setTurretFrames() {
        timet = frameTime;
        playAni("setToTurret");
    }

    private void setWalkingFrames() {
        timet = frameTime;
        setWalkAni();
    }

    private void setDeadFrames() {
        timet = frameTime;
        playAni("setToDie");
    }

    private void setFixingFrames() {
        timet = frameTime;
        playAni("setToWorking");
    }

    private void setWorkingFrames() {
        timet = frameTime;
        playAni("setToWorking");
    }

    private void setHealingFrames() {
        timet = frameTime;
        playAni("setToHelping");
    }

    /// <summary>
    /// goToPath already cancels the current mission, and endpathMission is then forced back to
    /// marching.
    /// </summary>
    public void goTo(Vector3 destiny) {
        checkCurrentMission();
        goToPath(TilemapUtilities.getPath(gameObject, destiny));
        endpathMission = MISSION_MARCH;
    }


    public void goToPath(List<Tiledata> path) {
        goToPath(path, MISSION_MARCH);
    }


    /// <summary>
    /// Null paths and dead soldiers are ignored. During a roll jump, the path is handed to the boid
    /// for use after the roll and the current mission is not cancelled. Aboard sections refuse new
    /// walks. Otherwise checkCurrentMission clears endpathMission and targetTurret, so every caller
    /// sets its own mission fields after this call. Commandos stop shooting while walking;
    /// setSoldierToStop turns the shooter back on.
    /// </summary>
    public void goToPath(List<Tiledata> path, int newWalkMission) {
        if (path == null) {
            return;
        }
        if (!isAlive) {
            return;
        }
        if (boid.onRollJump()) {
            boid.getPostRollData(path);
            endpathMission = newWalkMission;
            return;
        }
        if (boid.onAboardSection()) {
            return;
        }
        boid.iddle = false;
        checkCurrentMission();

        boid.getPath(path);
        this.path = path;
        setStateWalk();
        endpathMission = newWalkMission;

        if (soldierType == SoldierType.Commando) {
            baseShooter.disable();
        }
    }

    /// <summary>
    /// Copies the given path and appends a jump waypoint at the soldier's current local position on
    /// tilemapData, so the walk ends with that jump.
    /// </summary>
    public virtual void jumpToPath(List<Tiledata> path) {
        List<Tiledata> finalPath = new List<Tiledata>();

        for (int i = 0; i < path.Count; i++) {
            finalPath.Add(path[i]);
        }

        Tiledata endWp = new Tiledata(0, 0);
        endWp.vector3 = transform.localPosition;
        endWp.tilemapRef = tilemapData;
        endWp.tileKind = Tiledata.WP_JUMP;
        finalPath.Add(endWp);

        goToPath(finalPath);
    }

    /// <summary>
    /// The soldier is planted on the aboard tilemap before jumpToPath reads its local position and
    /// tilemapData.
    /// </summary>
    private void aboardTo(AboardSystem aboardSystem) {
        aboardSystem.getTilemapdata().plantSoldierOnBoid(this);
        boid.working = true;
        jumpToPath(aboardSystem.getNextPath());
    }

    /// <summary>
    /// Casts straight down, up to 15 units, against the terrain layer only, starting from the
    /// position shifted by offset. If the cast misses, the soldier gets no path and nothing
    /// happens. The path holds the ground hit point first, then a jump waypoint at the current
    /// position.
    /// </summary>
    public void jumpOutOfTheChoppa(Vector3 offset) {
        RaycastHit hit;
        int mask = 1 << LayerData.layerTerrain;
        if (Physics.Raycast(transform.position + offset, Vector3.down, out hit, 15, mask)) {
            Vector3 endPointForPath = hit.point;

            List<Tiledata> tempPath = new List<Tiledata>();
            addToPath(endPointForPath, false, tempPath);
            addToPath(transform.position, true, tempPath);

            goToPath(tempPath);
            boid.working = true;
        }
    }

    public void setCrouch() {
        setCrouchAni();
        setStateNumb();
    }

    /// <summary>
    /// Stores the position relative to the terrain's origin, taking off only its translation. A
    /// jump flag marks the tile as WP_JUMP; otherwise the default tile kind is kept.
    /// </summary>
    private void addToPath(Vector3 pos, bool isJump, List<Tiledata> path) {
        Tiledata td = new Tiledata(0, 0);
        td.vector3 = pos - terrain.transform.position;

        td.tilemapRef = tilemapData;
        if (isJump) {
            td.tileKind = Tiledata.WP_JUMP;
        }

        path.Add(td);
    }


    public override void getDamage(Damageable bullet) {
        tokeDamageLastUpdate = true;
        if (!isEnemy) {
            DifficultyReg.registerPlayerDamageTaken(bullet.damage);
        }

        // A hit counts as frontal when the dot product is above 0.5, which for unit vectors means
        // the bullet's heading is within 60° of the character's facing.
        bool frontal = Vector3.Dot(bullet.transform.forward, charSetDirection) > 0.5f;
        // A mounted soldier is shielded when takenByTheTeam holds for the bullet, and the turret
        // takes the damage. Otherwise the soldier takes it without the frontal check, which only
        // applies on foot.
        if (isOnTurret()) {
            if (targetTurret.takenByTheTeam(bullet)) {
                targetTurret.getDamage(bullet);
            }
            else {
                base.getDamage(bullet);
            }
        }
        else {
            base.getDamage(bullet, frontal);
        }
    }

    /// <summary>
    /// With sight and an immediate order, a pending rescue is dropped, a moving soldier is stopped
    /// and the target is acquired. A mounted soldier without sight keeps its position and reports
    /// the target out of sight unless the turret has it locked. A soldier on foot without sight
    /// starts hunting a path to the target.
    /// </summary>
    public override TargetReport getAttackOrder(BaseChar newPossibleTarget, bool atOnce) {
        bool hasSight = baseShooter.checkTargetByRaycast(newPossibleTarget);

        if (hasSight && atOnce) {
            if (MISSION_RESCUE == endpathMission) {
                endpathMission = 0;
            }
            if (!isIddle()) {
                setSoldierToStop();
            }
            baseShooter.acquireTarget(newPossibleTarget, true);
            return baseShooter.targetReport;
        }

        if (isOnTurret() && atOnce) {
            if (!targetTurret.enemyIsOnLock(newPossibleTarget)) {
                baseShooter.targetReport.targetAquired = false;
                baseShooter.targetReport.outOfSight = true;
            }
            return baseShooter.targetReport;
        }

        if (!hasSight && atOnce) {
            getTargetPath(newPossibleTarget);
        }
        return baseShooter.targetReport;
    }

    /// <summary>
    /// Revives at half energy with unit scale. The soldier ends stopped and marching, and its
    /// health bar is forced visible.
    /// </summary>
    internal void getRessurrected() {
        boid.working = true;
        boid.setStandard();
        if (warningLabel != null) {
            warningLabel.SetActive(false);
        }
        isAlive = true;
        currentEnergy = maxEnergy * 0.5f;
        transform.localScale = new Vector3(1, 1, 1);
        endpathMission = MISSION_MARCH;
        setStateStop();
        setStopAni();

        if (healthBar != null) {
            healthBar.forceShow();
            healthBar.updateValues(currentEnergy, maxEnergy);
        }
    }

    public void initStageMission(GameObject targetMission, List<Tiledata> tempPath) {
        // A repeated order for the same target while on that multi-mission is ignored, so the work
        // already in progress is not restarted.
        if (endpathMission == MISSION_MULTIMISSION && currentMissionTarget == targetMission) {
            return;
        }
        goToPath(tempPath);
        currentMissionTarget = targetMission;
        endpathMission = MISSION_MULTIMISSION;
    }

    /// <summary>
    /// A repeated rescue order for the same soldier is ignored. When no path exists, the method
    /// returns after the current mission has already been cancelled.
    /// </summary>
    public void goToHelp(DutyCommando fallenSoldier) {
        if (endpathMission == MISSION_RESCUE && rescueTarget == fallenSoldier) {
            return;
        }
        checkCurrentMission();

        List<Tiledata> tempPath = TilemapUtilities.getPath(transform.position, fallenSoldier.transform.position,
            tilemapData, fallenSoldier.tilemapData);
        if (tempPath == null) {
            return;
        }
        goToPath(tempPath);
        endpathMission = MISSION_RESCUE;
        rescueTarget = fallenSoldier;
    }

    public void goToMount(List<Tiledata> path, BaseTurret turret) {
        // Ordering the turret the soldier already holds does nothing.
        if (targetTurret != null && targetTurret == turret) {
            Debug.Log("this is the case of targetturret == turret: " + targetTurret + " - " + turret);
            return;
        }
        checkCurrentMission();
        // Sharing a tile with the turret mounts it at once with no walk; otherwise the turret is
        // set as the goal after the path starts.
        if (tilemapData.getTileCode(transform.localPosition) == tilemapData.getTileCode(turret.gameObject.transform.localPosition)) {
            endpathMission = MISSION_TURRET;
            targetTurret = turret;
            initTurretMount();
        }
        else {
            goToPath(path);
            endpathMission = MISSION_TURRET;
            targetTurret = turret;
        }
    }

    public void goToMount(BaseTurret turret) {
        // Ordering the same turret again unmounts it first, and the code below then mounts it
        // again. In the same-tile branch the running mission is not cancelled, because
        // checkCurrentMission runs only through goToPath.
        if (targetTurret != null && targetTurret == turret) {
            unmountTurret();
        }
        if (tilemapData.getTileCode(transform.localPosition) == tilemapData.getTileCode(turret.gameObject.transform.localPosition)) {
            endpathMission = MISSION_TURRET;
            targetTurret = turret;
            initTurretMount();
        }
        else {
            if (turret.tilemapData == null) {
                Debug.Log("not turret");
                return;
            }
            Debug.Log("yes turret");
            goToPath(TilemapUtilities.getPath(transform.position, turret.transform.position,
                tilemapData, turret.tilemapData));
            endpathMission = MISSION_TURRET;
            targetTurret = turret;
        }
    }


    /// <summary>
    /// Mission fields are set after goToPath, because goToPath cancels missions and clears
    /// targetTurret.
    /// </summary>
    public void goToFixTurretWithPath(List<Tiledata> path, BaseTurret turret) {
        goToPath(path);
        endpathMission = MISSION_FIX;
        targetTurret = turret;
    }


    /// <summary>
    /// A turret without tilemap data cannot be pathed to, so the order is dropped.
    /// </summary>
    public void goToFixTurret(BaseTurret turret) {
        if (turret.tilemapData == null) {
            Debug.Log("TURRET TILEMAP IS NULL!!!!!!");
            return;
        }
        goToPath(TilemapUtilities.getPath(transform.position, turret.transform.position,
                tilemapData, turret.tilemapData));

        endpathMission = MISSION_FIX;
        targetTurret = turret;
    }

    /// <summary>
    /// A soldier treating itself starts at once with no walk. A dead target is handled as a normal
    /// rescue by initFieldDoctorOps.
    /// </summary>
    public void goToSkillFieldDoctor(DutyCommando soldierInNeed) {
        checkCurrentMission();

        if (soldierInNeed == this) {
            endpathMission = MISSION_SKILL_FIELDDOCTOR;
            rescueTarget = soldierInNeed;
            initFieldDoctorOps();
        }
        else {
            goToPath(TilemapUtilities.getPath(transform.position, soldierInNeed.transform.position,
                 tilemapData, soldierInNeed.tilemapData));
            endpathMission = MISSION_SKILL_FIELDDOCTOR;
            rescueTarget = soldierInNeed;
        }
    }

    /// <summary>
    /// dir is normalised before its y is zeroed, so the soldier stands at most one unit short of
    /// pos on the horizontal plane. For example, with pos 5 units east, the soldier is placed 1
    /// unit west of pos, facing it.
    /// </summary>
    public void setPositionTowardTarget(Vector3 pos) {
        Vector3 dir = (pos - transform.position).normalized;
        dir.y = 0;
        Vector3 newPos = pos - dir;
        updateSpriteDirection(dir);
        boid.setHardPosition(newPos);
    }

    /// <summary>
    /// Three kinds of target are handled. A TimedBomb-tagged target takes its defuse time; a bomb
    /// setup position gets 9999 s, so the countdown in updateMissionWork will not end it in play;
    /// any other target must carry MissionTarget and supplies timeLeft. Both real times are divided
    /// by explosivesRatio.
    /// </summary>
    private void initMultiMission() {
        setPositionTowardTarget(currentMissionTarget.transform.position);
        if (currentMissionTarget.tag == "TimedBomb") {
            setWorkingFrames();
            currentMissionTime = currentMissionTarget.GetComponent<PC_TimedBomb>().defuseTimeLeft / explosivesRatio;
            
        } else if(currentMissionTarget.GetComponent<BombSetupPosition>() != null) {
            setWorkingFrames();
            currentMissionTarget.GetComponent<BombSetupPosition>().init(this);
            currentMissionTime = 9999;
        } else {
            setWorkingFrames();
            currentMissionTarget.GetComponent<MissionTarget>().init(this);
            currentMissionTime = currentMissionTarget.GetComponent<MissionTarget>().timeLeft / explosivesRatio;
        }
    }

    /// <summary>
    /// Runs when the countdown ends. A finished multi-mission returns to marching, and a TimedBomb
    /// target is destroyed.
    /// </summary>
    internal void finishWorking() {
        if (endpathMission == MISSION_MULTIMISSION) {
            endpathMission = MISSION_MARCH;
            setStopAni();
        }
        if (currentMissionTarget.tag == "TimedBomb") {
            Destroy(currentMissionTarget);
        }
    }

    /// <summary>
    /// The rescued soldier is revived at half energy through getRessurrected, and the rescue counts
    /// toward this soldier's perks.
    /// </summary>
    private void finishRescue() {
        setStopAni();
        endpathMission = MISSION_MARCH;
        rescueTarget.getRessurrected();
        updateRescueBar();
        perkRegisterRescue();
    }

    private void initRescue() {
        // Snaps onto the fallen soldier's position. The rescue then lasts MainCon.rescueTime
        // divided by medicRatio; for example, 6 divided by 2 gives 3 s.
        transform.position = rescueTarget.transform.position;
        setHealingFrames();
        endpathMission = MISSION_RESCUE;
        currentMissionTime = MainCon.rescueTime / medicRatio;
        showRescueBar();
    }

    /// <summary>
    /// A living target is healed over time by updateMissionRescue, and the skill uses up the whole
    /// charge. A dead target falls back to a timed rescue.
    /// </summary>
    private void initFieldDoctorOps() {
        if (rescueTarget.isAlive) {
            setPositionTowardTarget(rescueTarget.transform.position);
            setHealingFrames();
            edc = 0;
        }
        else {
            initRescue();
        }
    }

    /// <summary>
    /// This and mountOnGivenTurret do the same thing: set the turret and mount it with no distance
    /// check.
    /// </summary>
    public void forceTurretMount(BaseTurret turret) {
        targetTurret = turret;
        initTurretMount();
    }

    /// <summary>
    /// Unlike setSelected, this uses 1 times currentRange.
    /// </summary>
    public override void weaponWasChanged() {
        if (selectedWepRange != null) {
            selectedWepRange.transform.localScale = new Vector3(currentRange, 1, currentRange);
        }
    }

    public void mountOnGivenTurret(BaseTurret turret) {
        targetTurret = turret;
        initTurretMount();
    }

    /// <summary>
    /// A working turret moves the soldier onto its mount point, gives it the turret's weapon and
    /// stops the boid's own movement and y updates. A destroyed turret starts a repair instead.
    /// </summary>
    private void initTurretMount() {
        if (targetTurret.isAlive) {
            currentMission = MISSION_TURRET;
            setTurretSoldierExtra();
            baseShooter.equipTurretWeapon(targetTurret);
            targetTurret.initMount(this);
            setTurretFrames();
            boid.working = false;
            dontUpdateYFlag = true;
        }
        else {
            initFixing();
        }
    }

    /// <summary>
    /// Only one fixer works on a turret at a time: if the turret is already being fixed, this
    /// soldier stops and returns to marching.
    /// </summary>
    private void initFixing() {
        if (!targetTurret.isAlive) {
            if (!targetTurret.isFixing()) {
                targetTurret.enterFixer(this);
                setFixingFrames();
            }
            else {
                getOutOfFixing();
            }
            showFixingBar();
        }
        else {
            getOutOfFixing();
        }
    }

    private void showRescueBar() {
        updateRescueBar();
    }
    private void updateRescueBar() {

    }

    private void showFixingBar() {
        updateFixingBar();
    }
    /// <summary>
    /// Runs only while a living soldier is on a fix mission. The time left is clamped to the range
    /// from 0 to MainCon.defaultTimeToFixTurret.
    /// </summary>
    private void updateFixingBar() {
        if (!isAlive || endpathMission != MISSION_FIX) {
            return;
        }
        float totalTime = MainCon.defaultTimeToFixTurret;
        float timeNow = targetTurret.getFixTimeLeft();

        if (timeNow > totalTime) {
            timeNow = totalTime;
        }
        else if (timeNow < 0) {
            timeNow = 0;
        }
    }


    public void getOutOfFixing() {
        setStopAni();
        checkCurrentMission();
        updateFixingBar();
    }

    /// <summary>
    /// The turret flag is recorded before unmountTurret clears targetTurret. This lets updateIddle
    /// mount lastTurret again once it is available.
    /// </summary>
    public void unmountTurretByDestruction() {
        Debug.Log("just to be sure, this soldier " + name + " was unassigned from this turret, for being destroyed");
        wasOnOpenWorldTurret = targetTurret != null;
        unmountTurret();
        setStopAni();
    }

    public void unmountTurretByOcupation() {
        unmountTurret();
        setStopAni();
    }

    /// <summary>
    /// Cancels at most one job, checked in this order: mounted turret, repair, multi-mission,
    /// rescue, device install. Whatever branch runs, endpathMission, targetTurret and the reopen
    /// flag end up cleared.
    /// </summary>
    private void checkCurrentMission() {
        wasOnOpenWorldTurret = false;
        if (currentMission == MISSION_TURRET) {
            unmountTurret();
        }
        else if (endpathMission == MISSION_FIX) {
            exitFixing();
        }
        else if (endpathMission == MISSION_MULTIMISSION) {
            abortMission();
        }
        else if (endpathMission == MISSION_RESCUE) {
            endpathMission = MISSION_MARCH;
            setStopAni();
            Debug.Log("tentamos cancelar rescue mission");
        }
        else if (endpathMission == MISSION_SKILL_INSTALL && deviceToInstall != null) {
            //cancel the installing mode.
            deviceToInstall.GetComponent<SpecialWeapon>().cancelInstall();
        }
        endpathMission = 0;
        targetTurret = null;
    }

    /// <summary>
    /// Only a living soldier is moved back to the turret's position and given standard boid
    /// settings. For any soldier, the turret and the shooter are released, the turret is remembered
    /// in lastTurret and targetTurret is emptied, so targetTurret must not be null on entry.
    /// </summary>
    public virtual void unmountTurret() {

        if (isAlive) {
            boid.working = true;
            transform.position = targetTurret.transform.position;
            boid.forcePosUpdate();
            boid.setStandard();
            setStopAni();
        }
        dontUpdateYFlag = false;
        targetTurret.initUnmount();
        baseShooter.unequipTurret();

        if (endpathMission == MISSION_TURRET) {
            endpathMission = MISSION_MARCH;
        }
        if (currentMission == MISSION_TURRET) {
            currentMission = MISSION_MARCH;
        }
        lastTurret = targetTurret;
        targetTurret = null;
    }

    private void exitFixing() {
        setStopAni();
        if (endpathMission == MISSION_FIX) {
            endpathMission = MISSION_MARCH;
        }
    }

    public virtual void jumpTo(Vector3 destiny) {

    }

    /// <summary>
    /// Matches the mount point on x and z but keeps the soldier's own height, then faces along the
    /// turret's weapon.
    /// </summary>
    private void setTurretSoldierExtra() {
        transform.position = new Vector3(targetTurret.mountPoint.transform.position.x,
            transform.position.y, targetTurret.mountPoint.transform.position.z);
        updateSpriteDirection(targetTurret.weapon.transform.forward);
    }


    /// <summary>
    /// The target is told through SendMessage so it can drop this commando. Both branches leave
    /// endpathMission at 0, because MISSION_MARCH is 0.
    /// </summary>
    internal void abortMission() {
        if (endpathMission == MISSION_MULTIMISSION) {
            if (currentMissionTarget != null) {
                currentMissionTarget.SendMessage("unassignCommando", this);
                currentMissionTarget = null;
            }
            endpathMission = MISSION_MARCH;
        }
        else {
            endpathMission = 0;
        }
        currentMission = 0;
        setStopAni();
    }

    /// <summary>
    /// The body becomes a kinematic trigger with no gravity, so the road no longer pushes it. It
    /// then faces a fixed direction along -x before the roll animation.
    /// </summary>
    public virtual void deadBodyFallenOnRoad(bool roll) {
        Rigidbody _body = gameObject.GetComponent<Rigidbody>();
        BoxCollider bc = GetComponent<BoxCollider>();
        bc.isTrigger = true;

        _body.isKinematic = true;
        _body.useGravity = false;

        deadRollTrigger = true;
        deadRollDirection = new Vector3(-15, 0, 0);
        updateSpriteDirection(deadRollDirection);
        callRollAnimation(roll);
    }

    public virtual void callRollAnimation(bool roll) {

    }

    public void OnCollisionEnter(Collision col) {
        // Only a dead enemy with a fake ragdoll that hits a Road object on the default layer
        // triggers this, and only during road combat of the current player vehicle.
        if (isEnemy && fakeRagDoll && !isAlive && col.collider.gameObject.layer == LayerData.layerDefault &&
            col.collider.gameObject.tag == "Road" && MapPlayerVehicle.currentVehicle != null &&
            MapPlayerVehicle.currentVehicle.onRoadCombat()) {
            deadBodyFallenOnRoad(true);
        }
    }

    internal void updateAni() {
    }

    /// <summary>
    /// Used when a player soldier dies aboard. The body is planted on the last safe tilemap before
    /// its local position is read as the start of the arc.
    /// </summary>
    private void initDieArcMovement(Vector3 lastAboardSafePoint) {
        if (!isEnemy && boid.lastTilemapSafe != null) {
            boid.lastTilemapSafe.plantSoldierOnBoid(this);
            deadFlyLock = true;
            deadFlyRatio = 0;
            deadFlyOrigin = transform.localPosition;
            deadFlyDestiny = lastAboardSafePoint;
            boid.floorYCorrection = false;
        }
        
    }
    /// <summary>
    /// Same arc setup as initDieArcMovement, but the soldier stays on its current tilemap.
    /// </summary>
    private void initDieArcMovementOnSameTilemap(Vector3 lastAboardSafePoint) {
        if (!isEnemy) {
            deadFlyLock = true;
            deadFlyRatio = 0;
            deadFlyOrigin = transform.localPosition;
            deadFlyDestiny = lastAboardSafePoint;
            boid.floorYCorrection = false;
        }

    }

    /// <summary>
    /// The charge bar and screen check run only for player soldiers, and before base.Update.
    /// </summary>
    public override void Update() {
        updateAni();
        if (!isEnemy) {
            healthBar.updateBar2(edc, edcMax);
            isOnGameScreen();
        }

        base.Update();

        // Dead enemies are destroyed when deadCount runs out. Dead player soldiers follow the
        // death arc; for example, after 0.5 s the body sits halfway along it. At ratio 1 the body
        // is snapped onto the destination and floor correction is turned back on.
        if (!isAlive) {
            if (isEnemy) {
                deadCount -= Time.deltaTime;
                if (deadCount <= 0) {
                    Destroy(gameObject);
                }
            }

            else {
                if (deadFlyLock) {
                    deadFlyRatio += Time.deltaTime;
                    if (deadFlyRatio > 1) {
                        deadFlyRatio = 1;
                    }
                    boid.setHardPositionLocal(ArcMovement.getArcPos(deadFlyRatio, deadFlyOrigin, deadFlyDestiny, -5f, 5f));
                    if (deadFlyRatio >= 1) {
                        boid.setHardPositionLocal(deadFlyDestiny);
                        deadFlyLock = false;
                        boid.floorYCorrection = true;
                        boid.hasDieDestiny = false;
                    }
                }
            }
            return;
        }

        // Controlled soldiers regenerate 0.25% of maxEnergy each second; with maxEnergy 100, that
        // is 0.25 per second.
        if (underControl) {
            receiveHealthPercentage(Time.deltaTime * 0.0025f);
        }

        // Commandos and melee soldiers follow the state machine; patrols only fight, and only
        // while their boid is in normal mode.
        if (soldierType == SoldierType.Commando || soldierType == SoldierType.Melee) {
            if (mainState == MAIN_IDDLE) {
                updateIddle();
            }
            else if (mainState == MAIN_WALKING) {
                updateWalk();
            }
            else if (mainState == MAIN_NUMB) {
                updateNumb();
            }
        }
        else if (soldierType == SoldierType.Patrol) {
            if (boid.onNormalMode()) {
                updateIddleNoMission();
            }
        }

        getTimedEdcBonus();
    }

    /// <summary>
    /// Runs the idle and walking updates without the health, death and charge handling of Update.
    /// </summary>
    internal void littleFixBasePatrolTurretOps() {
        updateAni();
        if (mainState == MAIN_IDDLE) {
            updateIddle();
        }
        else if (mainState == MAIN_WALKING) {
            updateWalk();
        }
    }

    /// <summary>
    /// Does nothing during a roll jump. First tries to mount the remembered turret again after it
    /// was destroyed. Marching (0) and hunting fall through to plain combat, which also handles a
    /// mounted soldier. Pending missions take priority over the turret check.
    /// </summary>
    private void updateIddle() {
        if (boid.onRollJump()) {
            return;
        }
        if (wasOnOpenWorldTurret) {
            if (lastTurret != null) {
                if (lastTurret.isAvailable) {
                    mountOnGivenTurret(lastTurret);
                }
            }
            else {
                wasOnOpenWorldTurret = false;
            }
        }

        if (endpathMission == MISSION_MARCH || endpathMission == MISSION_HUNT) {
            updateIddleNoMission();
        }
        else if (endpathMission == MISSION_FIX) {
            updateMissionFix();
        }
        else if (endpathMission == MISSION_RESCUE) {
            updateMissionRescue();
        }
        else if (endpathMission == MISSION_SKILL_FIELDDOCTOR) {
            updateMissionRescue();
        }
        else if (currentMission == MISSION_TURRET) {
            updateMissionTurret();
        }
        else if (endpathMission == MISSION_MULTIMISSION) {
            updateMissionWork();
        }
    }

    /// <summary>
    /// Cancels the current mission and freezes the soldier in place, without the arrival handling
    /// in setSoldierToStop.
    /// </summary>
    public void prepareForSpecialAttack() {
        checkCurrentMission();
        if (soldierType == SoldierType.Commando) {
            baseShooter.enable();
        }
        boid.iddle = true;
        setStateStop();
        setStopAni();
    }

    /// <summary>
    /// Called when a walk ends or the goal is near. The soldier is stopped, and the pending mission
    /// then starts if its target is within minDisToTarget; otherwise the mission is dropped. The
    /// one exception is a far device install, which is cancelled through SpecialWeapon.
    /// </summary>
    public virtual void setSoldierToStop() {
        if (soldierType == SoldierType.Commando) {
            baseShooter.enable();
        }
        boid.iddle = true;
        setStateStop();
        setStopAni();
        if (endpathMission == MISSION_RESCUE) {
            if (Vector3.Distance(rescueTarget.transform.position, transform.position) < minDisToTarget) {
                initRescue();
            }
            else {
                endpathMission = MISSION_MARCH;
            }
        }
        else if (endpathMission == MISSION_TURRET) {
            if (Vector3.Distance(targetTurret.transform.position, transform.position) < minDisToTarget) {
                Debug.Log("mount it, its near");
                initTurretMount();
            }
            else {
                Debug.Log("not mount, far: " + Vector3.Distance(targetTurret.transform.position, transform.position));
                endpathMission = MISSION_MARCH;
                targetTurret = null;
            }
        }
        else if (endpathMission == MISSION_FIX) {
            if (Vector3.Distance(targetTurret.transform.position, transform.position) < minDisToTarget) {
                initFixing();
            }
            else {
                endpathMission = MISSION_MARCH;
                targetTurret = null;
            }
        }
        else if (endpathMission == MISSION_MULTIMISSION) {
            if (Vector3.Distance(currentMissionTarget.transform.position, transform.position) < minDisToTarget) {
                Debug.Log("on range");
                initMultiMission();
            }
            else {
                //missao cancelada
                endpathMission = MISSION_MARCH;
            }
        }
        else if (endpathMission == MISSION_SKILL_FIELDDOCTOR) {
            if (Vector3.Distance(rescueTarget.transform.position, transform.position) < minDisToTarget) {
                initFieldDoctorOps();
            }
            else {
                endpathMission = MISSION_MARCH;
            }
        }
        else if (endpathMission == MISSION_SKILL_INSTALL) {
            if (Vector3.Distance(deviceToInstall.transform.position, transform.position) < minDisToTarget) {
                installDeviceAtOnce();
            }
            else {
                Debug.Log("longe");
                endpathMission = MISSION_MARCH;
                deviceToInstall.GetComponent<SpecialWeapon>().cancelInstall();
            }
        }
        else if (endpathMission == MISSION_HUNT) {
            // A hunt that ends its walk simply locks onto the hunted target.
            baseShooter.acquireTarget(currentHuntTarget, true);
        }
    }

    /// <summary>
    /// Runs every idle frame while mounted, so the soldier stays on the mount point as the turret
    /// moves or turns.
    /// </summary>
    private void updateMissionTurret() {
        setTurretSoldierExtra();
        baseShooter.fireAtWill();
    }

    private void updateMissionFix() {

        // When fixMore reports no more work, the turret is kept in a local first, because
        // checkCurrentMission clears targetTurret before the soldier mounts the repaired turret.
        if (!targetTurret.fixMore()) {
            BaseTurret fixedTurret = targetTurret;
            checkCurrentMission();
            mountOnGivenTurret(fixedTurret);
            Debug.Log("Turret Fixed!");
        }
        else {
            updateFixingBar();
        }
    }

    private void updateMissionRescue() {
        // Field doctor heals 10% of the target's maxEnergy each second. With maxEnergy 100 and
        // energy 40, it reaches full after about 6 s. The heal quits once the target is full or
        // has moved more than 2.75 units away.
        if (endpathMission == MISSION_SKILL_FIELDDOCTOR) {
            bool quit = false;
            float dist = Vector3.Distance(transform.localPosition, rescueTarget.transform.localPosition);
            if (dist > 2.75f) {
                quit = true;
                Debug.Log("field doctor aborted by distance");
            }
            rescueTarget.currentEnergy += Time.deltaTime * (rescueTarget.maxEnergy * 0.1f);
            rescueTarget.healthBar.updateValues(rescueTarget.currentEnergy, rescueTarget.maxEnergy);
            if (rescueTarget.currentEnergy > rescueTarget.maxEnergy) {
                rescueTarget.currentEnergy = rescueTarget.maxEnergy;
                quit = true;
            }

            if (quit) {
                checkCurrentMission();
                if (isAlive) {
                    endpathMission = MISSION_MARCH;
                    setStopAni();
                }
            }
        }
        else {
            currentMissionTime -= Time.deltaTime;

            // The target may have been revived by other means before the countdown ends; the
            // rescue then stops, but it still counts toward the perk.
            if (rescueTarget.isAlive) {
                //interrupt
                setStopAni();
                endpathMission = MISSION_MARCH;
                updateRescueBar();
                perkRegisterRescue();
            }

            else if (currentMissionTime <= 0) {
                finishRescue();
            }
            updateRescueBar();
        }
    }


    /// <summary>
    /// The target receives CommandoWorkingOn every frame. A target that disappears aborts the
    /// mission, while the countdown still runs.
    /// </summary>
    private void updateMissionWork() {
        if (currentMissionTarget==null) {
            abortMission();
        }
        else {
            currentMissionTarget.SendMessage("CommandoWorkingOn", this);
        }
        currentMissionTime -= Time.deltaTime;
        if (currentMissionTime <= 0) {
            finishWorking();
        }
         
    }

    //called goes the soldier is iddle, no mission given
    private void updateIddleNoMission() {     
        if (currentMission == MISSION_TURRET) {
            updateMissionTurret();
        }
        else {
            if (boid.isBusy()) {
                return;
            }

            // Combat runs only when the shooter has a valid target and the boid is not busy.
            if (baseShooter != null && baseShooter.checkCurrentTarget()) {
                if (spriteType == SpriteType.UnitySprite || spriteType == SpriteType.HumanMesh) {
                    if (baseShooter.currentTarget != null) {
                        // During a charge discharge, the soldier faces along its weapon; otherwise
                        // it turns toward the target.
                        if (baseShooter.edcDischarge) {
                            updateSpriteDirection(baseShooter.currentWeapon.transform.forward);
                        }
                        else {
                            Vector3 dirModel = baseShooter.currentTarget.transform.position - transform.position;
                            updateSpriteDirection(dirModel.normalized);
                        }
                    }
                    else if(boid.freeToLookToWeaponDirection()) {
                        updateSpriteDirection(baseShooter.currentWeapon.transform.forward);
                    }
                }
                // Normal fire builds charge through getEdcBonus. During a discharge, each shot
                // that fires drains 0.025 of the charge. The close-range flag is passed when the
                // target is within 1.5 units.
                if (!baseShooter.edcDischarge) {
                    getEdcBonus();
                    if (baseShooter.currentWeapon.fireAt(baseShooter.currentTarget, 
                        baseShooter.lastConfirmedGO, baseShooter.targetDistance <= 1.5f, currentPrecisionOffset)) {
                        setShootAni();
                    }
                }
                else {
                    if (baseShooter.currentWeapon.fireAt(baseShooter.currentTarget, 
                        baseShooter.lastConfirmedGO, baseShooter.targetDistance <= 1.5f, currentPrecisionOffset)) {
                        setShootAni();
                        receiveEdc(-0.025f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// updatePathWalk returning true means the path has ended.
    /// </summary>
    private void updateWalk() {
        if (boid.updatePathWalk()) {
            setSoldierToStop();
        }
        else {
            checkIfNearMissionGoal();
        }
    }

    /// <summary>
    /// Checks each frame of a walk whether the goal is already close enough to stop early. Turrets
    /// need 1 unit here, closer than minDisToTarget, so setSoldierToStop's 2.8 check then passes. A
    /// hunt re-evaluates line of sight instead.
    /// </summary>
    private void checkIfNearMissionGoal() {
        if (boid.onRollJump()) {
            return;
        }
        if (endpathMission == MISSION_RESCUE) {
            if (Vector3.Distance(rescueTarget.transform.position, transform.position) < minDisToTarget) {
                setSoldierToStop();
            }
        }
        else if (endpathMission == MISSION_TURRET) {
            if (Vector3.Distance(targetTurret.transform.position, transform.position) < 1) {
                setSoldierToStop();
            }
        }
        else if (endpathMission == MISSION_FIX) {
            if (Vector3.Distance(targetTurret.transform.position, transform.position) < minDisToTarget) {
                setSoldierToStop();
            }
        }
        else if (endpathMission == MISSION_MULTIMISSION) {
            if (Vector3.Distance(currentMissionTarget.transform.position, transform.position) < minDisToTarget) {
                setSoldierToStop();
            }
        }
        else if (endpathMission == MISSION_SKILL_FIELDDOCTOR) {
            if (Vector3.Distance(rescueTarget.transform.position, transform.position) < minDisToTarget) {
                setSoldierToStop();
            }
        }
        else if (endpathMission == MISSION_SKILL_INSTALL) {
            if (Vector3.Distance(deviceToInstall.transform.position, transform.position) < minDisToTarget) {
                setSoldierToStop();
            }
        }
        else if (endpathMission == MISSION_HUNT) {
            updateHuntCheck();
        }
    }


    private void updateNumb() {

    }

    public override void callDeathAnimation(Damageable lastBullet) {
        setDeadFrames();
    }

    /// <summary>
    /// -666 matches no mission code, so setSoldierToStop only stops the soldier and updateIddle
    /// runs no mission afterwards.
    /// </summary>
    public void haltMovement() {
        path = null;
        endpathMission = -666;
        setSoldierToStop();
    }

    public override void gotKilled() {
        // The turret is released before base.gotKilled runs, so a dead soldier never stays
        // mounted.
        if (isOnTurret()) {
            unmountTurret();
        }
        base.gotKilled();
        if (!isEnemy) {
            warningLabel.SetActive(true);
        }
        // A player soldier killed aboard flies back to its last safe aboard point. One killed
        // mid-jump, on a zipline, or carrying a die destination flies to its last safe position on
        // the same tilemap. Each case drops the remaining path.
        if (!isEnemy) {
            if (boid.onAboardSection()) {
                initDieArcMovement(boid.lastAboardSafePoint);
                boid.resetPath();
            }
            else if(boid.onJump() || boid.onZipline()) {
                initDieArcMovementOnSameTilemap(boid.lastSafePos);
                boid.resetPath();
            }
            else if (boid.hasDieDestiny) {
                initDieArcMovementOnSameTilemap(boid.lastSafePos);
                boid.resetPath();

            }
        }
    }

    /// <summary>
    /// Needs a full charge and a living soldier. The attack itself is started by CommandoControl.
    /// </summary>
    public void askToDischarge() {
        if (edc >= edcMax) {
            if (isAlive) {
                initEdcDischarge();
            }
        }
    }

    private void initEdcDischarge() {
        CommandoControl.initEDC(this, specialAttack);
    }

    internal bool isOnTurret() {
        // Both conditions are required: the soldier is idle and its current mission is the turret.
        return isIddle() && currentMission == MISSION_TURRET;
    }

    /// <summary>
    /// healAll spreads health from the soldier's position. cooldown refills the charge of every
    /// commando within 26 units, including this one, and instantly cools each turret-layer collider
    /// in that sphere. Both of these then empty this soldier's charge. Other attacks unmount first
    /// and fire through the shooter.
    /// </summary>
    public void HeavyDischarge() {
        if (specialAttack == SpecialAttack.healAll) {
            CommandoControl.instance.healthWasCollectedOn(transform.position);
            clearEdc();
        }
        else if (specialAttack == SpecialAttack.cooldown) {
            float dist = 26;
            for (int i = 0; i < CommandoControl.instance.comandos.Length; i++) {
                if (CommandoControl.instance.comandos[i] != null && RU.Dis(transform.position, CommandoControl.instance.comandos[i].transform.position) <= dist) {
                    CommandoControl.instance.comandos[i].receiveEdc(999);
                    showCooldownEffect(CommandoControl.instance.comandos[i].transform.position);
                }
            }
            Collider[] col = Physics.OverlapSphere(transform.position, dist, 1 << LayerData.layerTurret);
            for (int i = 0; i < col.Length; i++) {
                col[i].GetComponent<BaseTurret>().instantCoolDown();
                showCooldownEffect(col[i].transform.position);
            }
            clearEdc();
        }
        else {
            if (isOnTurret()) {
                unmountTurret();
            }
            baseShooter.Discharge();
        }
    }

    private void showCooldownEffect(Vector3 pos) {
        GameObject temp = Resources.Load("_effects/Effect_cooldown") as GameObject;
        Instantiate(temp, pos, temp.transform.rotation);
    }
    
    /// <summary>
    /// A grenade is thrown only when the special item carries a SpecialSpawner, but the charge is
    /// emptied in every case.
    /// </summary>
    public void dischargeAt(Vector3 point, GameObject target) {
        SpecialSpawner sps = specialItem.GetComponent<SpecialSpawner>();
        if (sps != null) {
            GameObject tempExplo = Instantiate(sps.spawnObj, transform.position, Quaternion.identity);
            tempExplo.GetComponent<ThrowableGrenade>().initArcBullet(point);
        }
        edc = 0;
    }

    /// <summary>
    /// Dead soldiers collect nothing. After the effect for its type, the pickup is moved onto the
    /// soldier before gotCollected.
    /// </summary>
    public override void collectPickup(GameObject pickup) {
        if (!isAlive) {
            return;
        }

        Pickup pickupScript = pickup.GetComponent<Pickup>();
        if (pickupScript.isCollectable) {
            if (pickupScript.pickupType == Pickup.PickupType.health) {
                CommandoControl.instance.healthWasCollectedOn(transform.position);
            }
            else if (pickupScript.pickupType == Pickup.PickupType.special) {
                GameHud.getExtraPickup(pickupScript.extraIconCode);
            }
            else if (pickupScript.pickupType == Pickup.PickupType.money) {
                GameData.addPlayerMoney(MainCon.moneyPickupBonus);
            }
            pickupScript.transform.position = transform.position;
            pickupScript.gotCollected();
        }
    }

    public override void LaterUpdate() {
        tokeDamageLastUpdate = false;
        base.LaterUpdate();
    }

    /// <summary>
    /// The quantity comes from the item. Passive items also become perks on the PerksSystem.
    /// </summary>
    public void equipItem(GameObject item) {
        extraItemID = item.GetComponent<ItemID>();
        numSpecialExtras = item.GetComponent<ItemID>().quantity;
        if (extraItemID.extraItem == ItemID.ExtraItem.passive) {
            GetComponent<PerksSystem>().getNewPerk(extraItemID.gameObject);
        }
    }

    /// <summary>
    /// Needs a stock, an item and a living soldier. Grenades go through CommandoControl and the
    /// stock is not lowered here; one-use items activate at once and use one unit.
    /// </summary>
    public void astToReleaseExtraItem() {
        if (numSpecialExtras > 0 && extraItemID != null && isAlive) {
            if (extraItemID.extraItem == ItemID.ExtraItem.grenade) {
                CommandoControl.initExtraThrow(this, extraItemID.gameObject.GetComponent<SpecialWeapon>());
            }
            else if (extraItemID.extraItem == ItemID.ExtraItem.oneUse) {
                extraItemID.gameObject.GetComponent<ItemBase>().activateItem(this);
                numSpecialExtras -= 1;
            }
        }
    }

    internal void getNewItem(GameObject item) {
        equipItem(item);
    }

    /// <summary>
    /// Items that attach to the target are parented to it and fly in an arc to the hit point in the
    /// target's local space. Other items are installed directly at the point. Both kinds start as
    /// player bullets, and the charge is emptied.
    /// </summary>
    public void throwAt(Vector3 point, GameObject target, GameObject specialItem) {

        Debug.Log("troew!");
        GameObject tempExplo = Instantiate(specialItem, transform.position, Quaternion.identity);
        ArcMovement aMovement = tempExplo.GetComponent<ArcMovement>();
        SpecialWeapon sw = tempExplo.GetComponent<SpecialWeapon>();

        if (sw.attachToTarget) {
            tempExplo.transform.parent = target.transform;
            //prepare to attach
            aMovement.initArcMovement(target.transform.InverseTransformPoint(point), 45f, 2f);

        }
        else {
            sw.forceInstallAt(point);
        }

        sw.initBullet(LayerData.layerBulletsPlayer, null, this, target);
        clearEdc();
    }

    /// <summary>
    /// Marks the soldier as landed and counts the landing for difficulty tracking.
    /// </summary>
    internal void registerBaseLanding() {
        jumpedToBase = true;
        DifficultyReg.registerTroopLanded();
    }

    /// <summary>
    /// Does nothing without a device. Otherwise it cancels the install, drops the device and stops
    /// the soldier as marching.
    /// </summary>
    internal void cancelInstall() {
        if (deviceToInstall != null) {

            deviceToInstall.GetComponent<SpecialWeapon>().cancelInstall();
            deviceToInstall = null;

            Debug.Log("cancell install");
            endpathMission = MISSION_MARCH;
            setSoldierToStop();
        }
    }

    /// <summary>
    /// Any earlier device is removed, and the given one is used as it is, with no copy.
    /// </summary>
    internal void prepareDeviceToInstall(SpecialWeapon di) {
        if (deviceToInstall != null) {
            deviceToInstall.GetComponent<SpecialWeapon>().remove();
            deviceToInstall = null;
        }
        deviceToInstall = di.gameObject;
        endpathMission = MISSION_SKILL_INSTALL;
    }
    /// <summary>
    /// Unlike the SpecialWeapon overload, this one instantiates a copy of the device as a child of
    /// the soldier and prepares that copy to install.
    /// </summary>
    internal void prepareDeviceToInstall(GameObject di) {
        if (deviceToInstall != null) {
            deviceToInstall.GetComponent<SpecialWeapon>().remove();
            deviceToInstall = null;
            endpathMission = MISSION_MARCH;
            setSoldierToStop();
            Debug.Log("cancell install");
        }
        Debug.Log("instala filho da puta" + name);
        deviceToInstall = Instantiate(di);
        deviceToInstall.transform.parent = transform;
        deviceToInstall.GetComponent<SpecialWeapon>().prepareToInstall(this);
        endpathMission = MISSION_SKILL_INSTALL;
    }

    /// <summary>
    /// Called by setSoldierToStop when the soldier arrives within range of the device.
    /// </summary>
    private void installDeviceAtOnce() {
        deviceToInstall.GetComponent<SpecialWeapon>().activateAtOnce();
    }

    internal void confirmInstallMarch() {
        endpathMission = MISSION_SKILL_INSTALL;
    }

    /// <summary>
    /// Cancels the current mission, starts the walk and then calls the base hunt. The repath timer
    /// restarts at 3 s.
    /// </summary>
    internal override void goToHunt(BaseChar newPossibleTarget, List<Tiledata> path) {
        if (endpathMission == MISSION_HUNT && newPossibleTarget == currentMissionTarget) {
            return;
        }
        checkCurrentMission();
        currentHuntTarget = newPossibleTarget;
        Debug.Log(name + "on the hunt!");

        goToPath(path);
        base.goToHunt(newPossibleTarget, path);
        endpathMission = MISSION_HUNT;
        huntRecheckTime = 3;
    }

    /// <summary>
    /// Hunts along a direct path when one exists; otherwise searches for a reachable firing spot.
    /// </summary>
    internal override void getTargetPath(BaseChar newPossibleTarget) {
        base.getTargetPath(newPossibleTarget);

        currentHuntTarget = newPossibleTarget;
        List<Tiledata> tdata = TilemapUtilities.getPath(gameObject, currentHuntTarget.transform.position);
        if (tdata != null) {
            goToHunt(currentHuntTarget, tdata);
        }
        else {
            targetHuntSample();
        }
    }

    /// <summary>
    /// Samples points one unit apart, starting at the target and moving toward this soldier. For
    /// example, at a distance of 7.5 it tries 0 through 7 units. The first reachable sample is kept
    /// as a fallback. The first sample whose path tile, shifted by the weapon's offset, lies within
    /// range and has line of sight is used at once. A fallback path of one tile or less only stops
    /// the soldier.
    /// </summary>
    private void targetHuntSample() {
        Vector3 dir = transform.position - currentHuntTarget.transform.position;
        Vector3 normDir = dir.normalized;
        float mag = dir.magnitude;
        float minMagToConsider = float.MaxValue;
        List<Tiledata> tempData;
        float step = 0;
        List<Tiledata> closestData = null;
        Vector3 wepPosDif = baseShooter.currentWeapon.gameObject.transform.position - transform.position;
        for (; step < mag; step++) {
            Vector3 nextPos = currentHuntTarget.transform.position + normDir * step;
            tempData = TilemapUtilities.getPath(gameObject, nextPos);
            if (tempData != null) {
                if (closestData == null) {
                    closestData = tempData;
                }
                nextPos = tempData[0].tilemapRef.transform.TransformPoint(tempData[0].vector3) + wepPosDif;
                Debug.DrawLine(nextPos, nextPos + Vector3.up * 5, Color.blue, 5);

                float disToTarget = (nextPos - currentHuntTarget.transform.position).magnitude;
                if(disToTarget <= baseShooter.currentRange && baseShooter.checkTargetByRaycast(nextPos, currentHuntTarget, true)) {
                    goToHunt(currentHuntTarget, tempData);
                    return;
                }
            }
        }
        if (closestData != null && closestData.Count > 1) {
            goToHunt(currentHuntTarget, closestData);
        }
        else {
            setSoldierToStop();
        }
    }

    private void updateHuntCheck() {

        if (boid.onRollJump()) {
            return;
        }

        // The hunt ends when the target is gone, dead or has its collider off; setInvencible turns
        // that collider off.
        if (currentHuntTarget == null || !currentHuntTarget.isAlive || !currentHuntTarget.boxCollider.enabled) {
            endpathMission = MISSION_MARCH;
            setSoldierToStop();
            return;
        }

        bool hasLOS = baseShooter.checkTargetByRaycast(currentHuntTarget);

        // Line of sight ends the walk, and the stop attacks as a plain march. Without it, the
        // soldier recomputes its path every 3 s.
        if (hasLOS) {
            setSoldierToStop();
            endpathMission = MISSION_MARCH;
        }
        else {
            huntRecheckTime -= Time.deltaTime;
            if (huntRecheckTime < 0) {
                huntRecheckTime = 3;
                getTargetPath(currentHuntTarget);
            }
        }
    }

    public override void setShootAni() {
        base.setShootAni();

        timet = frameTime;
    }

    internal void rollJumpToPath(List<Tiledata> tempPath) {
        boid.rollJumpToPath(tempPath);
    }

    /// <summary>
    /// Turning off the box collider both stops hits and makes hunters give up on this soldier.
    /// </summary>
    internal void setInvencible(bool invencible) {
        boxCollider.enabled = !invencible;
    }
}
