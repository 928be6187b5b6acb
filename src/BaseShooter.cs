/*
 * Finds, checks and fires at targets for one unit. Awake creates a SphereWatch child that reports
 * colliders through onWatchEnter and onWatchStay. These are acquired at once or, with
 * tryNearestEnemies, pooled in a ring buffer that each Update scans for the closest visible one.
 * Acquisition filters by life, view cone, turret lock and priority, then by checkTargetByRaycast,
 * which casts to each target point and fills targetReport and lastConfirmedGO. fireAtWill and
 * forceFire revalidate the target and fire at that confirmed point through the weapon or a turret.
 * Discharge starts a timed overdrive that collects a kill list and drains the soldier's edc.
 */
using UnityEngine;

public class BaseShooter : MonoBehaviour {

	SphereWatch sphereWatch;

	bool isEnemy = true;

	public BaseDuty currentTarget;


	public GameObject weapon;

	internal float currentRange;

	public BaseWeapon currentWeapon;
	public BaseWeapon primaryWeapon;


	/// <summary>
	/// Kill list filled during a discharge; only the first targetsAquired entries are valid, and
	/// Discharge resets that count to zero.
	/// </summary>
	BaseDuty[] targetsForEdc = new BaseDuty[100];

	/// <summary>
	/// Parallel to targetsForEdc and holds the target point that was confirmed visible for each
	/// entry.
	/// </summary>
	GameObject[] targetPointsForEdc = new GameObject[100];


	[HideInInspector]
    public int layerBulletsThatHurts;

    int enemyLayer;

	/// <summary>
	/// edc lost per second during a discharge, so an edc of 1 lasts 4 seconds.
	/// </summary>
	float edcWasteRatio = 0.25f;

    /// <summary>
    /// Cone width in degrees; Start turns the cone check on only for values strictly between 0 and
    /// 360.
    /// </summary>
    public float viewFrustum =360;

    public float frustumRange = 15;

    BaseSoldier baseSoldier;


    int targetsAquired = 0;

	int edcTargetIndex = 0;

	bool targetCheckMade = false;

	internal bool edcDischarge = false;

	BaseTurret turret;

	bool usingTurret;

	internal bool useViewFrustum = false;

	float halfFrustumView;
	bool frustumCalculated = false;

    public bool tryNearestEnemies = false;
    /// <summary>
    /// Ring buffer of pooled candidates, written by poolTarget and cleared entry by entry as
    /// processPooledTargets accepts them.
    /// </summary>
    public BaseChar[] targetList = new BaseChar[16];

    internal TargetReport targetReport = new TargetReport();

	int targetListIndex = 0;
	Vector3 lastTargetPos;

	/// <summary>
	/// Set to 0.55 seconds by a successful checkCurrentTarget and decreased each Update; while
	/// positive, pooled candidates are ranked by distance to lastTargetPos.
	/// </summary>
	float lastTargetPosAge;

    bool poolLateCheckWasMade = false;

    public bool drawViewFrustumOnEditor = true;

    BaseChar closestTarget;
    public int testedOnes = 0;
    private float smallDis;

    Vector2 frustumFacing;
    internal GameObject lastConfirmedGO;

    public bool debugLines;
    public GameObject dischargeWeapon;
    private BaseWeapon weaponOnHold;
    private BaseWeapon dischargeInUse;
    public GameObject weaponToDropAfterEdc;
    internal float targetDistance;
    internal bool hasValidTarget;

    public void forceReadyShot()
    {
        currentWeapon.triggerReady = true;
    }
    /// <summary>
    /// Only the watch sphere's range changes, and currentRange, used by the raycasts, keeps its
    /// value.
    /// </summary>
    public void zeroRange(float tempRange)
    {
        sphereWatch.setRange(tempRange);
    }
    /// <summary>
    /// Steps run in this order: unequip and hide the old weapon, then activate, attach, take the
    /// range and notify the soldier, then resize the watch and equip for the team. newWeapon must
    /// not be null, because its gameObject is read at once. While a turret is in use, the old
    /// weapon stays active.
    /// </summary>
    public void equipWeaponByScript(BaseWeapon newWeapon)
    {
        if (currentWeapon != null)
        {
            currentWeapon.unequipWeapon();
            if (!usingTurret)
            {
                currentWeapon.gameObject.SetActive(false);
            }
        }
        if (newWeapon == null)
        {
            Debug.Log("primary weapon: " + primaryWeapon);
        }
        weapon = newWeapon.gameObject;
        currentWeapon = newWeapon;
        currentWeapon.gameObject.SetActive(true);
        if (baseSoldier != null && baseSoldier.weaponGripHolder != null)
        {
            currentWeapon.attachTo(baseSoldier.weaponGripHolder);
        }
        currentRange = newWeapon.range;
        if (baseSoldier != null)
        {
            baseSoldier.gotWeapon(newWeapon);
        }
        sphereWatch.setRange(currentRange);
        currentWeapon.equipWeapon(isEnemy);


    }

    public void getNewWeapon(GameObject newWeapon)
    {
        // The old weapon's position is saved before it is destroyed so the new one takes its
        // place.
        Vector3 oldPosition = weapon.transform.position;

        Destroy(weapon.gameObject);
        newWeapon.transform.position = oldPosition;
        weapon = newWeapon;

        weapon.transform.parent = transform;
        equipWeapon(newWeapon);
        // The new weapon also becomes primaryWeapon, which unequipTurret falls back to.
        primaryWeapon = currentWeapon;
    }

    public void equipTurretWeapon(BaseTurret newTurret)
    {
        usingTurret = true;
        turret = newTurret;
        equipWeapon(turret.weapon);
        // Must follow equipWeapon, which has just set the watch range to the weapon's own range.
        sphereWatch.setRange(turret.generalRange);
    }

    public void unequipTurret()
    {
        // During a discharge the overdriven weapon is re-equipped and its overdrive turned on
        // again, because equipping alone does not restore it.
        if (edcDischarge)
        {
            equipWeaponByScript(dischargeInUse);
            currentWeapon.enableOverdrive(true);
        }
        else
        {
            equipWeaponByScript(primaryWeapon);
        }
        turret = null;
        usingTurret = false;
    }
	public void equipWeapon(GameObject newWeapon)
	{
       if (newWeapon == null)
        {
            return;
        }
		equipWeaponByScript(newWeapon.GetComponent<BaseWeapon>());
	}

    internal void equipWeaponAndDropOld(GameObject newWeapon)
    {
        // Position, parent and rotation are copied from the old weapon before it is destroyed.
        newWeapon.transform.position = weapon.transform.position;
        newWeapon.transform.parent = weapon.transform.parent;
        newWeapon.transform.rotation = weapon.transform.rotation;
        Destroy(weapon);
        equipWeapon(newWeapon);
        primaryWeapon = currentWeapon;
    }


    void Awake()
    {
        baseSoldier = GetComponent<BaseSoldier>();

        // The watch sphere is loaded from Resources and parented at this object's origin, so it
        // follows the shooter.
        GameObject go = Instantiate(Resources.Load("_misc/WatchArea")) as GameObject;

        go.transform.parent = transform;
        go.transform.localPosition = new Vector3();
        sphereWatch = go.GetComponent<SphereWatch>();

        sphereWatch.parentScript = this;
        // isEnemy still has its default of true here, and Start calls initWatch again after
        // reading the soldier's real team.
        sphereWatch.initWatch(isEnemy);

        if (weapon == null)
        {
            // Without an assigned weapon, the last child that has a BaseWeapon is used, because
            // each match overwrites the one before.
            foreach (Transform tr in transform)
            {
                if (tr.GetComponent<BaseWeapon>() != null)
                {
                    weapon = tr.gameObject;
                }
            }
        }
    }

	// Use this for initialization
	void Start () {

        if (viewFrustum < 360 && viewFrustum > 0)
        {
            useViewFrustum = true;
            frustumCalculated = true;
            halfFrustumView = viewFrustum * 0.5f;
        }

        if (baseSoldier != null)
        {
            isEnemy = baseSoldier.isEnemy;
            sphereWatch.parentScript = this;
        }

        if (weapon != null)
        {
            equipWeapon(weapon);
            primaryWeapon = weapon.GetComponent<BaseWeapon>();
        }

        if (sphereWatch != null)
        {
            sphereWatch.initWatch(isEnemy);
        }
        // layerBulletsThatHurts stores a layer index, while enemyLayer is a bit mask; an enemy
        // targets the player squad, and an ally targets the enemy squad.
        if (isEnemy)
        {
            layerBulletsThatHurts = LayerData.layerBulletsPlayer;
            enemyLayer = 1 << LayerData.layerSquadPlayer;
        }
        else
        {
            layerBulletsThatHurts = LayerData.layerBulletsEnemy;
            enemyLayer = 1 << LayerData.layerSquadEnemy;
        }


	}

	internal void equipWeaponByInventory(GameObject newweapon)
	{
		Vector3 oldPosition = weapon.transform.position;

        // During a discharge the overdriven weapon stays in hand, and the new one is kept in
        // weaponOnHold for endEDCDischarge to equip later.
        if (edcDischarge)
        {
            weaponOnHold = newweapon.GetComponent<BaseWeapon>();
            primaryWeapon = weaponOnHold;
        }
        else
        {
            Destroy(weapon.gameObject);
        }
		
		newweapon.transform.position = oldPosition;
		weapon = newweapon;
		weapon.transform.parent = transform;

        if (!edcDischarge)
        {
            equipWeapon(weapon);
        }
        
	}


    // Update is called once per frame
    void Update()
    {

        processPooledTargets();
        updateEdcDischarge();

    }

    private void processPooledTargets()
    {
        // Pooling runs only with tryNearestEnemies, and the closest pick is made only while no
        // target is held.
        if (tryNearestEnemies == false)
        {
            return;
        }
        testedOnes = 0;
        if (currentTarget == null)
        {
            smallDis = 99999;
            closestTarget = null;
            for (int i = 0; i < targetList.Length; i++)
            {
                if (targetList[i] == null)
                {
                    continue;
                }
                testedOnes++;
                // Only candidates that pass the line-of-sight check are ranked and removed from
                // the pool; blocked ones stay for the next frame.
                if (checkTargetByRaycast(targetList[i]))
                {
                    float dis;
                    // Right after a target is lost, distance is taken from that target's last
                    // position. The shooter therefore prefers an enemy near where the old one
                    // stood over one near itself.
                    if (lastTargetPosAge > 0)
                    {
                        dis = Vector3.Distance(lastTargetPos, targetList[i].transform.position);
                    }
                    else
                    {
                        dis = Vector3.Distance(transform.position, targetList[i].transform.position);
                    }
                    
                    if (dis < smallDis)
                    {
                        closestTarget = targetList[i];
                        smallDis = dis;
                    }
                    targetList[i] = null;
                }
            }
            if (closestTarget != null)
            {

                acquireTarget(closestTarget);
            }
            poolLateCheckWasMade = true;
        }

        lastTargetPosAge -= Time.deltaTime;

    }

    void LateUpdate()
    {
       
    }

    public void onWatchStay(Collider other)
	{
        if (shooterState == SHOOTER_OFF)
        {
            return;
        }
        if (currentTarget == null)
		{                              
            // Without a current target, a unit in the watch sphere is either pooled for the
            // nearest search or tried at once.
            if (tryNearestEnemies)
            {
                poolTarget(other.GetComponent<BaseChar>());
            }
            else
            {
                acquireTarget(other.GetComponent<BaseChar>());
            }
		}

        // While discharging, every unit reported in the sphere is offered to the kill list, even
        // when a target is held.
        if (edcDischarge)
        {
            addToKillList(other.GetComponent<BaseChar>());
        }
    }




    public void onWatchEnter(Collider other)
    {

        if (shooterState == SHOOTER_OFF)
        {
            return;
        }
        if (currentTarget == null)
        {
            if (tryNearestEnemies)
            {
                poolTarget(other.GetComponent<BaseChar>());
            }
            else {
                acquireTarget(other.GetComponent<BaseChar>());
            }
        }
    }

    private void poolTarget(BaseChar newTarget)
    {
        // Once the buffer wraps, the oldest slot is overwritten. Duplicates and null entries, from
        // colliders without a BaseChar, can be stored, and processPooledTargets skips the nulls.
        targetList[targetListIndex] = newTarget;
        targetListIndex++;

        if (targetListIndex >= targetList.Length)
        {
            targetListIndex = 0;
        }

    }

    public virtual void acquireTarget(BaseChar newTarget)
	{
		// Passing false means only targets with isPriorityTarget set are taken.
		acquireTarget(newTarget, false);
        
	}


    private bool targetOutOfScreen(BaseDuty newTarget)
    {
        // Returns false in every case, so the screen checks that call it never reject anything.
        return false ;
    }
	public virtual void acquireTarget(BaseDuty newTarget, bool forced)
	{
        if (newTarget != null && newTarget.isAlive == true)
        {
            if (targetOutOfScreen(newTarget))
            {
                return;
            }

            if (baseSoldier != null)
            {
              if ( targetOutOfScreen(baseSoldier))
              {
                    return;
              }
            }
            

            // The cone is measured in the XZ plane from the weapon's forward direction. With
            // viewFrustum 90 the half angle is 45, so a target 60 degrees off is rejected.
            if (useViewFrustum)
            {
                calculateFrustum();

                Vector2 targetPos2 = new Vector2(newTarget.transform.position.x, newTarget.transform.position.z);
                Vector2 vectorToTarget = new Vector2(targetPos2.x - transform.position.x, targetPos2.y - transform.position.z); 
                vectorToTarget.Normalize();

                float angle = Vector2.Angle(frustumFacing, vectorToTarget);
                if (angle > halfFrustumView)
                {
                    return;
                }

            }
             

            if (usingTurret)
            {

                if (turret.enemyIsOnLock(newTarget) == false)
                {
                    return;
                }

            }


            // Unforced calls accept only priority targets, while forced calls skip that filter.
            if (forced == false)
            {
                if (newTarget.isPriorityTarget)
                {
                    deepAcquireTargetProcedures(newTarget);
                }
            }
            else
            {
                deepAcquireTargetProcedures(newTarget);
            }

        }
	}


    public bool checkTargetByRaycast(BaseDuty newTargetToCheck)
    {
        return checkTargetByRaycast(newTargetToCheck, false);
    }
    
    public virtual bool checkCurrentTarget()
    {
        bool targetIsGood = true;
        if (currentTarget == null)
        {
            targetIsGood = false;
        }
        else if (currentTarget.isAlive == false)
        {
            targetIsGood = false;
        }
        else if (targetOutOfScreen(currentTarget))
        {
            targetIsGood = false;

        }
      
        else if (baseSoldier != null && targetOutOfScreen(baseSoldier))
        {
            targetIsGood = false;
        }
        else if (!checkTargetByRaycast(currentTarget))
        {
            targetIsGood = false;
        }
            
        

        

        // A failed check drops the target, and with a soldier it also clears the soldier's target
        // and the weapon's aim point.
        if (targetIsGood == false)
        {
            currentTarget = null;
            if (baseSoldier != null)
            {
                baseSoldier.uncheckTarget();
                currentWeapon.targetPoint = null;
            }
        }
        else
        {
            // A passing check records where the target was, which processPooledTargets uses for
            // 0.55 seconds.
            lastTargetPos = currentTarget.transform.position;
            lastTargetPosAge = 0.55f;
        }

        return targetIsGood;
    }

    public bool targetIsOnRange()
    {
        // targetDistance comes from the most recent raycast check, not from the current positions.
        return (targetDistance <= currentRange);
    }

    private void calculateHitChance()
    {
      
    }

    internal bool checkTargetByRaycast(BaseDuty newTargetToCheck, bool makeLineReport)
    {
        if (currentWeapon == null)
        {
            Debug.Log("null weapon: "+name + "target: "+newTargetToCheck.name);
            return false;
        }
        return checkTargetByRaycast(currentWeapon.transform.position, newTargetToCheck, makeLineReport);
    }

    internal bool checkTargetByRaycast(Vector3 shooterPos, BaseDuty newTargetToCheck, bool makeLineReport)
    {

       
		hasValidTarget = false;

        float tmpRange = currentRange;
        if (debugLines)
        {
            Color drawColor = Color.white;
            if (currentWeapon == null)
            {
                drawColor = Color.red;
            }
            else if (newTargetToCheck.enabled == false)
            {
                drawColor = Color.magenta;
            }
            Debug.DrawLine(transform.position, newTargetToCheck.transform.position, drawColor);

        }
		if (currentWeapon == null)
			return false;

        if (newTargetToCheck.enabled == false)
        {
            
            return false;
        }

	

        // Target points are tried in order, and the first one hit directly counts. targetReport is
        // left describing the last point tried.
        for (int i = 0; i < newTargetToCheck.targetPoints.Count; i++)
        {
            

            targetReport.targetAquired = true;
            targetReport.outOfSight = false;

            if (newTargetToCheck.targetPoints[i] == null)
            {
                Debug.Log("i am: " + name + " he is: " + newTargetToCheck.name + " on check no: " + i);
                Debug.Log(" to: " + newTargetToCheck.targetPoints.Count);
            }
            Vector3 toTarget = newTargetToCheck.targetPoints[i].transform.position - shooterPos;
			
			

            RaycastHit hit;

            int terrainLayer = 1 << LayerData.layerTerrain;

            int playerTeam = enemyLayer;


            int neutralTeam = 1 << LayerData.layerSquadNeutral;

            //1 we initialize var to avoid nested if that clogs the code.
            int areaMaskHitted;
            int mask;
            // An enemy shooter's ray stops only at terrain and the player squad, and an ally's ray
            // also stops at neutrals.
            if (isEnemy)
            {
                mask = terrainLayer | playerTeam;
            }
            else  //or i am ally and i hit neutrals too, civils do that sometimes.
            {
                mask =  terrainLayer | playerTeam | neutralTeam ;
            }
           


            targetReport.playerRange = tmpRange;
			targetDistance = toTarget.magnitude;
            targetReport.targetDistance = targetDistance;


            if (Physics.Raycast(shooterPos, toTarget, out hit, tmpRange, mask))
            {

                areaMaskHitted = 1 << hit.collider.transform.gameObject.layer;

                // A neutral in the way of a non-neutral target ends the whole check at once,
                // without trying the remaining points.
                if (areaMaskHitted == neutralTeam && newTargetToCheck.transform.gameObject.layer != LayerData.layerSquadNeutral)
                {
                    return false;
                }

                if (areaMaskHitted == enemyLayer || ( isEnemy == false && areaMaskHitted == neutralTeam)) //hit someone
                {
                    if (isEnemy == false) //ally soldier
                    {
                        // Hit chance drops 0.4 points per metre per unit of weapon
                        // precisionOffset. For example, an offset of 2 at 25 metres loses 20, so
                        // the chance is 80.
                        float hitChanceLost = currentWeapon.precisionOffset * 0.4f * targetDistance;
                        hitChanceLost = Mathf.Clamp(hitChanceLost, 0, 100);

                        hitChanceLost = 100 - hitChanceLost;

                        targetReport.hitChance = hitChanceLost;
                    }
                    lastConfirmedGO = newTargetToCheck.targetPoints[i];
                    return true;
                }
                else
                {
                    // Something other than the target blocked the ray, so the report is green from
                    // the shooter to the hit point and red from there to the target point.
                    targetReport.green0 = shooterPos;
                    targetReport.green1 = hit.point;
                    targetReport.red0 = hit.point;
                    targetReport.red1 = newTargetToCheck.targetPoints[i].transform.position;
                    targetReport.targetAquired = false;
                    targetReport.outOfSight = true;
                    targetReport.hitChance = 0;
                }

            }
            else //what it haven't seen.
            {
                // Nothing was hit within range, so the report is green to the ray's end at full
                // range and red from there to the target point.
                Vector3 rayEnd = (Vector3.Normalize(toTarget)) * tmpRange + shooterPos;
                targetReport.green0 = shooterPos;
                targetReport.green1 = rayEnd;
                targetReport.red0 = rayEnd;
                targetReport.red1 = newTargetToCheck.targetPoints[i].transform.position;
                targetReport.targetAquired = false;
                targetReport.hitChance = 0;

                continue;
            }

        }
        return false;

    }


    public void deepAcquireTargetProcedures(BaseDuty newTarget )
    {
        if (shooterState == SHOOTER_OFF)
        {
            return;
        }
        

		if (checkTargetByRaycast(newTarget) == false)
			return;
         
       
        // The target is set only after passing the raycast, and lastConfirmedGO then holds the
        // point that was seen.
        currentTarget = newTarget;

	}


    public void onWatchOut(Collider other)
    {
    }


	private void addToKillList(BaseDuty newTarget)
	{
		if (newTarget != null && newTarget.isAlive == true)
		{

			if (checkTargetByRaycast(newTarget) == false)
				return;

			// Linear scan so that each unit is stored only once per discharge.
			for (int i = 0; i <	targetsAquired; i++)
			{
				if (targetsForEdc[i] == newTarget) //if we have him already
				{
					return;
				}
			}
				
			targetsForEdc[targetsAquired] = newTarget;
			targetPointsForEdc[targetsAquired] = lastConfirmedGO;
			targetsAquired++;
		}
	}

	private void updateEdcDischarge()
	{ 
		if (edcDischarge)
		{
            if (baseSoldier.isAlive == false) //if shooter dies suddenly we stop the discharge.
            {
                endEDCDischarge();
                return;
            }
            if (baseSoldier != null) //we fill the energy in small amounts.
            {
                // Energy refills by 7.5% of the maximum per second, capped at the maximum.
                baseSoldier.currentEnergy += baseSoldier.maxEnergy * 0.075f * Time.deltaTime;
                if (baseSoldier.currentEnergy > baseSoldier.maxEnergy)
                {
                    baseSoldier.currentEnergy = baseSoldier.maxEnergy;
                }
            }
            baseSoldier.forceHealthUpdate();
			baseSoldier.edc -= Time.deltaTime * edcWasteRatio ;
			if (baseSoldier.edc <= 0) //if the energy runs out, we stop the weapon
			{
                endEDCDischarge();
			}         
		}
	}
   

    public void Discharge()
	{
        // The weapon to return to is stored only when no discharge is running, so repeated calls
        // keep the first weapon.
        if (dischargeInUse == null)
        {
            weaponOnHold = currentWeapon;
        }
        dischargeInUse = currentWeapon;
        currentWeapon.enableOverdrive(true);
		edcDischarge = true;
		// A new discharge starts with an empty kill list.
		targetsAquired = 0;
		targetCheckMade = false;
		edcTargetIndex = 0;
    }

    private void endEDCDischarge()
    {
        edcDischarge = false;
        dischargeInUse = null;
        // The held weapon is re-equipped first so that overdrive is turned off on it, not on the
        // discharged one.
        equipWeaponByScript(weaponOnHold);
        currentWeapon.enableOverdrive(false);

    }

	public void isShooting()
	{

	}

    internal void disable()
    {
        shooterState = SHOOTER_OFF;
    }

    internal void enable()
    {
        shooterState = SHOOTER_ON;
    }
    /// <summary>
    /// shooterState starts at 0, which is SHOOTER_ON, so a new shooter is active until disable is
    /// called.
    /// </summary>
    private int SHOOTER_ON = 0;
    private int SHOOTER_OFF = 1;

    public int shooterState;

    internal bool forceFire()
    {

        // The weapon is marked ready before any target check, so this shot is not held back by the
        // weapon's readiness.
        forceReadyShot();
        if (currentTarget == null || currentTarget.isAlive == false)
        {
            currentTarget = null;
            return false;
        }
        if (checkCurrentTarget())
        {
            if (usingTurret)
            {
                if (currentTarget.isAlive == false)
                {
                    currentTarget = null;
                }
                if (turret.fireAt(currentTarget, lastConfirmedGO))
                {
                    return true;
                }
            }
                        
            else
            {
                // The weapon gets the confirmed point's position before firing, but only on the
                // weapon path and not through a turret.
                currentWeapon.FixLastPosIssue(lastConfirmedGO.transform.position);
                    
                if (currentWeapon.fireAt(currentTarget, lastConfirmedGO)) 
                {
                    return true;
                }
            }
        }
        return false;
    }

    internal bool fireAtWill()
    {
        // Same as forceFire, but it leaves the weapon's readiness alone and does not pass the
        // confirmed position beforehand.
        if (currentTarget == null || currentTarget.isAlive == false)
        {
            currentTarget = null;
            return false;
        }
        if (checkCurrentTarget())
        {
            if (usingTurret)
            {
                if (currentTarget.isAlive == false)
                {
                    currentTarget = null;
                }
                if (turret.fireAt(currentTarget, lastConfirmedGO))
                {
                    return true;
                }
            }

            else


                if (currentWeapon.fireAt(currentTarget, lastConfirmedGO))
                {
                    return true;

                }

                return false;
        }
        return false;
    }


    private void calculateFrustum()
    {
        if (currentWeapon != null)
        {
                
            // Forward is projected onto the XZ plane. Without a weapon, the previous facing is
            // kept.
            frustumFacing = new Vector2(currentWeapon.transform.forward.x, currentWeapon.transform.forward.z);
            frustumFacing.Normalize();
        }
    }

    void OnDrawGizmos()
    {

        // The editor enables the cone for any value under 360, while Start also requires a value
        // above 0.
        useViewFrustum = viewFrustum < 360;
        if (useViewFrustum == false)
        {
            return;
        }
       
        calculateFrustum();

        if (drawViewFrustumOnEditor == false)
        {
            return;
        }
        Gizmos.color = Color.gray;
        Vector3 forvector = new Vector3(frustumFacing.x,0,frustumFacing.y);

        if (frustumCalculated == false)
        {
            halfFrustumView = viewFrustum *0.5f;
        }


        Gizmos.DrawLine(transform.position, transform.position + forvector * frustumRange);

        Color lineColor = Color.green;

        lineColor.a = 0.15f;
        Gizmos.color = lineColor;
        // The cone edges are the facing rotated by plus and minus the half angle about the Y axis,
        // and the closing lines join their ends to the tip of the centre line.
        Vector3 left = (Quaternion.Euler(0, halfFrustumView, 0) * forvector);
        Vector3 right = (Quaternion.Euler(0, -halfFrustumView, 0) * forvector);

        Gizmos.DrawLine(transform.position, transform.position + left * frustumRange);
        Gizmos.DrawLine(transform.position, transform.position + right * frustumRange);

        Gizmos.DrawLine(transform.position + right * frustumRange, transform.position + forvector * frustumRange);
        Gizmos.DrawLine(transform.position + left * frustumRange, transform.position + forvector * frustumRange);
    }

    internal void setTargetPoint(Vector3 targetPos)
    {
        currentWeapon.setTargetPoint(targetPos);
    }
}
