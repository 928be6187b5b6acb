/*
 * Scatters numitems random prefab copies over the box collider's x–z footprint and parents them to
 * the spawner. Every frame it slides them along x in proportion to the road speed. Any copy that
 * passes world x = -25 jumps 60 units forward, which makes an endless scrolling strip.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomObjSpawner : MonoBehaviour {
    public int numitems = 20;
    public GameObject[] objs;
    private BoxCollider bc;
    private Vector3 bounds;
    List<GameObject> placed;

    public float limit = 10f;
    private float cLimit;
    public float speed = 100;

    private void Awake() {
        // The collider is cached in Awake so that Start can read its size.
        bc = GetComponent<BoxCollider>();
        Vector3 bounds = bc.size;        
    }

    // Use this for initialization
    void Start () {
        placed = new List<GameObject>();
        for (int i = 0; i < numitems; i++) {
            // Offsets span -0.5 to 0.5 of the collider's local size around the transform position,
            // so the collider's centre and the object's scale are not applied.
            float rangex = Random.Range(-0.5f, 0.5f);
            float rangez = Random.Range(-0.5f, 0.5f);
            Vector3 position = new Vector3(bc.size.x * rangex, 0, bc.size.z * rangez) + transform.position;
            int v = Random.Range(0, objs.Length);
            GameObject o = Instantiate(objs[v], position, Quaternion.identity);
            o.transform.parent = transform;
            placed.Add(o);
        }
    }

    float tf;
    // Update is called once per frame
    void Update () {
        // The shift per frame is deltaTime × speed × -roadSpeed. For example, speed 100, roadSpeed
        // 0.2 and deltaTime 0.02 give -0.4 units. Translate works in each item's local space,
        // while the wrap test below uses world x.
        tf = Time.deltaTime * speed * -1*DesertStageManager.roadSpeed;
        for(int i=0; i < placed.Count; i++)
        {
            cLimit -= tf;
            placed[i].transform.Translate(tf, 0, 0);
            if (placed[i].transform.position.x < -25)
            {
                Vector3 v3 = placed[i].transform.position;
                v3.x += 60;
                placed[i].transform.position = v3;
            }
        }
	}
}
