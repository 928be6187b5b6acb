/*
 * Runs a stage as an ordered sequence of stage script objects. Start resumes at the saved index
 * when loaded data is in use. Each unpaused frame it moves to the next script once the current one
 * reports isDone, and after the last script it marks the stage complete. It also answers static
 * queries about PlayerBase, such as spawn zones, drop points and nearest base boids. It acts as a
 * factory that instantiates enemy units and soldiers from prefab references and arms them with
 * copies of EnemyHardware weapons. A wave level is stored here for other code to read and raise.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageManag : MonoBehaviour {
    public enum StageType { roadStage, groundStage }
    public StageType stageType;
    public static StageManag instance;
    public GameObject mainBase;
    GameObject currentStageScript;
    StageScript currentSS;
    public int stageScriptIndex;
    /// <summary>
    /// Played in list order; stageScriptIndex points at the active entry.
    /// </summary>
    public List<GameObject> stageScripts = new List<GameObject>();    
    bool toLoad;
    public bool stageScriptsRunning = true;
    float interval;

    TilemapData tilemap;

    public GameObject LightVehicleRef;
    public GameObject TankAttackRef;
    public GameObject TankSupportRef;
    public GameObject TroopTransportRef;
    public GameObject ScoutVehicleRef;

    public GameObject soldierStandard, soldierSupport, soldierSniper, soldierMelee;

    public float targetSpeed = 55;
    public Color DayColor = Color.white;
    public Color NightColor = Color.blue;

    public float waveLevel = 0f;
    /// <summary>
    /// Deactivates the previous script object, then loads the entry at stageScriptIndex; a null
    /// entry loads nothing and leaves currentSS unchanged.
    /// </summary>
    void initStageScript() {
        if (currentStageScript != null) {
            currentStageScript.SetActive(false);
        }
        if (stageScripts[stageScriptIndex] == null) {
            return;
        }
        loadCurrentSS();
    }

    /// <summary>
    /// Increments the index before loading, so the script just finished is never reloaded here.
    /// Past the last entry it reports stage completion and disables this component, which stops
    /// Update from running.
    /// </summary>
    void checkNextScript() {
        stageScriptIndex++;
        if (stageScriptIndex < stageScripts.Count) {
            initStageScript();
        }
        else {
            MainManager.setStageComplete();
            this.enabled = false;

        }

    }
    
    /// <summary>
    /// Picks one of PlayerBase's parachute positions at random (the int Range excludes its upper
    /// bound) and jitters x and z by up to 1.5 units each, spreading drops over a 3 by 3 square.
    /// </summary>
    public static Vector3 getParachuteDeployPosition() {

        int heliDepo = Random.Range(0, PlayerBase.instance.parachuteDepoyPositions.Length);
        Vector3 desiredPos = PlayerBase.instance.parachuteDepoyPositions[heliDepo].transform.position;
        desiredPos.x = Random.Range(desiredPos.x - 1.5f, desiredPos.x + 1.5f);
        desiredPos.z = Random.Range(desiredPos.z - 1.5f, desiredPos.z + 1.5f);
        return desiredPos;
    }

    /// <summary>
    /// Linear search for the closest drop point. Returns null when there are no drop points or
    /// every one is 99999 units or more away.
    /// </summary>
    public static GameObject getNearestDropPoint(Vector3 pos) {
        float minMag = 99999;
        GameObject dropPoint = null;

        for (int i = 0; i < PlayerBase.instance.dropPoints.Length;i++ ) {
            
            float mag = (PlayerBase.instance.dropPoints[i].transform.position - pos).magnitude;
            if (mag < minMag) {
                minMag = mag;
                dropPoint = PlayerBase.instance.dropPoints[i];
            }
        }
        return dropPoint;

    }

    /// <summary>
    /// Only flags the current script as done; the switch to the next script happens in the
    /// following Update.
    /// </summary>
    internal static void jumpToNextStageScript() {
        instance.currentSS.isDone = true;
    }

    public static GameObject getNearestBaseGOPoint(Vector3 position) {
        return instance.getNearestBaseGOPointP(position);
    }

    /// <summary>
    /// Starts from index 0, so it returns the first boid when none is closer than 500000 units.
    /// </summary>
    public GameObject getNearestBaseGOPointP(Vector3 position) {
        float nearestMag = 500000;
        int nearestIndex = 0;

        for (int i = 0; i < PlayerBase.instance.baseBoids.Length; i++) {
            Vector3 diff = PlayerBase.instance.baseBoids[i].transform.position - position;
            if (diff.magnitude < nearestMag) {
                nearestIndex = i;
                nearestMag = diff.magnitude;
                
            }
        }
        return PlayerBase.instance.baseBoids[nearestIndex].gameObject;
    }

    public static AboardSection getNearestAboardSection(Vector3 position) {
        return PlayerBase.getNearestAboardSection(position);
    }

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// The saved index is applied before initScripts so the stage resumes at that script.
    /// </summary>
    void Start() {
        GeneralHud.initAsIngame();
        if (GameData.usingLoadedData) {
            stageScriptIndex = GameData.stageIndex;
        }
        initScripts();
    }

    void initScripts() {
        if (stageScriptsRunning) {
            initStageScript();
        }
    }

    /// <summary>
    /// Advances when no script is loaded or the current one is done; checkNextScript raises the
    /// index before loading.
    /// </summary>
    void Update() {
        if (CommandoControl.gameIsPaused() || !stageScriptsRunning) {
            return;
        }
        if (currentStageScript == null || currentSS.isDone) {
            checkNextScript();
        }
    }
    /// <summary>
    /// init runs before the script object is activated.
    /// </summary>
    void loadCurrentSS() {
        currentStageScript = stageScripts[stageScriptIndex];
        currentSS = currentStageScript.GetComponent<StageScript>();
        currentSS.init();
        currentSS.gameObject.SetActive(true);
    }

    void LateUpdate() {
    }

    internal static GameObject getPlayerBase() {
        return instance.mainBase;
    }

    public static int getCurrentStageIndex() {
        return instance.stageScriptIndex;
    }

    /// <summary>
    /// A frontal attack spawns in the front deploy zone and anything else in the back zone.
    /// </summary>
    internal static BoxCollider getSpawnCollider(bool frontalAttack) {

        if (frontalAttack) {
            return PlayerBase.instance.frontDeployZone;
        }
        return PlayerBase.instance.backDeployZone;
    }

    /// <summary>
    /// Instantiates the prefab for the requested type. Attack tanks, support tanks and scout
    /// vehicles also get a fresh weapon, while the other types keep whatever their prefab carries.
    /// A type not listed here returns null.
    /// </summary>
    internal static GameObject getUnitRef(EnemyUnit.Type type) {
        Debug.Log("instance: " + instance.name);
        GameObject newUnit = null;
        if (type == EnemyUnit.Type.LightVehicle) {
            newUnit = Instantiate(instance.LightVehicleRef);
        }
        else if (type == EnemyUnit.Type.TankAttack) {
            newUnit = Instantiate(instance.TankAttackRef);
            instance.armTankAttack(newUnit);
        }
        else if (type == EnemyUnit.Type.TankSupport) {
            newUnit = Instantiate(instance.TankSupportRef);
            instance.armTankSupport(newUnit);
        }
        else if (type == EnemyUnit.Type.TroopTransport) {
            newUnit = Instantiate(instance.TroopTransportRef);
        }
        else if (type == EnemyUnit.Type.ScoutVehicle) {
            newUnit = Instantiate(instance.ScoutVehicleRef);
            instance.armVehicleScout(newUnit);
            
        }

        return newUnit;
    }

    /// <summary>
    /// Type 0 is standard, 1 support, 2 sniper and 3 melee, which gets no added weapon; any other
    /// value returns null.
    /// </summary>
    internal static GameObject getSoldier(int soldierType) {
        GameObject soldier = null;
        if (soldierType == 0) {
            soldier = Instantiate(instance.soldierStandard);
            instance.armSoldierBasic(soldier);
        }
        else if (soldierType == 1) {
            soldier = Instantiate(instance.soldierSupport);
            instance.armSoldierSupport(soldier);
        }
        else if (soldierType == 2) {
            soldier = Instantiate(instance.soldierSniper);
            instance.armSoldierSniper(soldier);
        }
        else if (soldierType == 3) {
            soldier = Instantiate(instance.soldierMelee);

        }
        return soldier;
    }

    internal static bool isRoadStage() {
        return instance.stageType == StageType.roadStage;
    }

    /// <summary>
    /// Each arm method instantiates its own copy of the EnemyHardware weapon, so every unit gets a
    /// separate weapon instance.
    /// </summary>
    private void armSoldierBasic(GameObject ns) {
        GameObject weaponObj = Instantiate(EnemyHardware.getSoldierBasicWeapon());
        BaseShooter bs = ns.gameObject.GetComponent<BaseShooter>();
        bs.equipWeaponAndDropOld(weaponObj);
    }

    private void armSoldierSupport(GameObject ns) {

        GameObject weaponObj = Instantiate(EnemyHardware.getSoldierSupportWeapon());
        BaseShooter bs = ns.gameObject.GetComponent<BaseShooter>();
        bs.equipWeaponAndDropOld(weaponObj);
        // Body armor is optional: it is instantiated and applied only when EnemyHardware returns
        // one.
        GameObject armor = EnemyHardware.getSoldierSupportEquipment();
        if (armor != null) {
            GameObject armorObj = Instantiate(armor);
            armorObj.GetComponent<EquipmentBodyArmor>().applyEquipment(ns.GetComponent<BaseDuty>());
        }
    }

    private void armSoldierSniper(GameObject ns) {

        GameObject weaponObj = Instantiate(EnemyHardware.getSoldierSniperWeapon());
        BaseShooter bs = ns.gameObject.GetComponent<BaseShooter>();
        bs.equipWeaponAndDropOld(weaponObj);
    }

    private void armTankAttack(GameObject ns) {
        GameObject weaponObj = Instantiate(EnemyHardware.getVehicleAttackWeapon());
        BaseShooter bs = ns.gameObject.GetComponent<BaseShooter>();
        bs.equipWeaponAndDropOld(weaponObj);
    }

    /// <summary>
    /// Support tanks and scout vehicles take their weapon through their own vehicle component
    /// instead of BaseShooter.
    /// </summary>
    private void armTankSupport(GameObject ns) {
        GameObject weaponObj = Instantiate(EnemyHardware.getVehicleSupportWeapon());
        EnemyCar_MortarBoat car = ns.GetComponent<EnemyCar_MortarBoat>();
        car.getNewWeapon(weaponObj);
    }

    private void armVehicleScout(GameObject ns) {
        GameObject weaponObj = Instantiate(EnemyHardware.getVehicleScoutWeapon());
        PC_BikeBomb car = ns.GetComponent<PC_BikeBomb>();
        car.getNewWeapon(weaponObj);
    }

    /// <summary>
    /// With no instance, setting is ignored and getWaveLevel returns 0.
    /// </summary>
    internal static void setWaveLevel(float level) {
        if (instance == null) return;
        instance.waveLevel = level;
    }

    internal static float getWaveLevel() {
        if (instance == null) return 0;
        return instance.waveLevel;
    }
    internal static void increaseWaveLevel() {
        instance.waveLevel += 1;
    }
}
