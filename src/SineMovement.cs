/*
 * Moves the object along its local y axis with a sine wave plus a steady drift, and tracks the
 * lowest and highest world y it reaches. The last instance to run Awake becomes the static
 * instance. getRiverY returns that instance's height, and getRiverYRatio returns it as a ratio
 * within the observed range.
 */
using UnityEngine;

public class SineMovement : MonoBehaviour {

	#region Fields		
	private float fTime = 0;
	public float CurveSpeed = 5f;
	public float MoveSpeed = 1f;
	
	public float curveSizeFactor=1f;
	
	private Vector3 vLastPos = Vector3.zero;
	/// <summary>
	/// Both start at 1 and only widen as the object moves, so the range always includes 1.
	/// </summary>
	internal float minY=1f;
	internal float maxY=1f;

	#endregion
	

	static SineMovement _instance;
	
	public static SineMovement instance{
		get{return _instance;}
		set{_instance=value;}
	}
	
	public static float getRiverY()
	{
		return instance.transform.position.y;
	}

	
	public static float getRiverYRatio()
	{
		float diff = instance.maxY-instance.minY;
		
		float val = instance.transform.position.y-instance.minY;

		// These clamps prevent division by zero: with minY 1, maxY 3 and y 2 the ratio is 0.5, and
		// at or below minY it returns 0.001/2 = 0.0005.
		if(val<=0)val=0.001f;
		if(diff<=0)diff=0.001f;
		
		return val/diff;
	}
	
	void Awake () {
		instance=this;
		
	}
	
	
	
	// Use this for initialization
	void Start () {
		vLastPos = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		//save last positions for keeping the object direction
		vLastPos = transform.position;
		//increase local timer
		fTime += Time.deltaTime * CurveSpeed;
		//add new local position 
		Vector3 vTmp = new Vector3(0, -Mathf.Sin(fTime), 0);
		Vector3 vTmp2 = new Vector3(0, MoveSpeed, 0);
		// Each frame moves by (MoveSpeed - sin(fTime)) * deltaTime * curveSizeFactor; with
		// MoveSpeed 1 that factor runs from 0 to 2, so the object never moves down.
		transform.Translate((vTmp+vTmp2) * Time.deltaTime*curveSizeFactor);

		if(minY>transform.position.y)minY=transform.position.y;
		if(maxY<transform.position.y)maxY=transform.position.y;

	}
}
