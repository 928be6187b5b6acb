/*
 * Serializable parking area: a kind, a guide polyline, and a width-by-height rectangle centred on
 * parkPos.
 */
using UnityEngine;

[System.Serializable]
public class PlayerParkingData
{
	public ParkType parkType;
	public Vector3[] parkingLine;
	public Vector3 parkPos = new Vector3();
	public float width = 10;
	public float height = 10;

	public enum ParkType
	{
		road,
		water
	}

}
