/*
 * Serializable record of a turret's position, direction and attached objects.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TurretSavedData {
	public Vector3 pos;
	public Vector3 dir;
	public List<GameObject> attachments;
}
