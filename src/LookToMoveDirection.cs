using UnityEngine;

public class LookToMoveDirection : MonoBehaviour 
{
	Vector3 lastPos;
	internal Vector3 moveDirection;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Height changes are ignored. The 0.01 threshold keeps the facing unchanged while standing
		// still.
		Vector3 d = transform.position - lastPos;
		d.y = 0;
		if(d.magnitude > 0.01f)
		{
			moveDirection = d;
			transform.LookAt(transform.position + d, Vector3.up);
		}
		lastPos = transform.position;

	}
}
