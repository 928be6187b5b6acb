/*
 * Pairs two tilemaps with one collider for each side. Given the tilemap a caller stands on,
 * getCloserHit returns the closest point on that side's collider and draws a blue debug line
 * there.
 */
using UnityEngine;

public class TilemapJumpLink {

	public TilemapData tilemap1;
	public TilemapData tilemap2;
	
	public Collider jumpLink1;
	public Collider jumpLink2;
	
	public TilemapJumpLink(TilemapData tilemapData, Collider link1, TilemapData tm2, Collider link2) {
		tilemap1 = tilemapData;
		jumpLink1 = link1;
		tilemap2 = tm2;
		jumpLink2 = link2;
	}

	internal bool hasLinkWith(TilemapData tilemap2) {
		if(tilemap2==this.tilemap2 || tilemap2==tilemap1) {
			return true;
		}
		return false;
	}

	internal Vector3 getCloserHit(TilemapData tilemapData, Vector3 from) {
		Vector3 answ = Vector3.zero;
		// Any tilemap other than tilemap1 uses jumpLink2.
		if(tilemapData==tilemap1) {
			answ = jumpLink1.ClosestPointOnBounds(from);
		} else {
			answ = jumpLink2.ClosestPointOnBounds(from);
		}
		Debug.DrawLine( answ, answ+Vector3.up*10, Color.blue );
		return answ;
	}
}
