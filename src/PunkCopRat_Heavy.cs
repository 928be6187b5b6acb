/*
 * Runs a heavy soldier built on DutyCommando through three states: on the boat, jumping and
 * walking. It starts on the boat with its TilemapBoid off and shoots from there. jumpTo launches
 * an arc, and ArcComplete switches the boid on and begins walking. While walking it moves with the
 * boid, and when the boid is idle with a target it fires, leading the target with a predicted aim
 * point that sweeps toward it. Dead soldiers blink for a while. The death animation depends on the
 * last bullet, and forcedBlowItUp throws the body with physics.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PunkCopRat_Heavy : DutyCommando
{

    public bool paintRed = false;
    public static AniStrip aniBurnDeath;

    /// <summary>
    /// States are compared by value; TS_JUMP is unassigned and so equals 0, TS_WALK is 1 and
    /// TS_ONBOAT is 5.
    /// </summary>
    internal int TS_WALK = 1;
    internal int TS_JUMP;
    internal int TS_FIRING = 2;

    internal int TS_ONBOAT = 5;
    Vector3 p;
    internal int troopState;



    /// <summary>
    /// Counts down to the next sprite-facing refresh while walking: the first refresh comes after
    /// 0.5 s, and later ones come every 0.3 s.
    /// </summary>
    internal float ci = 0.5f;

    Vector3 lastTargetPos;
    Vector3 targetPos;

    public SpriteRenderer sprite;
    internal bool blinkin = false;

    bool playbossFlag = false;
    bool danceFlag = false;

    internal bool blinkDeath = true;
    internal float blink = 0.2f;

    bool newTargetLock = true;
    bool isRolling;
    /// <summary>
    /// Stays true until jumpTo, so a kill before the jump is registered as a far-distance kill.
    /// </summary>
    bool fromFarDistance = true;

    public override void Start()
    {

        // The boid stays off until the soldier lands, so it doesn't steer while on the boat or
        // mid-arc.
        boid = (GetComponent(typeof(TilemapBoid)) as TilemapBoid);
        boid.working = false;

        targetPos = transform.position;
        base.Start();

        troopState = TS_ONBOAT;
    }
    public override void jumpTo(Vector3 destiny)
    {
        fromFarDistance = false;

        p = destiny;
        troopState = TS_JUMP;
        // The arc target is converted into tilemapData's local space before being passed on.
        GetComponent<ArcMovement>().initArcMovement(tilemapData.transform.InverseTransformPoint(p), 25f, 2);

        // p is reused: the destination minus the current position gives the facing for the sprite,
        // and it is then normalized.
        p = p - transform.position;
        updateSpriteDirection(p);

        p = p.normalized;

        setJumpAni();
    }
    /// <summary>
    /// Registers the landing three times, turns steering on, and sets the target lock so that the
    /// first shot after landing re-aims from scratch.
    /// </summary>
    public void ArcComplete()
    {
        DifficultyReg.registerTroopLanded();
        DifficultyReg.registerTroopLanded();
        DifficultyReg.registerTroopLanded();


        boid.working = true;				// set
        troopState = TS_WALK;
        Debug.Break();
        newTargetLock = true;
    }
    //////////////////////////////////////////////////////////////////////////////////////////////////////////
    public override void Update()
    {
        // A dead soldier stops steering and still runs base.Update. Blinking happens only while
        // deadCount is below half of MainCon.enemyDeadTime.
        if (!isAlive)
        {
            boid.working = false;
            if (deadCount < MainCon.enemyDeadTime * 0.5f)
            {
                // The first toggle comes after 0.2 s and later ones every 0.15 s. The sprite
                // follows the toggle only when blinkDeath is set.
                blink -= Time.deltaTime;
                if (blink < 0)
                {
                    blink = 0.15f;
                    blinkin = !blinkin;
                    if (this.blinkDeath)
                    {
                        sprite.enabled = blinkin;
                    }
                }
            }

            base.Update();
            return;
        }

        if (troopState == TS_WALK)
        {
            boid.iddle = false;
            // The soldier idles only at a clear position while the shooter reports a current
            // target; otherwise it keeps moving.
            if (boid.onClearPosition())
            {
                boid.iddle = baseShooter.checkCurrentTarget();
            }
            if (!boid.iddle)
            {
                // Any moving frame resets the lock, so firing that resumes later re-aims from
                // scratch instead of continuing an old sweep.
                newTargetLock = true;
                ci -= Time.deltaTime;
                if (ci < 0)
                {
                    updateSpriteDirection(boid.lastDirection);
                    ci = 0.3f;
                }

                // Direction magnitude above 0.1 picks the walk animation, and anything smaller
                // picks the stop animation.
                if (boid.lastDirection.magnitude > 0.1f)
                {
                    setWalkAni();
                }
                else
                {
                    setStopAni();
                }
            }
            else
            {
                updateShooting();
            }
        }
        else
        {
            // A soldier on the boat shoots. In the jump state nothing runs here, including
            // base.Update.
            if (troopState == TS_ONBOAT)
            {
                updateShooting();
            }
        }
    }

    private void updateShooting()
    {
        if (baseShooter.currentTarget != null)
        {
            // The first frame with a target sets a fresh aim point. Later frames lead the target
            // by extrapolating its movement per frame.
            if (newTargetLock)
            {
                reAquireTarget();
                newTargetLock = false;
            }
            else
            {
                //predict
                if (baseShooter.currentWeapon.targetPoint == null)
                {
                    newTargetLock = true;
                    return;
                }
                Vector3 tpos = baseShooter.currentWeapon.targetPoint.transform.position;
                Vector3 dif = tpos - lastTargetPos;

                // The time is counted in frames: the distance divided by how far a bullet moves in
                // one frame. For example, 20 units at speed 10 with deltaTime 0.02 gives 100
                // frames, so the prediction is the target position plus 100 × its last per-frame
                // move.
                float timeToTarget = Vector3.Distance(baseShooter.currentWeapon.heatPoint.transform.position, tpos) / (baseShooter.currentWeapon.baseBullet.bulletSpeed * Time.deltaTime);
                Vector3 predictPos = tpos + dif * timeToTarget;

                Vector3 toPredict = predictPos - targetPos;
                // The aim moves at most 0.175 units per frame toward the prediction, so it sweeps
                // instead of snapping; a gap of 1 unit takes about six frames.
                targetPos += (toPredict.normalized * 0.175f);


                baseShooter.setTargetPoint(targetPos);

                lastTargetPos = tpos;

            }
        }
        else
        {
            newTargetLock = true;
        }
        // For a living soldier, base.Update runs only through here, that is while it is idle and
        // walking, or on the boat.
        base.Update();
    }
    private void reAquireTarget()
    {
        newTargetLock = false;
        //start shooting sequence

        targetPos = baseShooter.currentTarget.transform.position;
        Vector3 toTarget = targetPos - transform.position;
        // The sweep starts 2 units from the soldier toward the target and 4 units lower. For
        // example, a soldier at the origin with a target at (10, 0, 0) starts aiming at (2, −4,
        // 0).
        targetPos = transform.position + (toTarget.normalized * 2);

        targetPos.y -= 4;
        lastTargetPos = baseShooter.currentTarget.transform.position;

    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////////
    public override void gotKilled()
    {
        // The flag is cleared only by jumpTo, so this counts soldiers killed before jumping.
        if(fromFarDistance){
            DifficultyReg.registerEnemyKilledFarDistance();
        }
        // Halting the arc stops a soldier killed mid-jump from continuing its flight.
        GetComponent<ArcMovement>().halt();
        MusicPlayer.playSound("soldierKill");

        base.gotKilled();

        MainGame.registerEnemyDeath(this);
    }

    public override void setTutorialDancer()
    {
        danceFlag = true;
        // A tutorial dancer gets 3 energy, and it starts its dance whenever it is told to stop.
        maxEnergy = currentEnergy = 3;
    }
    public void playBoss()
    {
        playbossFlag = true;
    }
    public override void setSoldierToStop()
    {
        base.setSoldierToStop();

        if (danceFlag)
        {
            initTutDanceState();
        }
    }
    private void initTutDanceState()
    {
        playAni("setToExtra1");
    }


    public override void callRollAnimation(bool b)
    {
        // The roll happens once: a splash is spawned where the soldier stands, and then the
        // soldier is moved 50 units down.
        if (isRolling)
        {

            return;
        }
        GameObject go = Instantiate(Resources.Load("_effects/effect Water Splash")) as GameObject;
        go.transform.position = this.transform.position;

        this.transform.Translate(0, -50, 0);
        isRolling = true;
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////////
    public override void callDeathAnimation(Damageable lastBullet)
    {
        if (lastBullet == null)
        {
            // With no bullet, the int Range of 0 to 3 picks evenly among the three plain death
            // animations.
            int randomAni = UnityEngine.Random.Range(0, 3);

            if (randomAni == 0)
            {
                playAni("setToDie");
            }
            else if (randomAni == 1)
            {
                playAni("setToDieAlt1");
            }
            else
            {
                playAni("setToDieAlt2");
            }

            return;
        }


        // Fire takes precedence over explosion when a bullet has both flags.
        if (lastBullet.isFire)
        {
            playAni("setToBurn");
        }
        else if (lastBullet.isExplosion || lastBullet.isExplosive)
        {
            playAni("setToBlowUp");
        }
        else
        {
            int randomAni = UnityEngine.Random.Range(0, 3);

            if (randomAni == 0)
            {
                playAni("setToDie");
            }
            else if (randomAni == 1)
            {
                playAni("setToDieAlt1");
            }
            else
            {
                playAni("setToDieAlt2");
            }
        }
    }
    public void forcedBlowItUp()
    {
        playAni("setToBlowUp");
        // The body is detached and moved to the dead-body layer, then given a non-kinematic,
        // gravity-driven body. It is pushed up by 500 with a random sideways push of −200 to 200,
        // and the dead count is set to the full dead time.
        this.gameObject.transform.parent = null;
        this.gameObject.layer = LayerData.layerDeadyBody;
        Rigidbody rigi = this.gameObject.GetComponent<Rigidbody>();

        BoxCollider bc = GetComponent<BoxCollider>();

        bc.isTrigger = false;

        rigi.isKinematic = false;
        rigi.useGravity = true;

        rigi.AddForce(UnityEngine.Random.Range(-200, 200), 500, UnityEngine.Random.Range(-200, 200));

        isAlive = false;
        setDeadCount(MainCon.enemyDeadTime);
    }
}
