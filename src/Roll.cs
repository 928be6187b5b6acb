/*
 * Spins the object about its own position at -2000 degrees per second times speed. The axis is its
 * right axis when dir is 0, world up when dir is 1, and its forward axis otherwise. With
 * usePlayerBaseSpeed, speed follows PlayerBase.getCurrentSpeed times 0.0175.
 */
using UnityEngine;

public class Roll : MonoBehaviour 
{
	Vector3		vir			= new Vector3(0,1,0);
	public	int		dir					;
	public	float	speed				= 1;
	public	bool	usePlayerBaseSpeed	;

	void	Start 			(){}

	void	Update 			()			{
		if ( usePlayerBaseSpeed )		{
			speed = PlayerBase.getCurrentSpeed() * 0.0175f;
		}
		if( dir == 0 )					{
			transform.RotateAround( transform.position, transform.right, Time.deltaTime * -2000 * speed	);
		}								else
		if( dir == 1 )					{
			transform.RotateAround( transform.position, vir, Time.deltaTime * -2000 * speed		);
		}									else {
			transform.RotateAround( transform.position, transform.forward, Time.deltaTime * -2000 * speed);
		}
	}
}
