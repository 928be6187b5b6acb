/*
 * Runs a sniper enemy that, while alive, idle and on screen, switches between searching for a
 * target and aiming at it. Once the shooter confirms a target, it aims for 1.75 seconds and waits
 * 0.5 seconds more before firing. Each aiming frame it draws a translucent red line from the
 * weapon to the target. After a shot the timers restart on the same target, and losing the target
 * or its death sends it back to searching. When it dies, the death animation is chosen from the
 * kind of the last bullet.
 */
using UnityEngine;


public class RS_Enemy_Sniper : DutyCommando {
    private int troopState;
    /// <summary>
    /// Only TS_AIMING is given a value, so TS_SEARCH keeps its default of 0; the two states are
    /// therefore 0 and 1.
    /// </summary>
    private int TS_SEARCH, TS_AIMING = 1;
    public GameObject redLaser;
    private BaseDuty target;
    private float timeToShoot;
    private float timeToAim;
    private BaseWeapon bw;
    private Color laserColor = Color.red;
    private bool blinkDeath = true;
    private float blink = 0.2f;
    public SpriteRenderer sprite;
    public override void Start () {
        // Half alpha makes the aiming line queued through GLCamera translucent.
        laserColor.a = 0.5f;
        base.Start();
        troopState = TS_SEARCH;
        bw = baseShooter.currentWeapon;
    }

    private bool isOnCameraFrustum() {
        return isOnGameScreen();
    }
	

    private Vector3 ppp;
    public override void Update () {

        if (!isAlive) {

            // While deadCount is below half of MainCon.enemyDeadTime, the blink flag flips every
            // 0.15 seconds, after a first wait of 0.2.
            if (deadCount < MainCon.enemyDeadTime*0.5f) {
                blink -= Time.deltaTime;
                if (blink < 0) {
                    blink = 0.15f;
                    blinkin = !blinkin;
                    if (blinkDeath) {
                    }
     
                }    
            }
            
         

            base.Update();
            return;
        }


        // Off-screen snipers return before base.Update, so they neither search nor run their aim
        // timers.
        if (!isOnCameraFrustum()) {
            return;
        }

		// When the unit is not idle, the base behaviour runs instead of the sniper logic.
		if (!isIddle()) {
            base.Update();
            return;
        }

        

        if (troopState == TS_SEARCH) {
            if (baseShooter.checkCurrentTarget()) {
                initSearching(baseShooter.currentTarget);
            } else {
		
		    }
        } else if (troopState == TS_AIMING) {
            // If the target is dead or the shooter no longer confirms a target, the sniper goes
            // back to searching; the timers are set again on the next acquisition.
            if (!target.isAlive || !baseShooter.checkCurrentTarget()) {
                returnToSearch();
                return;
            }
            updateRedLaser();


            // The aim phase runs first and the shot phase second. With the values from
            // initSearching, the shot fires 1.75 + 0.5 = 2.25 seconds after the target is
            // acquired, counted with Time.deltaTime.
            if (timeToAim > 0) {
                timeToAim -= Time.deltaTime;
            } else {
                if (timeToShoot > 0) {
                    timeToShoot -= Time.deltaTime;
                } else {
                    sniperShot();
                }
            }
        }
    }

    /// <summary>
    /// Starts the aiming state: it stores the target, switches to TS_AIMING and restarts both
    /// timers.
    /// </summary>
    void initSearching(BaseDuty target){
        this.target = target;
        troopState = TS_AIMING;
        timeToShoot = 0.5f;
        timeToAim = 1.75f;

    }
    
    /// <summary>
    /// Fires, runs the base update and the shoot animation in the same frame, then restarts the
    /// timers on the same target, so the next shot comes 2.25 seconds later if the target stays
    /// valid.
    /// </summary>
    void sniperShot(){
        baseShooter.forceFire();
        base.Update();
        setShootAni();
        
        initSearching(target);
    }

    void returnToSearch() {
        troopState = TS_SEARCH;
    }

    /// <summary>
    /// Each aiming frame turns the weapon toward the target and faces the sprite along the
    /// direction to it. It then queues the weapon's heatPoint and the target position as a point
    /// pair for GLCamera.
    /// </summary>
    void updateRedLaser(){
        baseShooter.currentWeapon.transform.LookAt(target.transform.position);
        
        
        Vector3 dir = target.transform.position - transform.position;
        updateSpriteDirection(dir.normalized);

        GLCamera.addWorldDrawPoint(baseShooter.currentWeapon.heatPoint.transform.position, laserColor);
        GLCamera.addWorldDrawPoint(target.transform.position, laserColor);
    }

    public override void gotKilled() {
        MusicPlayer.playSound("soldierKill");
        base.gotKilled();
        MainGame.registerEnemyDeath(this);
    }
    
    private bool blinkin;
    private bool playbossFlag;
    private bool danceFlag;
    public override void setTutorialDancer() {
        danceFlag = true;
        // Tutorial dancers get exactly three energy points, both maximum and current.
        maxEnergy = currentEnergy = 3;
    }

    public void playBoss() {
        playbossFlag = true;
    }
    
    private bool isRolling;
    public override void callRollAnimation(bool b) {
        if (isRolling) {
            return;
        }
        
        Debug.Log("roll animation is not made here");
    }

    public GameObject fireSprite;

    /// <summary>
    /// With no last bullet, one of three die animations is picked with equal chance, since the
    /// integer Random.Range excludes its upper bound. A fire bullet hides the main mesh and shows
    /// fireSprite instead. An explosion or an explosive bullet plays the blow-up animation. Any
    /// other bullet gets the same random choice.
    /// </summary>
    public override void callDeathAnimation(Damageable lastBullet) {
        if (lastBullet == null) {
            int ran = Random.Range(0, 3);
            if (ran == 0) {
                if (danceFlag) {
                }
                playAni("setToDie");
            } else if (ran == 1) {
                playAni("setToDieAlt1");
            } else {
                playAni("setToDieAlt2");
            }
            return;
        }


        
        if (lastBullet.isFire) {
            mainMesh.SetActive(false);
            fireSprite.SetActive(true);
            return;
        } else if (lastBullet.isExplosion) {
            playAni("setToBlowUp");
            return;
        } else if (lastBullet.isExplosive) {
            playAni("setToBlowUp");
            return;
        }

        {
            int ran = Random.Range(0, 3);
            if (ran == 0) {
                if (danceFlag) {
                }
                playAni("setToDie");
            } else if (ran == 1) {
                playAni("setToDieAlt1");
            } else {
                playAni("setToDieAlt2");
            }
            return;
        }

    }




    /// <summary>
    /// Turns the body into a loose physics object. It detaches it from its parent, moves it to the
    /// dead-body layer, makes the collider solid and the rigidbody dynamic with gravity, then
    /// throws it up with force 500 plus a random sideways push of -200 to 200. It is marked dead
    /// with the full dead time.
    /// </summary>
    public void forcedBlowItUp()
    {
        playAni("setToBlowUp");
        gameObject.transform.parent = null;
        gameObject.layer = LayerData.layerDeadyBody;
        Rigidbody rigid = gameObject.GetComponent<Rigidbody> ();
        BoxCollider bc = GetComponent<BoxCollider> ();
        bc.isTrigger = false;
        rigid.isKinematic = false;
        rigid.useGravity = true;
        rigid.AddForce (Random.Range (-200, 200), 500, Random.Range (-200, 200));
        isAlive = false;
        setDeadCount (MainCon.enemyDeadTime);

    }

    private bool dirtyIsWalking;

    internal void initWalk() {
        dirtyIsWalking = true;
    }
}
