/*
 * Serializable map-location record; linkedMaps nests further records of the same shape.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MapLocationSaveData
{
	public Vector3 pos;
	public float fixTimeLeft;
	public string locationCode;
	public bool isBase;
	public List<MapLocationSaveData> linkedMaps = new List<MapLocationSaveData>();
}
