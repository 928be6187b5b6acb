/*
 * Spawns enemy squads on an interval that shortens with difficulty, in one of two modes. In
 * credits mode, each squad's strength is subtracted from a money pool scaled by difficulty. The
 * stage is done once that pool is spent and no enemies are alive. In list mode, set up by
 * initWithValue with the player vehicle, squads are filled from the members of that vehicle's
 * current attackers until none remain. Every frame it also separates registered vehicles and
 * pushes non-player vehicles out of the base boids' radii.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Platoon : StageScript {
    public static Platoon instance;
    public float startMoney = 350;
    public float currentMoney;
    public float difficultRatio = 0.1f;
    public DifficultScale difficultScale;
    public UnityEngine.Vector2 quadP = new Vector2(1,1);
    float currentDifficulty;

    bool frontalAttack = false;

    float changeSideChance = 75;
    float startSideChance;

    float sideChanceAdd = 5;

    public float baseInterval = 18;
    float currentBaseInterval = 18;
    float intervalToNextSquad;

    public List<GameObject> squadsToSort;
    public List<GameObject> currentEnemies;

    bool creditsMode = true;
    int initialEnemiesCount;


    MapPlayerVehicle playerVehicle;
    List<Vehicle> vehiclesAsBoids = new List<Vehicle>();
    List<Boid> baseBoids = new List<Boid>();
    TroopManager troopManager;
    int formationsMax;
    int[] chosenFormations = new int[999];
    int inAction = 999;
    public enum DifficultScale { Linear, Quadratic }

    public override void init() {
        base.init();
        currentDifficulty = DifficultyReg.getCurrentDifficult();
        // Start money scales with difficulty. Linear with startMoney 350, difficultRatio 0.1 and
        // difficulty 2 gives 350 + 350 * 0.2 = 420.
        if(difficultScale == DifficultScale.Linear)
            currentMoney = getLinearDiffAt(currentDifficulty, startMoney);
        else
            currentMoney = getQuadDiffAt(currentDifficulty, startMoney);

        intervalToNextSquad = 0;
        Platoon.instance = this;
    }

    public float getLinearDiffAt(float pos, float value) {
        // Linear growth is proportional: each difficulty step adds difficultRatio times the base
        // value.
        return value + value * (pos * difficultRatio);
    }
    /// <summary>
    /// Scales any value by the current difficulty with the selected curve, the same way start money
    /// is scaled.
    /// </summary>
    public float getValueTo(float value) {
        float pos = currentDifficulty;
        if (difficultScale == DifficultScale.Linear)
            return getLinearDiffAt(pos, value);
        else
            return getQuadDiffAt(pos, value);
    }
    public float getQuadDiffAt(float pos, float value) {
        float a = quadP.x;
        float b = quadP.y;
        // The quadratic curve adds an absolute amount using quadP as a and b. quadP (1,1), pos 2
        // and value 350 give 4 + 2 + 350 = 356.
        return pos * pos * a + b * pos + value;
    }

    public float getLinearDifficultAt(float pos) {
        return getLinearDiffAt(pos, startMoney);
    }

    public float getQuadDifficultAt(float pos) {
        return getQuadDiffAt(pos, startMoney);
    }

    List<Squad> squadsInAction;

    internal void addVehicleOnAction(Vehicle vehicle) {
        vehiclesAsBoids.Add(vehicle);
    }

    /// <summary>
    /// Prepares list mode. The player vehicle is registered first for separation, its base boids
    /// become obstacles, and every attacker's members are gathered into currentEnemies. Clearing
    /// creditsMode makes Update and nextSquad take the list paths.
    /// </summary>
    internal void initWithValue(float enemyValueToCombat, MapPlayerVehicle playerVehicle) {
        this.playerVehicle = playerVehicle;
        vehiclesAsBoids.Clear();
        baseBoids.Clear();

        vehiclesAsBoids.Add(playerVehicle);
        for (int i = 0; i < playerVehicle.baseBoids.Length; i++) {
            baseBoids.Add(playerVehicle.baseBoids[i]);
        }
        currentEnemies = new List<GameObject>();
        // currentAttackers() is called on every pass, both in the condition and in the body.
        for (int i = 0; i < playerVehicle.currentAttackers().Count; i++) {
          playerVehicle.currentAttackers()[i].getMembersIntoThisList(currentEnemies);
        }

        initialEnemiesCount = currentEnemies.Count;

        squadsInAction = new List<Squad>();
        creditsMode = false;
    }

    /// <summary>
    /// Credits-mode setup: the value becomes both start and current money, then init rescales
    /// current money by difficulty.
    /// </summary>
    internal void initWithValue(float enemyValueToCombat) {
        startMoney = enemyValueToCombat;
        currentMoney = enemyValueToCombat;
        init();
    }

    public override void Start() {
        startSideChance = changeSideChance;
        base.Start();
    }

    void initAttack() {

    }

    void nextSquad() {
        
        // Three quarters of baseInterval is fixed, and the last quarter shrinks with difficulty.
        // At difficulty 2, p is 0.8, so 18 gives 13.5 + 3.6 = 17.1 seconds; above difficulty 10
        // the scaled part turns negative.
        float p = 1 - currentDifficulty * 0.1f;
        float minRatio = 0.25f;
        float fixedPart = 1 - minRatio;
        float scaledPart = p * minRatio;
        currentBaseInterval = fixedPart * baseInterval + scaledPart * baseInterval;
        intervalToNextSquad = currentBaseInterval;
        
        // The side-switch chance grows by a difficulty-scaled sideChanceAdd for each squad; at
        // difficulty 0 on the linear curve the first check is against 80.
        if (difficultScale == DifficultScale.Linear)
            changeSideChance += getLinearDiffAt(currentDifficulty, sideChanceAdd);
        else
            changeSideChance += getQuadDiffAt(currentDifficulty, sideChanceAdd);

        int rnd = RU.Range(0, 100);
        // Flipping switches between frontal and rear spawn, and the chance falls back to the value
        // captured in Start.
        if (rnd < changeSideChance) {
            frontalAttack = !frontalAttack;
            changeSideChance = startSideChance;
        }
        if (creditsMode) {
            nextSquadWithCredits();
        }
        else
            nextSquadWithList();
    }




    void nextSquadWithList() {
        // The prefab index comes from RU.Range over squadsToSort. Each unit of the new squad takes
        // one entry out of the shared currentEnemies list.
        GameObject go = Instantiate(squadsToSort[RU.Range(0, squadsToSort.Count)]);
        go.transform.parent = transform;
        Squad squ = go.GetComponent<Squad>();

        squ.initAttack(frontalAttack, currentEnemies, this);

        squadsInAction.Add(squ);
    }

    void nextSquadWithCredits() {
        GameObject go = Instantiate(squadsToSort[RU.Range(0, squadsToSort.Count)]);
        go.transform.parent = transform;
        Squad squ = go.GetComponent<Squad>();

        // The squad's summed strength is spent from the pool. The pool may drop below zero, which
        // only stops further spawns.
        currentMoney -= squ.initAttack(frontalAttack);
    }

    void Update() {
        // Difficulty is reread every frame, so interval, side chance and getValueTo follow changes
        // immediately.
        currentDifficulty = DifficultyReg.getCurrentDifficult();
        if (CommandoControl.gameIsPaused() || CommandoControl.onCutsceneMode()) return;
        int alive = 0;
        if (creditsMode) {
            updateCreditosMode();
        }
        else {
            updateListMode();
        }

        for (int i = 0; i < vehiclesAsBoids.Count; i++) {
            if(vehiclesAsBoids[i]==null || !vehiclesAsBoids[i].enabled) {
                // The i-- after RemoveAt keeps the next entry from being skipped. Destroyed or
                // disabled vehicles are dropped before use.
                vehiclesAsBoids.RemoveAt(i--);
                continue;
            }

            vehiclesAsBoids[i].separation(1.5f, vehiclesAsBoids);
            for (int j = baseBoids.Count-1; j >= 0; j--) {
                if (vehiclesAsBoids[i]==playerVehicle)continue;


                // The overlap test uses the full 3D distance, taken before y is zeroed, while the
                // push-out is horizontal. With radii 3 and 2, an overlapping vehicle is placed 5
                // units from the boid center at the boid's height.
                Vector3 dist = vehiclesAsBoids[i].transform.position - baseBoids[j].transform.position;
                float d = dist.magnitude;
                dist.y = 0;
                if (d < (baseBoids[j].radius + vehiclesAsBoids[i].radius)) {
                    float ra = baseBoids[j].radius + vehiclesAsBoids[i].radius;
                    vehiclesAsBoids[i].transform.position = baseBoids[j].transform.position + (dist.normalized * ra);
                }
            }
        }
    }

    void updateListMode() {
        // Backwards removal of destroyed entries. The spawn timer then runs only while some
        // reserve vehicles remain to be dealt into squads.
        for (int i = currentEnemies.Count - 1; i >= 0; i--) {
            if (currentEnemies[i] == null) {
                currentEnemies.RemoveAt(i);
            }
        }

        if (currentEnemies.Count > 0) {
            intervalToNextSquad -= Time.deltaTime;

            if (intervalToNextSquad < 0) {
                nextSquad();
            }
        }
    }

    void updateCreditosMode() {

        if (currentMoney > 0) {
            intervalToNextSquad -= Time.deltaTime;

            if (intervalToNextSquad < 0) {
                nextSquad();
            }
            // Shows remaining money as a fraction of the start: 210 of 420 shows 0.5.
            GameHud.showObjectiveData(currentMoney / startMoney, "Enemy force");
        }
        else {
            // Once the pool is spent, the stage finishes when MainGame reports no living enemies.
            if (MainGame.getAliveEnemies() <= 0) {
                isDone = true;
                GameHud.hideObjectiveData();
            }
        }
    }
}
