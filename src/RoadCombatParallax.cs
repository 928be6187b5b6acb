/*
 * Holds two position reference objects; Start and Update are empty.
 */
using UnityEngine;

public class RoadCombatParallax : MonoBehaviour 
{
	public		GameObject	firstPosRef;
	public		GameObject	lastPosRef;

	Vector3		firstPos		;
	Vector3		lastPos			;


	void Start (){}
	void Update (){}
}
