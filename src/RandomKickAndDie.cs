using UnityEngine;

public class RandomKickAndDie : MonoBehaviour {
    public Rigidbody rigid;
    public float forceY;
    public float forceXZ;

    // Use this for initialization
    void Start () {
        // One random sideways kick plus a fixed upward one, then the object is destroyed after 4
        // seconds.
        rigid.AddForce(RU.Range(-forceXZ, forceXZ), forceY, RU.Range(-forceXZ, forceXZ));
        Destroy(gameObject, 4);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
