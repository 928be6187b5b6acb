/*
 * Coordinates the enemy soldiers and turrets that register with it. Soldiers raise alarms, which
 * are queued and turned into pursue orders for nearby soldiers who are not busy. Taunts are
 * commissioned from the squad score reported by DifficultyReg and handed out one at a time to
 * random eligible soldiers. Update handles at most one alarm and one order per frame, purges null
 * or dead soldiers once a second while counting those in combat, and every 1.25 seconds offers
 * nearby free turrets to pursuing soldiers. The static instance is set by
 * signAsCurrentMainEnemyHQ, and applyPunch reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyHQ : MonoBehaviour {
 
    int numDuty=0;
    /// <summary>
    /// Entries can become null or dead at any time and are removed only by the once-per-second
    /// sweep in Update, so every loop over this list checks for null first.
    /// </summary>
    List<Enemy_BasePatrol> onDuty=new List<Enemy_BasePatrol>();
    List<EnemyTurretData> turrets = new List<EnemyTurretData>();
    public BaseDuty[] targets = new BaseDuty[8];


    /// <summary>
    /// First-in, first-out queue; Update consumes one alarm per frame.
    /// </summary>
    List<AlarmWarningData> alarmList = new List<AlarmWarningData>();
    /// <summary>
    /// Scratch list that sendNewSoldierToLaungh clears and refills on every call.
    /// </summary>
    List<Enemy_BasePatrol> toLaughPool = new List<Enemy_BasePatrol>();

    float soldierListCleanInterval = 1;
    int foundTargets=0;
    /// <summary>
    /// Seconds between score-based taunt checks; tauntCheckInterval starts at 0, so the first check
    /// runs on the first active frame.
    /// </summary>
    float tauntCheckTime = 5;
    int tauntsComissioned = 0;
    /// <summary>
    /// Countdown to the next taunt dispatch: the first comes after 0.25 s and later ones every
    /// 0.125 s.
    /// </summary>
    float tauntComisssionInterval = 0.25f;
    float tauntCheckInterval = 0;
   
    float turretSearchInterval = 1.25f;
    float turrentMinDist = 8;
    [HideInInspector]
    public int soldiersInCombat=0;
    internal bool turnedOn = true;

    public static EnemyHQ instance { get; set; }
    
    public bool allEnemyDead()
    {
        // Becomes true only after the sweep has removed the last dead or null soldier, so it can
        // lag up to a second behind the final death.
        return onDuty.Count <=0;
    }

    public void registerTurretToHQ(BaseTurret bt)
    {
        this.registerTurret(bt);
    }

    internal void registerTurret(BaseTurret bt)
    {
        // The turret's mounted soldier is recorded as its claimant, so a turret that is already
        // manned when registered is never offered.
        turrets.Add(new EnemyTurretData(bt, bt.mountedSoldier));
    }

    public void registerSoldier(Enemy_BasePatrol ebp)
    {
        this.registerNewPatrolman(ebp);
    }

    internal void registerNewPatrolman(Enemy_BasePatrol ebp)
    {
        onDuty.Add(ebp);
    }

    public void getAlarm(Vector3 pos, Vector3 targetPos, float radius)
    {
        this.getAlarmWarning(pos, targetPos, radius);
    }

    private void getAlarmWarning(Vector3 pos, Vector3 targetPos, float radius)
    {
        alarmList.Add(new AlarmWarningData(pos, targetPos, radius));
    }

    /// <summary>
    /// A lower squad score commissions more taunts. For example, a score of 0.2 falls in the
    /// below-0.25 band and commissions 5, while a score of 0.8 or above commissions none. Goes
    /// through instance, so an HQ must already have signed in.
    /// </summary>
    internal static void applyPunch()
    {
        float sqScr = DifficultyReg.currentSquadScore();

        if (sqScr <= 0.1f)
        {
            EnemyHQ.instance.comissionTaunts(9);
        }
        else if (sqScr < 0.25f)
        {
            EnemyHQ.instance.comissionTaunts(5);
        }
        else if (sqScr < 0.5f)
        {
            EnemyHQ.instance.comissionTaunts(4);
        }
        else if (sqScr < 0.65f)
        {
            EnemyHQ.instance.comissionTaunts(3);
        }
        else if (sqScr < 0.75f)
        {
            EnemyHQ.instance.comissionTaunts(2);
        }
        else if (sqScr < 0.8f)
        {
            EnemyHQ.instance.comissionTaunts(1);
        }
    }

    private void comissionTaunts(int amount)
    {
        // Commissions accumulate; updateTauntRoutines spends each one as a single dispatch
        // attempt.
        tauntsComissioned += amount;
    }

    /// <summary>
    /// The counter drops on every dispatch even when no soldier was eligible. For example, 3
    /// commissions from the start are spent at roughly 0.25, 0.375 and 0.5 s.
    /// </summary>
    private void updateTauntRoutines()
    {
        this.regularNeedForTauntCheck();
        if (tauntsComissioned > 0)
        {
            tauntComisssionInterval -= Time.deltaTime;
            if (tauntComisssionInterval < 0)
            {
                tauntComisssionInterval = 0.125f;
                sendNewSoldierToLaungh();
                tauntsComissioned--;
            }
        }
    }

    private void sendNewSoldierToLaungh()
    {
        // Collects living soldiers who are not already taunting and are not on a turret, then
        // orders a random one of them to taunt.
        toLaughPool.Clear();

        for (int i = onDuty.Count - 1; i >= 0; i--)
        {
            if (onDuty[i] == null)
                continue;
            if (!onDuty[i].isAlive)
                continue;
            if (onDuty[i].onTaunt())
                continue;
            if (onDuty[i].isAvailableToTaunt())
            {
                toLaughPool.Add(onDuty[i]);
            }
        }
        int randIndex = RU.Range(0, toLaughPool.Count);
        if (toLaughPool.Count > 0)
        {
            toLaughPool[randIndex].orderImediatelyTaunt();
        }
    }

    internal void signAsCurrentMainEnemyHQ()
    {
        instance = this;
    }

    /// <summary>
    /// Every tauntCheckTime (5 s) this commissions 3, 2 or 1 taunts for scores below 0.01, 0.35 or
    /// 0.6, and none above that. For example, a score of 0.3 adds 2 taunts every 5 s.
    /// </summary>
    private void regularNeedForTauntCheck()
    {
        tauntCheckInterval -= Time.deltaTime;
            if (tauntCheckInterval < 0)
            {
                tauntCheckInterval = tauntCheckTime;

                float sqScr = DifficultyReg.currentSquadScore();

                if (sqScr < 0.01f)
                {
                    this.comissionTaunts(3);
                }
                else if (sqScr < 0.35f)
                {
                this.comissionTaunts(2);
            }
            else if (sqScr < 0.6f)
            {
                this.comissionTaunts(1);
            }
                }
        }


    private void Awake()
    {


    }

    /// <summary>
    /// Queues a pursue order for each soldier within the alarm radius of its origin who is not
    /// busy; isBusy also counts dead soldiers as busy.
    /// </summary>
    void processAlarm(AlarmWarningData awd)
    {
        for (int i = onDuty.Count - 1; i >= 0; i--)
        {
            if (onDuty[i] == null)
                continue;
            if (onDuty[i].isBusy())
                continue;
            if (Vector3.Distance(awd.pos, onDuty[i].transform.position) < awd.radius)
            {
                patrolOrders.Add(new PatrolOrder(awd.pos, awd.targetPos, awd.radius, PatrolOrder.OrderType.pursue, onDuty[i]));
            }
        }

    }

    List<PatrolOrder> patrolOrders = new List<PatrolOrder>();

    /// <summary>
    /// The soldier may have been destroyed since the order was queued. The order type is not
    /// checked, so every order is delivered as an attack order.
    /// </summary>
    void processOrder(PatrolOrder order)
    {
        if (order.enemy_BasePatrol != null)
        {
            order.enemy_BasePatrol.getAttackOrder(order);
        }
    }

    void Update()
    {
        if (!turnedOn) return;
        updateTauntRoutines();
        
        // Handling one alarm and one order per frame spreads a burst of alarms over several
        // frames, in arrival order.
        if (alarmList.Count > 0)
        {
            processAlarm(alarmList[0]);
            alarmList.RemoveAt(0);
        }

        if (patrolOrders.Count>0)
        {
            processOrder(patrolOrders[0]);
            patrolOrders.RemoveAt(0);
        }

        soldierListCleanInterval -= Time.deltaTime;
        if (soldierListCleanInterval<0)
        {
            soldierListCleanInterval = 1;
            soldiersInCombat = 0;
            // Iterates backward so that RemoveAt does not skip the element after a removed one.
            for (int i = onDuty.Count - 1; i >= 0; i--)
            {
                if (onDuty[i] == null || !onDuty[i].isAlive)
                {
                    onDuty.RemoveAt(i);
                }
                else if (onDuty[i].isEngagedOnCombat())
                {
                    soldiersInCombat++;
                }
            }
        }

        turretSearchInterval -= Time.deltaTime;
        if (turretSearchInterval<0)
        {
            turretSearchInterval = 1.25f;
            checkTurretOptionsForSoldiers();
        }
    }

    /// <summary>
    /// Offers each available turret within turrentMinDist (8 units) to every soldier that
    /// qualifies. A successful getTurretOrder records the soldier in the turret data, so later
    /// soldiers in the same pass see that turret as unavailable.
    /// </summary>
    private void checkTurretOptionsForSoldiers()
    {
        for (int i = 0; i < onDuty.Count; i++)
        {
            if (onDuty[i]==null)
            {
                    continue;
            }
            if (onDuty[i].availableForTurretMission())
            {
                for (int j = 0; j < turrets.Count; j++)
                {
                    if (turrets[j].isAvailable() && Vector3.Distance(turrets[j].baseTurret.transform.position, onDuty[i].transform.position) < turrentMinDist)
                    {
                        onDuty[i].getTurretOrder(turrets[j]);
                    }
                }

            }
        }
    }
    void LateUpdate()
    {
    }

    internal void turnOff()
    {
        turnedOn = false;
    }

    internal void turnOn()
    {
        turnedOn = true;
    }

    /// <summary>
    /// Payload queued by processAlarm and delivered to the soldier through getAttackOrder.
    /// </summary>
    public class PatrolOrder
    {
        public Vector3 pos;
        public float radius;
        public Enemy_BasePatrol enemy_BasePatrol;
        public Vector3 targetPos;
        public OrderType orderType;
        public PatrolOrder(Vector3 pos, Vector3 targetPos, float radius, OrderType order, Enemy_BasePatrol enemy_BasePatrol)
        {
            this.pos = pos;
            this.targetPos = targetPos;
            this.radius = radius;
            this.orderType = order;
            this.enemy_BasePatrol = enemy_BasePatrol;
        }
        public enum OrderType
        {
            pursue, turret
        }
    }

    /// <summary>
    /// One queued alarm: where it was raised, the position of the target, and the radius within
    /// which soldiers respond.
    /// </summary>
    class AlarmWarningData
    {
        internal Vector3 pos;
        internal float radius;
        internal Vector3 targetPos;

        public AlarmWarningData(Vector3 pos, Vector3 targetPos, float radius)
        {
            this.pos = pos;
            this.targetPos = targetPos;
            this.radius = radius;
        }
    }
}
