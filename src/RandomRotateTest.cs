/*
 * Spawns a bullet copy at this object's position and rotation every 0.1 seconds, each turned by a
 * random yaw between about -50 and 50 degrees, so the shots spread in a fan.
 */
using UnityEngine;

public class RandomRotateTest : MonoBehaviour {

    public GameObject bullet;
    float interval;
    
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        interval -= Time.deltaTime;
        if (interval < 0)
        {
            interval = 0.1f;
            GameObject o = Instantiate(bullet, transform.position, transform.rotation);
            Vector3 v3 = new Vector3(0, 0, 0);
            v3.y = Random.RandomRange(-50.1f, 50.1f);
            o.transform.Rotate(v3);
        }
        
	}
}
