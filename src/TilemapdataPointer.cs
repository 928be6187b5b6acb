/*
 * Lets a hit object name the TilemapData that path lookups should use.
 */
using UnityEngine;

public class TilemapdataPointer : MonoBehaviour {
	public TilemapData tilemapRef;
}
