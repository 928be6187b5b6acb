/*
 * Flings a spark on a random arc. It drops a copy of particle every 0.1 seconds and removes itself
 * after 2 seconds.
 */
using UnityEngine;

public class ExplosionPetal : MonoBehaviour {


    public GameObject particle;

    public float petalInterval = 0.1f;
    private float lifeTime = 2.0f;

    private Vector3 delta;
    private float gravity = 0.85f;
    private float particleDistance = 0.225f;
    
    void Start()
    {
        delta.x = Random.Range(-particleDistance, particleDistance);
        delta.y = Random.Range(0.3f, 0.55f);
        delta.z = Random.Range(-particleDistance, particleDistance);
    }

    void Update()
    {


        petalInterval -= Time.deltaTime;

        if (petalInterval <= 0)
        {
            petalInterval = 0.1f;
            Instantiate(particle, transform.position, Quaternion.identity);
        }

        // delta is a per-frame local step, while gravity is per second. A rise of 0.3 to 0.55
        // turns downward after about 0.35 to 0.65 seconds.
        transform.Translate(delta);
        delta.y -= gravity * Time.deltaTime;

        lifeTime -= Time.deltaTime;

        if (lifeTime < 0)
        {
            Destroy(this.gameObject);
        }
    }
}
