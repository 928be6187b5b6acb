/*
 * Moves the object up and down around its starting height. Below the start its vertical velocity
 * grows by jumpForce per second; at or above the start it shrinks by gravity per second. The
 * position changes by velocity times ratio.
 */
using UnityEngine;

public class BoatBouce : MonoBehaviour {

    float bounce;
    Vector3 initialPos;


    public float jumpForce = 1f;
    public float gravity = 0.5f;
    float jumpforce;

    public float ratio =0.1f;
    public float limit = 0.2f;
    public float speed = 1f;
    bool goingUp = true;
	// Use this for initialization
	void Start () {
        initialPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        if(transform.position.y < initialPos.y)
        {
            jumpforce += jumpForce * Time.deltaTime;
        }
        else
        {
            jumpforce -= gravity * Time.deltaTime;
        }
        transform.Translate(0, jumpforce * ratio * Time.deltaTime, 0);
    }
}
