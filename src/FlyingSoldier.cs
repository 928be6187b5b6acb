/*
 * Launches a soldier body with a random kick when it spawns, switches its sprite to the blow-up
 * animation, and removes it after viewTimer seconds. If it touches terrain tagged RoadTerrain,
 * physics is switched off and it rolls away along negative x.
 */
using UnityEngine;

public class FlyingSoldier : MonoBehaviour {

	// Use this for initialization
    
    public float viewTimer = 4.0f;


    public GameObject flatty;

    Animator flattyAnimator;
    void Awake()
    {
        Vector3 ampX = new Vector3(Random.Range(-1.0f, 1), Random.Range(-1.0f, 1), Random.Range(-1.0f, 1));

        // The sideways force is up to 300 on x and z, and the upward force is always 450.
        gameObject.GetComponent<Rigidbody>().AddForce(ampX.x * 300, 450, ampX.z * 300);
    }

	void Start () {

        flattyAnimator = flatty.GetComponent<Animator>();

        

        flattyAnimator.ResetTrigger("setToIddle");
        flattyAnimator.SetTrigger("setToBlowUp");

    }


    bool deadRollTrigger;
    Vector3 deadRollDirection;
    public void OnCollisionEnter(Collision col)
    {
        
        if (col.collider.gameObject.layer == LayerData.layerTerrain && !deadRollTrigger)
        {
           
            if (col.collider.gameObject.tag == "RoadTerrain")
            {


                Rigidbody r = gameObject.GetComponent<Rigidbody>();

                BoxCollider b = GetComponent<BoxCollider>();

                // A kinematic trigger without gravity is no longer moved by physics, so the
                // Translate in Update drives the roll. deadRollTrigger makes this happen only
                // once.
                b.isTrigger = true;
                r.isKinematic = true;
                r.useGravity = false;

                deadRollTrigger = true;
                deadRollDirection = new Vector3(-15, 0, 0);
                flatty.GetComponent<Sprite8>().updateSpriteDirection(deadRollDirection); ;
                flattyAnimator.SetTrigger("setToRoll");
            }

        }
    }
	
	// Update is called once per frame
	void Update () {
        viewTimer -= Time.deltaTime;

        if (viewTimer < 0)
        {
            Destroy(this.gameObject);
        }

        if (deadRollTrigger)
        {
            transform.Translate(deadRollDirection * Time.deltaTime);
        }
	}
}
