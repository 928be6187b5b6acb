/*
 * Makes animations step at a low rate by pausing the Animator between ticks when frame skipping is
 * enabled.
 */
using UnityEngine;

public class LowFpsController : MonoBehaviour 
{
	Animator animator;
	
	float timet = 0;

	bool skipani = true;

	public float frameTime  = 0.125f;
	
	public float frameSpeed  = 2f;
	void Awake () {
		animator = GetComponent<Animator>();
	}
	
	internal void updateAni()
	{
		
	}

	// Update is called once per frame
	void Update () 
	{
		if (GeneralValues.animationSkipFrames)
		{
			timet += Time.deltaTime;
			// With frameTime 0.125, roughly eight frames per second run at frameSpeed and all
			// others are frozen at speed 0.
			if (timet > frameTime)
			{
				timet -= frameTime;
				animator.speed = frameSpeed;
			} else
			{
				animator.speed = 0;
			}
		} else
		{
			animator.speed = 1;
		}
	}
}
