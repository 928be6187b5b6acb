/*
 * Steers a MapSceneBoid toward a given point through seek, or around a centre after getCenter.
 * getCenter stores the centre and scales rotRadius by a random 1 to 2.5, doubled for a boss. It
 * also nudges the car outward in a random direction and randomises speed. Update then advances the
 * angle and seeks a point on a circle of three times rotRadius.
 */
using UnityEngine;

public class RouteCar : MonoBehaviour 
{
	float			speed		= 1.2566371f;
	float			radius		= 1;
	float			rotRadius	= .5f;

	MapSceneBoid	boid;
	Vector3			v;
	float			angle;
	Vector3			centerPos;
	public bool		goForward		= true;
	bool			roundMovement;

	void Awake                               (   )       {
		boid				        = GetComponent<MapSceneBoid>( );
	}

	void	Start 			()											{

	}

	void	Update 			()											{
		if ( roundMovement )											{
			angle					+= speed * Time.deltaTime;
			Vector3 offset				= new Vector3();
			offset.x					= Mathf.Cos(angle) * rotRadius * 3f;
			offset.z					= Mathf.Sin(angle) * rotRadius * 3f;
			boid.seek( centerPos + offset, 0.5f);
		}
	}

	internal	void	sortDirection											(	)				{ 
		goForward =  Random.Range( 0, 1f ) > 0.5f ;
	}

	internal	void	seek													(Vector3 position)		{
		boid.seek( position, 0.5f);
	}

	internal	void	getCenter               ( Vector3 position, bool isBoss )				{
		centerPos				            = position;
		roundMovement				        = true;

		Vector3 offset				        = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
		offset.Normalize();
		// Repeated calls compound, since rotRadius and speed are scaled from their current values
		// each time.
		rotRadius				            = Random.Range(1, 2.5f) * rotRadius;
		if ( isBoss )											{
			rotRadius					        *= 2;
		}
		transform.position			        = transform.position + offset * rotRadius;

		v					        = transform.position - position;
		speed					        = Random.Range(0.8f, 1.4f) * speed;
	}
}
