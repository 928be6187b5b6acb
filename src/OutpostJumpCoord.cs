/*
 * Serializable list of transforms that can be filled in the Unity Inspector.
 */
using UnityEngine;
[System.Serializable]
public class OutpostJumpCoord {

	public UnityEngine.Transform[] positions;
}
