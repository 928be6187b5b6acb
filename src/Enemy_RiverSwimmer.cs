/*
 * Runs an enemy that starts underwater, swims to the nearest boat section, boards it and then
 * fights commandos in melee, all driven by the integer meleeState. Start calls initDive, which
 * sinks and hides the swimmer in MELEE_DIVE, and Update steers it until it is close enough to
 * board and enter MELEE_INTRO. When the intro goes idle it waits in MELEE_WAIT. makeANewPath then
 * sends it along a tile path in MELEE_PURSUE, and reaching melee range switches to MELEE_ATTACK
 * until the weapon interval ends. currentMeleeTarget and pathos are shared by the path, pursuit
 * and attack steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy_RiverSwimmer : DutyCommando
{
    public bool paintRed;

    /// <summary>
    /// Countdown in seconds before re-pathing once the target has left the tile it stood on when
    /// the path was built; makeANewPath resets it to 2.
    /// </summary>
    private float checkDelay = 2.0f;


    public static AniStrip aniBurnDeath;


    private DutyCommando currentMeleeTarget;

    /// <summary>
    /// The target's tile code when the last path was built; it stays -1 until the first path.
    /// </summary>
    private int currentMeleeTilecode = -1;

    public float meleeDamage = 5;
    private List<Tiledata> pathos;


    public float meleeInterval = 2.0f;

    private float currentMeleeInterval;


    private SwimmerManager manager;

    public float diveSpeed = 2.0f;


    //Used to jump on boats
    private AboardSection targetToFollow;
    private float waitTime = 1.5f;


    /// <summary>
    ///  Melee States
    /// </summary>
    public int meleeState;
    /// <summary>
    /// These codes are stored in meleeState. Update has no branch for MELEE_NOTHING, so a living
    /// swimmer in that state stops acting.
    /// </summary>
    private int MELEE_DIVE = 9;

    private int MELEE_ATTACK = 1;
    private int MELEE_NOTHING = 2;
    private int MELEE_INTRO = 3;
    private int MELEE_PURSUE = 0;

    private int MELEE_WAIT = 5;

    public MeleeWeapon meleeWeapon;

    /// <summary>
    /// This is compared against the full 3D distance, so the 2-unit sink from initDive counts
    /// toward it.
    /// </summary>
    public float distanceToJumpAboard = 5f;
    private Damageable bullet;

    /// <summary>
    /// Stores the manager and the target only; unlike the overload below, it builds no path.
    /// </summary>
    public new void getTarget(DutyCommando newTarget, SwimmerManager manager)
    {
        this.manager = manager;
        this.currentMeleeTarget = newTarget;
    }

    /// <summary>
    /// Builds a path to the new target but passes false, so meleeState is left unchanged and
    /// pursuit starts only on a later makeANewPath(true).
    /// </summary>
    public void getTarget(DutyCommando newTarget)
    {
        this.currentMeleeTarget = newTarget;
        makeANewPath(false);
    }


    /// <summary>
    /// With no target it falls back to the nearest commando, and returns with nothing changed if
    /// there is none. Otherwise it records the target's tile and plans a tile path, and with atOnce
    /// it starts following that path in MELEE_PURSUE.
    /// </summary>
    private void makeANewPath(bool atOnce)
    {
        if (this.currentMeleeTarget == null)
        {
            getNearestTargetForMelee();
            if (this.currentMeleeTarget == null)
            {
                return;
            }
        }

        currentMeleeTilecode = tilemapData.getTileCode(currentMeleeTarget.transform.position);

        pathos = tilemapData.getPathFromWorldPos(transform.position,
            currentMeleeTarget.transform.position);
        checkDelay = 2.0f;
        if (atOnce)
        {
            goToPath(pathos);
            meleeState = MELEE_PURSUE;
        }
    }


    public override void Awake()
    {
        base.Awake();

        // Each swimmer gets its own copy of the soldier melee weapon as a child. Any weapon
        // assigned beforehand is destroyed, so only this copy is used, and it stays inactive.
        GameObject tempWeapon = Instantiate(EnemyHardware.getSoldierMeleeWeapon());
        tempWeapon.transform.parent = this.transform;
        if (meleeWeapon != null)
        {
            Destroy(meleeWeapon.gameObject);
        }
        meleeWeapon = tempWeapon.GetComponent<MeleeWeapon>();
        meleeWeapon.gameObject.SetActive(false);

    }
    // Use this for initialization
    public override void Start()
    {
        base.Start();

        //set a location
        initDive();
    }


    public SpriteRenderer sprite;
    private bool blinkin;

    private bool playbossFlag;

    private bool danceFlag;

    public GameObject fireSprite;



    /// <summary>
    /// DIVE ＊＊
    /// </summary>

    private void initDive()
    {
        // During the dive, boid movement, the health bar and the box collider are all off;
        // jumpToManager turns them back on.
        boid.working = false;
        healthBar.gameObject.SetActive(false);


        Vector3 originalPosition = transform.position;
        // Example: a spawn at (10, 0, 4) ends up somewhere between (7.5, -2, 1.5) and (12.5, -2,
        // 6.5).
        originalPosition.x += Random.RandomRange(-2.5f, 2.5f);
        originalPosition.z += Random.RandomRange(-2.5f, 2.5f);
        originalPosition.y -= 2.0f;

        transform.position = originalPosition;
        playAni("setToRoll");

        // The boat section is chosen once, from the position after the offset.
        targetToFollow = StageManag.getNearestAboardSection(transform.position);
        meleeState = MELEE_DIVE;

        GetComponent<BoxCollider>().enabled = false;

    }

    private void jumpToManager()
    {
        healthBar.gameObject.SetActive(true);
        boid.working = true;
        GetComponent<BoxCollider>().enabled = true;
        meleeState = MELEE_INTRO;

    }

    public void ArcComplete()
    {
        waitToGo();
        boid.working = true;
    }

    private void waitToGo()
    {
        meleeState = MELEE_WAIT;
        waitTime = 1.0f;
        playAni("setToDieAlt1");
    }

    private float blink = 0.2f;

    private bool blinkDeath = true;



    // Update is called once per frame
    public override void Update()
    {
        // ANIMATION OF BODY FADE OUT
        if (isAlive == false && deadCount < MainCon.enemyDeadTime * 0.5f)
        {
            // Toggles blinkin every 0.15 seconds while deadCount is below half of
            // MainCon.enemyDeadTime. The first toggle comes after 0.2 seconds.
            blink -= Time.deltaTime;

            if (blink < 0)
            {
                blink = 0.15f;
                blinkin = !blinkin;

                if (blinkDeath)
                {
                }
            }
        }

        // Once dead, only the base update runs and no melee state advances.
        if (isAlive == false)
        {
            base.Update();
            return;

        }
        // This is a separate if. When waitToGo switches to MELEE_WAIT here, the WAIT branch below
        // also runs in the same frame and starts its countdown.
        if (this.meleeState == MELEE_INTRO)
        {
            base.Update();

            if (isIddle())
            {
                waitToGo();
            }
        }
        if (this.meleeState == MELEE_PURSUE)
        {
            //Accuire the target, check distance, check the pathos

            base.Update();

            //Acquire
            Vector3 totalDistance = currentMeleeTarget.transform.position - transform.position;
            float dist = totalDistance.magnitude;
            float deltaY = Mathf.Abs(currentMeleeTarget.transform.position.y - transform.position.y);

            // Melee range means within 3 units in total and less than 2 units apart vertically.
            if (dist < 3f && deltaY < 2f)
            {
                initMeleeAttack();
            }
            else
            {
                int newTileIndex = tilemapData.getTileCode(currentMeleeTarget.transform.position);

                // The swimmer re-paths only when the target changes tile, and sooner when the
                // target is close. Starting from 2, checkDelay runs out after 2 seconds beyond 5
                // units, but after 0.5 seconds within 5 units.
                if (newTileIndex != currentMeleeTilecode)
                {
                    if (dist > 5.0f)
                    {
                        checkDelay -= Time.deltaTime;
                    }
                    else
                    {
                        checkDelay -= Time.deltaTime * 4.0f;
                    }
                    if (checkDelay < 0)
                    { //findNewPathCounter
                        makeANewPath(true);
                    }
                }
            }
        }
        else if (this.meleeState == MELEE_ATTACK)
        {
            //Attack the target
            currentMeleeInterval -= Time.deltaTime;

            // No base update runs during the attack; pursuit resumes when the interval ends.
            if (currentMeleeInterval < 0)
            {
                this.meleeState = MELEE_PURSUE;
            }
        }
        else if (this.meleeState == MELEE_WAIT)
        {
            waitTime -= Time.deltaTime;
            // If makeANewPath finds no target, the state stays MELEE_WAIT with waitTime below
            // zero, so the search repeats every frame.
            if (waitTime < 0)
            {
                makeANewPath(true);
            }
        }
        else if (this.meleeState == MELEE_DIVE)
        {
            // Find and approach target
            Vector3 totalDistance = targetToFollow.transform.position - transform.position;
            float dist = totalDistance.magnitude;

            //Check if we're close enough

            if (dist < distanceToJumpAboard)
            {
                targetToFollow.aboardThis(this);
                jumpToManager();
            }
            else
            {
                // Flattening and normalizing gives a horizontal step of diveSpeed units per second
                // at any distance. At diveSpeed 2 and 60 frames per second, that is about 0.033
                // units per frame.
                totalDistance.y = 0;
                totalDistance.Normalize();

                transform.position =
                   transform.position + totalDistance * diveSpeed * Time.deltaTime;
                updateSpriteDirection(totalDistance);
            }
        }


    }

    public void getNearestTargetForMelee()
    {
        currentMeleeTarget = CommandoControl.getNearestComando(transform.position);
    }



    /// <summary>
    /// Swings once on entry, then holds MELEE_ATTACK for cadence plus cooldown. If the hit leaves
    /// the target with no energy, it switches to the nearest commando, or to MELEE_NOTHING when
    /// none is left.
    /// </summary>
    private void initMeleeAttack()
    {
        meleeState = MELEE_ATTACK;

        playBoss();

        currentMeleeInterval = meleeWeapon.cadence + meleeWeapon.cooldown;

        meleeWeapon.hits(currentMeleeTarget, this);
        playAni("setToShoot", false);


        if (currentMeleeTarget.currentEnergy <= 0)
        {
            getNearestTargetForMelee();
            if (currentMeleeTarget != null)
            {

            }
            else
            {
                this.meleeState = MELEE_NOTHING;
            }
        }
    }
    /// <summary>
    /// Stops boid and arc movement before the base kill logic runs, and registers the death with
    /// MainGame afterwards.
    /// </summary>
    public override void gotKilled()
    {
        boid.working = false;
        GetComponent<ArcMovement>().halt();
        MusicPlayer.playSound("soldierKill");
        base.gotKilled();


        MainGame.registerEnemyDeath(this);
    }


    /// <summary>
    /// Flags to play boss ＊＊＊
    /// </summary>
    /// 

    public override void  setTutorialDancer()
    {
        danceFlag = true;
        maxEnergy = currentEnergy = 3;
    }


    public void playBoss()
    {
        playbossFlag = true;
    }


    /// <summary>
    /// SPECIAL DEATH FOR SPRITE8 CHARACTERS
    /// </summary>
    /// 

    bool isRolling = false;

    /// <summary>
    /// isRolling makes this run only once. It spawns a water splash at the current spot, then drops
    /// the swimmer 50 units down.
    /// </summary>
    public override void callRollAnimation(bool b)
    {
        if (isRolling)
        {
            return;
        }
        GameObject splash = Instantiate(Resources.Load("_effects/effect Water Splash")) as GameObject;
        splash.transform.position = transform.position;

        this.transform.Translate(0, -50, 0);
        isRolling = true;

    }

    /// <summary>
    /// Picks the death look from the last bullet. Fire hides the main mesh and shows fireSprite; no
    /// bullet, explosions and all other bullets play setToDie.
    /// </summary>
    public override void callDeathAnimation(Damageable lastBullet)
    {
        if (lastBullet == null)
        {
            int rand = Random.Range(0, 3);
            if (rand == 0)
            {
                if (danceFlag)
                {
                }

                playAni("setToDie");
            }
            else
                if (rand == 1)
                {
                    playAni("setToDie");

                }
                else
                {
                    playAni("setToDie");
                }
            return;
        }
        if (lastBullet.isFire)
        {
            mainMesh.SetActive(false);
            fireSprite.SetActive(true);
            return;
        }
        if (lastBullet.isExplosion || lastBullet.isExplosive)
        {
            playAni("setToDie");
            return;
        }


        int r = Random.Range(0, 3);

        if (r == 0)
        {
            if (danceFlag)
            {
            }

            playAni("setToDie");
        }
        else
            if (r == 1)
            {
                playAni("setToDie");

            }
            else
            {
                playAni("setToDie");
            }

    }

    /// <summary>
    /// Detaches the body and turns it into a falling physics object on the dead-body layer. It is
    /// thrown up with force 500 and up to 200 sideways on x and z, then marked dead with the full
    /// enemy dead time.
    /// </summary>
    public void forcedBlowItUp()
    {
        playAni("setToBlowUp");
        gameObject.transform.parent = null;

        gameObject.layer = LayerData.layerDeadyBody;
        Rigidbody r = gameObject.GetComponent<Rigidbody>();

        BoxCollider b = GetComponent<BoxCollider>();

        b.isTrigger = false;
        r.isKinematic = false;
        r.useGravity = true;

        r.AddForce(Random.Range(-200, 200), 500, Random.Range(-200, 200));

        setStateNumb();
        isAlive = false;
        setDeadCount(MainCon.enemyDeadTime);
    }
}
