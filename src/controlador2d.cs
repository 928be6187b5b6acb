/*
 * Moves the object sideways from the Horizontal axis and jumps when a downward raycast finds
 * ground.
 */
using UnityEngine;

public class controlador2d : MonoBehaviour {
	float distToGround;
    public float velocidade=1;
    public float poderPulo=7;
	// Use this for initialization
	void Start () {
		// Half the collider height plus 0.1 reaches just below the object's base.
		distToGround = GetComponent<Collider>().bounds.extents.y + 0.1f;
	}
	
	// Update is called once per frame
	void Update () {
        float x = Input.GetAxis("Horizontal");
        // For example, full axis input with velocidade 1 moves 6 units per second.
        transform.Translate(x * 6f * velocidade * Time.deltaTime,0f,0f);  
        // The jump replaces the whole velocity with a vertical one.
        if(Input.GetKeyDown(KeyCode.Space) && IsGrounded())      
            transform.GetComponent<Rigidbody>().velocity=new Vector3(0f,poderPulo,0f);
	}
    bool IsGrounded()
	{
		return Physics.Raycast(transform.position, -Vector3.up, distToGround);
    }
}
