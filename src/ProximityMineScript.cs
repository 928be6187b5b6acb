/*
 * Proximity mine that arms through `ArcComplete` or standalone placement in `Update`. Once armed,
 * it counts `timeLimit` down while any squad-enemy collider stays in its trigger and lets it
 * recover otherwise; at zero it spawns explosions and destroys itself. `FixedUpdate` clears
 * `isDetecting` each physics step and `OnTriggerStay` sets it again, so the flag reflects the
 * latest step. The sonar is scaled to the trigger's diameter, and the animator's `"ratio"` shows
 * how much time remains.
 */
using UnityEngine;

public class ProximityMineScript : SpecialWeapon
{
    public GameObject explosion;
    public float timeLimit = 3;
    private float timeForNextBip = 1;
    /// <summary>
    /// With `numExplosions` at 1 and `distVar` at its default 0, one explosion spawns exactly 1
    /// unit above the mine.
    /// </summary>
    private float numExplosions = 1;
    private float distVar;
    private float timeRedOn = 0.1f;

    private bool biping = true;

    private bool isDetecting = false;
    private float timeMax;
    public Animator animator;
    public GameObject sonar;
    public bool ready = false;

    void unUpdateBip()
    {

    }

    void updateBip()
    {
        if (!ready)
        {
            sonar.SetActive(false);
            return;
        }
        sonar.SetActive(true);
        // The ratio is 1 when the timer is fully recovered and falls toward 0 near detonation; for
        // example 1.5 left of 3 gives 0.5.
        animator.SetFloat("ratio", timeLimit / timeMax);
    }


    public void ArcComplete()
    {
        ready = true;
        // Putting the mine on the stage-trigger layer arms it.
        gameObject.layer = LayerData.layerStageTrigger;
    }

    void FixedUpdate()
    {
        isDetecting = false;
    }

    public virtual void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == LayerData.layerSquadEnemy)
        {
            isDetecting = true;
        }
    }

    private void blowUp()
    {
        // Shakes the camera, gives each spawned explosion this mine's bullet layer and owner, then
        // destroys the mine even when no explosion prefab is set.
        GameCamera.shakeScreen(1f, 1.5f);
        if (explosion != null)
        {
            for (int a = 0; a < numExplosions; a++)
            {
                Vector3 pos = new Vector3(Random.Range(-distVar, distVar) + transform.position.x, transform.position.y + 1, Random.Range(-distVar, distVar) + transform.position.z);
                GameObject ex = Instantiate(explosion, pos, Quaternion.identity);
                ex.GetComponent<AudioSource>().playOnAwake = false;
                Damageable d = ex.GetComponent<Damageable>();
                d.initBullet(layert);
                d.owner = owner;
            }
        }
        Destroy(gameObject);
    }

    void Start()
    {
        timeMax = timeLimit;
        // The sonar's scale is set to the sphere collider's diameter, so it follows the trigger
        // radius.
        float diameter = GetComponent<SphereCollider>().radius * 2f;
        sonar.transform.localScale = new Vector3(diameter, diameter, diameter);
    }

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;
        // In standalone placement, once terrain is found within 4 units the mine is planted there,
        // placement mode is exited, and the mine is armed and initialized as a player bullet.
        if (standaloneInstallMode && CommandoControl.getTerrainForConsumableApply(out hit, 4f))
        {
            transform.position = hit.point;
            plantOnHitTerrain(hit);
            CommandoControl.lazyExitSpecialPlacement();
            standaloneInstallMode = false;
            ready = true;
            gameObject.layer = LayerData.layerStageTrigger;
            initBullet(LayerData.layerBulletsPlayer, null, null, null);
        }





        if (!ready)
        {
            return;
        }
        updateBip();


        // Example with `timeMax` 3: an enemy staying 3 s in a row sets the mine off. If the enemy
        // leaves after 2 s, the timer climbs back by 1 per second up to 3.
        if (isDetecting)
        {
            timeLimit -= Time.deltaTime;
            if (timeLimit < 0)
            {
                blowUp();
            }
        } else
        {
            timeLimit += Time.deltaTime;
            if(timeLimit > timeMax)
            {
                timeLimit = timeMax;
            }
        }
    }
}
