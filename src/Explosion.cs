/*
 * Deals a one-off blast when the explosion object starts. Its layer selects a layer mask, and
 * Physics.OverlapSphere gathers squad colliders within blastRadius of a point one unit above the
 * explosion. Each collider with no terrain between that point and its own raised centre either
 * takes damage through BaseChar.getDamage or, if it is on the explosion's own side, only gets
 * getExplosionPush. The sphere collider is then disabled.
 */
using UnityEngine;


public class Explosion : Damageable {

    bool hadHittest;
    SphereCollider myCollider;

    public int counterEx;
    bool exploded;
    int lastExplodedIndex;

    bool isEnemy;

    int layerMask;



    public float blastRadius = 5;
    // Use this for initialization
    void Start()
    {
        // Anything not on the player bullet layer counts as an enemy explosion, including
        // unlayered ones.
        isEnemy = gameObject.layer != LayerData.layerBulletsPlayer;

        if (this.gameObject.layer == LayerData.layerBulletsPlayer)
        {
            layerMask =
                (1 << LayerData.layerSquadEnemy | 1 << LayerData.layerSquadNeutral | 1 << LayerData.layerSquadPlayer);


            initBullet(LayerData.layerBulletsPlayer);


        }
        else
        if (this.gameObject.layer == LayerData.layerBulletsEnemy)
        {

            initBullet(LayerData.layerBulletsEnemy);

            layerMask = (1 << LayerData.layerSquadEnemy | 1 << LayerData.layerSquadNeutral | 1 << LayerData.layerSquadPlayer);

        }
        else
        {
            // layerMask stays 0 in this case, so the overlap test below finds nothing.
            Debug.Log("theres an unlayered explosion on " + this.name + ". No damage intended?");
        }


        //Distance Hit test
        Vector3 center = this.transform.position + Vector3.up;

        Collider[] colliders = Physics.OverlapSphere(center, blastRadius, layerMask);

        for (int i = 0; i < colliders.Length; i++)
        {
            int layer =
                1 << colliders[i].transform.gameObject.layer;
            // Player blasts damage enemy and neutral squads, and enemy blasts damage player and
            // neutral squads. Any other hit is on the blast's own side and falls through to a push
            // only.
            if (!isEnemy && colliders[i].transform.gameObject.layer == LayerData.layerSquadEnemy)
            {
                if (deepCheck(colliders[i].gameObject, center))
                {

                }
                continue;
            }
            else if (isEnemy && colliders[i].transform.gameObject.layer == LayerData.layerSquadPlayer)
            {
                if (deepCheck(colliders[i].gameObject, center))
                {

                }
                continue;
            }
            else if (colliders[i].transform.gameObject.layer == LayerData.layerSquadNeutral)
            {

                if (deepCheck(colliders[i].gameObject, center))
                {

                }
                continue;
            }

            if (deepCheck(colliders[i].gameObject, center, true))
            {

            }
        }

        hadHittest = false;
        myCollider = transform.GetComponent<SphereCollider>();
        myCollider.enabled = false;

        exploded = true;
        counterEx = 3;
    }

    private bool deepCheck(GameObject target, Vector3 origin)
    {
        return deepCheck(target, origin, false);
    }

    private bool deepCheck(GameObject target, Vector3 origin, bool pushOnly)
    {

        // Both ends of the ray sit one unit above ground level: the origin already does, and the
        // target's position is raised here.
        Vector3 direction = target.transform.position + Vector3.up - origin;
        float distance = direction.magnitude;
        direction.Normalize();

        // Only terrain blocks the blast. A terrain hit along the ray returns false and leaves the
        // target untouched.
        if (Physics.Raycast(origin, direction, distance, 1 << LayerData.layerTerrain))
        {
            //nop.  
        }
        else
        {
            if (pushOnly)
            {
                target.GetComponent<BaseChar>().getExplosionPush(this);
            }
            else
            {
                target.GetComponent<BaseChar>().getDamage(this);
            }

            return true;
        }
        return false;
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        times++;
    }

    int times;
    void LateUpdate()
    {
        if (!exploded)
        {



            exploded = true;
            return;
        }

        if(isActive)
        {
            return;
        }
    }
}
