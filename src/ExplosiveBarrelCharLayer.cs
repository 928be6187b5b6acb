/*
 * An explosive barrel that lives on the tilemap as a character. The first hit shows the radius
 * warning and starts a white blink; from then on, Update drains currentEnergy by one per second
 * and calls gotKilled when it reaches zero. Once the base kill logic leaves it dead, blow runs 0.2
 * seconds later. blow spawns two Explosion objects, one that damages the player side and one that
 * damages enemies, then destroys the barrel.
 */
using UnityEngine;

public class ExplosiveBarrelCharLayer : BaseChar
{

    public GameObject Explosion1;
    public GameObject Explosion2;


    public float explosionScale = 5.0f;
    public float explosionRadius = 5.0f;

    public GameObject radiusWarning;


    public float DamageToPlayer = 10f;
    public float DamageToEnemy = 15f;


    public override void Awake()
    {
        usesHealthbar = false;

        if (radiusWarning != null)
        {
            // The warning's scale is the diameter: a radius of 5 gives a 10 by 10 by 10 marker.
            radiusWarning.transform.localScale = new Vector3(explosionRadius * 2, explosionRadius * 2, explosionRadius * 2);
            radiusWarning.SetActive(false);
        }

        // Components are fetched here directly, without calling base.Awake.
        boxCollider = GetComponent<BoxCollider>();
        boid = GetComponent<TilemapBoid>();
        animator = GetComponent<Animator>();
    }

    // Use this for initialization
    public override void Start()
    {
        tilemapData = TilemapUtilities.getTilemapUnder(this.transform.position);

        if (tilemapData != null)
        {
            // Registers the barrel on the tilemap under it; if there is no tilemap there, it is
            // not planted.
            tilemapData.plantSoldierOnBoid(this);
        }
    }

    private Animator animator;

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        if (lightUp)
        {
            if (currentEnergy > 0)
            {
                currentEnergy -= Time.deltaTime;

                // The blink ratio rises from 0 to 1 as energy drains. With maxEnergy 3 and 1.5
                // left, it is 0.5.
                float white = 1 - (currentEnergy / maxEnergy);
                animator.SetFloat("whiteBlinkRatio", white);
            }
            else
            {
                gotKilled();
            }
        }
    }

    bool lightUp;
    bool setToBlow;

    /// <summary>
    /// GOT KILLED METHODS
    /// </summary>
    /// 
    ///

    public override void gotKilled()
    {
        base.gotKilled();

        if (!isAlive && !setToBlow)
        {
            // The explosion is delayed by 0.2 seconds; a barrel that is still alive only blinks.
            Invoke("blow", 0.2f);
        }
        else
        {
            animator.SetTrigger("blinkDamage");
        }

    }


    public override void getDamage(Damageable bullet)
    {
        base.getDamage(bullet);

        if (!lightUp)
        {
            if (radiusWarning != null)
            {
                radiusWarning.SetActive(true);
            }
            animator.SetTrigger("initWhiteBlinking");
            animator.SetFloat("whiteBlinkRatio", 0);
        }

        // Explosions push the barrel one unit away from their centre. Other non-fire bullets push
        // it half a unit along their forward direction.
        if (bullet.isExplosion)
        {
            Vector3 direction = transform.position - bullet.transform.position;
            direction.Normalize();

            direction *= 1;

            boid.getPush(direction);
        }
        else
        if (bullet != null && !bullet.isFire)
        {
            boid.getPush(bullet.transform.forward * 0.5f);
        }

        // From here the Update countdown runs, even if this hit did not kill.
        lightUp = true;

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        Gizmos.DrawWireSphere(transform.position, explosionRadius);
    }

    public override void OnTriggerEnter(Collider other)
    {
        if (!isAlive)
        {
            return;
        }
        // Only active bullets on the two bullet layers count, and hasHit consumes the bullet after
        // it deals damage.
        if (other.gameObject.layer == LayerData.layerBulletsPlayer
            || other.gameObject.layer == LayerData.layerBulletsEnemy)
        {
            Damageable bullet = other.gameObject.GetComponent<Damageable>();

            if (bullet.isActive)
            {
                getDamage(bullet);
                bullet.hasHit();
            }
        }
    }

    internal TilemapBoid boid;


    private void blow()
    {
        GameObject explosionToPlayer = Instantiate(Explosion1, transform.position, Quaternion.identity);


        explosionToPlayer.transform.localScale = new Vector3(explosionScale, explosionScale, explosionScale);
        Explosion blastToPlayer = explosionToPlayer.GetComponent<Explosion>();
        // The first blast uses the enemy bullet layer, so it damages the player side with
        // DamageToPlayer. The second uses the player layer with DamageToEnemy. Both use
        // explosionRadius.
        blastToPlayer.initBullet(LayerData.layerBulletsEnemy);
        blastToPlayer.damageAT = blastToPlayer.damage = DamageToPlayer;

        blastToPlayer.blastRadius = explosionRadius;



        GameObject explosionToEnemy = Instantiate(Explosion2,
            transform.position, Quaternion.identity) as GameObject;


        explosionToEnemy.transform.localScale = new Vector3(explosionScale, explosionScale, explosionScale);
        Explosion blastToEnemy = explosionToEnemy.GetComponent<Explosion>();
        blastToEnemy.initBullet(LayerData.layerBulletsPlayer);
        blastToEnemy.damageAT = blastToEnemy.damage = DamageToEnemy;
        blastToEnemy.blastRadius = explosionRadius;
        // The second blast is parented under the first, so destroying the first also removes it.
        explosionToEnemy.transform.parent = explosionToPlayer.transform;

        Destroy(this.gameObject);
    }
}
