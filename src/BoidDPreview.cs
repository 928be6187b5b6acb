/*
 * Plain holder for a current position and an internal last position.
 */
using UnityEngine;

public class BoidDPreview
{
	public Vector3 position;
	internal Vector3 lastPosition;
}
