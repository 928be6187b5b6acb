/*
 * At Start, asks the assigned tilemap to link with the TilemapData on this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TilemapLinker : MonoBehaviour {
	public TilemapData tilemapToLink;
	public List<Collider> linkPoints;
	void Start() {
		tilemapToLink.linkTilemap( GetComponent<TilemapData>() );
	}
	void Update () {
		
	}
}
