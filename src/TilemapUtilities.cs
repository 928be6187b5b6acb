/*
 * Builds soldier paths across one or more tilemaps. The entry overloads turn a soldier and a
 * raycast hit into start and end points, and take the target tilemap from a TilemapdataPointer on
 * the hit object. getPath(from, to, tilemap1, tilemap2) fills the static linkedMaps chain with up
 * to three tilemaps. cGetPath then walks that chain recursively and joins per-tilemap paths
 * through aboard sections. linkedMaps and numLinkMaps are shared statics that each multi-tilemap
 * request overwrites, and the static helpers depend on instance being set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class TilemapUtilities : MonoBehaviour {
	public static TilemapUtilities instance;
	private static Vector3 tv3;
	private DutyCommando tempSoldier;
	private TilemapData tempTilemapdata;
	internal List<List<Tiledata>> tempPaths;
	/// <summary>
	/// Chain from the start tilemap to the target tilemap; only the first numLinkMaps entries
	/// belong to the latest request.
	/// </summary>
	public static TilemapData[] linkedMaps = new TilemapData[9];
	internal int[] fastCount = new int[20];
	public static int numLinkMaps = 0;
	void Awake() {
		instance=this;
	}
	private Tiledata getNearestBaseTileAt(Vector3 pos) {
		return MapPlayerVehicle.currentVehicle.playerBase.getMainTilemap().getNearestAvailableTile(pos);
	}

	static public List<Tiledata> getPath(Vector3 from, Vector3 to ) {
		Debug.Log ("this is really deprecated, SO NOTHING WILL HAPPEN! FIX THIS ASAP!!!!!!!!!!!!!!");
		return null;	
	}

	/// <summary>
	/// The new tile stores worldPos in the tilemap's local space rather than as a world point.
	/// </summary>
	public static void addToPath(Vector3 worldPos, TilemapData tilemap, bool isJump, List<Tiledata> path) {
		Tiledata newTile = new Tiledata(0, 0);
		// save tilemap pointer
		newTile.tilemapRef = tilemap;
		newTile.vector3 = tilemap.transform.InverseTransformPoint(worldPos); 		
		if(isJump) {
			newTile.tileKind= Tiledata.WP_JUMP;
		}
		path.Add(newTile);
	}

	/// <summary>
	/// Shifts the nearest main-tilemap tile position by the tilemap's world position but keeps the
	/// tile's unshifted y.
	/// </summary>
	internal static Vector3 getNearestBasePosAt(Vector3 pos) {
		tv3 = MapPlayerVehicle.currentVehicle.playerBase.getMainTilemap().getNearestTilePosFromWorldPos(pos);
		float y = MapPlayerVehicle.currentVehicle.playerBase.getMainTilemap().getNearestTilePosFromWorldPos(pos).y;
		tv3+=MapPlayerVehicle.currentVehicle.playerBase.getMainTilemap().transform.position;
		tv3.y = y;
		return tv3;
	}

	/// <summary>
	/// Casts down from 4 units above pos, for up to 80 units, against the terrain layer. A
	/// TilemapdataPointer on the hit object takes priority over a TilemapData, and a miss gives
	/// null.
	/// </summary>
	internal static TilemapData getTilemapUnder(Vector3 pos) {
		RaycastHit hit;
		TilemapData tm = null;
		if( Physics.Raycast( pos+Vector3.up*4, Vector3.down, out hit, 80, 1<<LayerData.layerTerrain ) ) {
			TilemapdataPointer tdp = hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>();
			if(tdp!=null) {
				return tdp.tilemapRef;
			} else {				
				tm = hit.collider.transform.gameObject.GetComponent<TilemapData>();
			}
		}
		return tm;
	}

	public static List<Tiledata> getPath(GameObject soldier, Vector3 p2) {
		// Raising by 5 and casting 15 down finds terrain from 5 above to 10 below the target.
		p2.y+=5;
		RaycastHit hit;
		if (Physics.Raycast ( p2, Vector3.down, out hit, 15, 1 << LayerData.layerTerrain ) ) {
			return getPath( soldier, hit );
		} 
		return null;
	}

	public static List<Tiledata> getPath (GameObject soldier, RaycastHit hit) {
		return getPathDebugParam(soldier, hit, false);
	}

	public static List<Tiledata> getPathDebugParam (GameObject soldier, RaycastHit hit, bool debug) {
		return instance.getPath(soldier, hit, false);
	}

	/// <summary>
	/// A soldier on an aboard section gets null. A hit on a terrainAlignPoint-tagged object snaps
	/// the end to that object's position.
	/// </summary>
	private List<Tiledata> getPath(GameObject soldier, RaycastHit hit, bool debug) {
		tempSoldier = soldier.GetComponent<DutyCommando>();
		if(tempSoldier.boid.onAboardSection()) {
			// if soldier is on an Aboard Section, It has not path to do.
			return null;
		}
		tempTilemapdata = tempSoldier.tilemapData;
		Vector3 ori = tempSoldier.getInitPos();
		Vector3 end;
		if(hit.transform.tag=="terrainAlignPoint") {
			end = hit.collider.transform.position;
		} else {
			end = hit.point;
		}
		return getPath( ori, end, tempSoldier, hit.collider.transform.gameObject, debug);
	}
	
	static public List<Tiledata> getPath (Vector3 from, Vector3 to, BaseSoldier requester, GameObject hitArea ) { 
		return getPath(from, to, requester, hitArea, false );
	}

	/// <summary>
	/// Looks at most two hops out, and on failure leaves numLinkMaps at 1. Example: tm1 links to A,
	/// and A links to tm2, gives {tm1, A, tm2} and a count of 3. An earlier neighbour's two-hop
	/// match wins over a later neighbour's direct link.
	/// </summary>
	internal static bool getLinkedMapsList(TilemapData tm1, TilemapData tm2) {
		numLinkMaps = 1;
		linkedMaps[0] = tm1;
		if(tm1.linkedMaps!=null) {
			bool ok = false;
			for(int i=0; i<tm1.linkedMaps.Count; i++) {
				if(tm1.linkedMaps[i] == tm2) {
					linkedMaps[1] = tm2;
					numLinkMaps = 2;
					return true;
				} else {
					if(tm1.linkedMaps[i].linkedMaps!=null) {
						for(int j=0; j<tm1.linkedMaps[i].linkedMaps.Count; j++) {
							if(tm1.linkedMaps[i].linkedMaps[j] == tm2) {
								linkedMaps[1] = tm1.linkedMaps[i];
								linkedMaps[2] = tm1.linkedMaps[i].linkedMaps[j];
								numLinkMaps = 3;
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}
	 
	static int ccounter = 0;
	/// <summary>
	/// Recursion ends once ilm reaches the last chain index, where only a path inside tm1 is
	/// needed. Otherwise, candidate aboard sections come from tm1 when linkedMaps[ilm] has an
	/// aboard system, and from tm2 when it does not. They are tried in order of distance to from
	/// plus distance to to. Each candidate that yields no path, lacks a tile on either side, or
	/// cannot be continued is dropped.
	/// </summary>
	private static List<Tiledata> cGetPath(Vector3 from, Vector3 to, TilemapData tm1, TilemapData tm2, int ilm) {
		ccounter++;
		if(ilm>=numLinkMaps-1) {
			return tm1.getPathFromWorldPos(from, to);
		}
		bool fromIsAboardSection = linkedMaps[ilm].hasAboardSystem();
		TilemapData tmap;
		if(fromIsAboardSection) {
			tmap = tm1;
		} else {
			tmap = tm2;
		}
		
		int closestAS_INDEX = -1;
		
		List<AboardSection> distWP = new List<AboardSection>();
		
		for(int i=0; i<tmap.aboardSections.Length; i++) {
			distWP.Add(tmap.aboardSections[i] );
		}
		
		bool ok = false;
		while(distWP.Count>0 && !ok) {
			float clostestAS_DIST = 99999;
			for(int i=0; i<distWP.Count; i++) {
				float dist = RU.Dis(distWP[i].getPos(),from) + RU.Dis( distWP[i].getPos(), to );
				if(dist<clostestAS_DIST) {
					clostestAS_DIST = dist;
					closestAS_INDEX= i;
				}			
			}
			List<Tiledata> path = tm1.getPathFromWorldPos(from, distWP[closestAS_INDEX].getPathPos(fromIsAboardSection));
			if(path==null) {
				distWP.RemoveAt(closestAS_INDEX);
			} else {
				Tiledata t1 = tm1.getTileAt(distWP[closestAS_INDEX].getPathPos(fromIsAboardSection));
				Tiledata t2 = new Tiledata(0,0);
				Tiledata tdt = tm2.getTileAt(distWP[closestAS_INDEX].getPathPos(!fromIsAboardSection));
				if(tdt!=null) {
					t2.copyFrom( tdt );
				} else {
					t2= null;
				}
				if(t1==null || t2==null) {
					RU.drawCross(distWP[closestAS_INDEX].getPathPos(!fromIsAboardSection), RU.orange );
					distWP.RemoveAt(closestAS_INDEX);
				} else {
					Tiledata tfin = new Tiledata(0,0);
					tfin.copyFrom(t1);
					tfin.markAsTilemapJump(tm2);
					tfin.assignAboardSection(distWP[closestAS_INDEX]);
					Vector3 newFrom;
					List<Tiledata> newPath = null;
					// Compares world heights of the two side tiles: 2 against 5 passes, since 2 >=
					// 1.5, so the jump goes straight across through t2. 1 against 5 fails, and the
					// section's own path is appended only when not leaving from an aboard system.
					if(t1.vector3.y+tm1.transform.position.y>= t2.vector3.y+tm2.transform.position.y-3.5f) {
						path.Insert(0, tfin);
						t2.assignAboardSection(distWP[closestAS_INDEX]);
						path.Insert(0, t2);
						newFrom = distWP[closestAS_INDEX].getPathPos(!fromIsAboardSection);
					} else {
						if(!fromIsAboardSection) {
							path.Insert(0, tfin);
							distWP[closestAS_INDEX].addToPath(path);
							newFrom = distWP[closestAS_INDEX].getLastPathPos();
						} else {
							distWP.RemoveAt(closestAS_INDEX);
							continue;
						}
					}
					newPath = cGetPath(newFrom,to, linkedMaps[ilm+1], linkedMaps[ilm+2],ilm+1);
					if(newPath!=null) {
						// The continuation toward to goes ahead of the jump tiles, which go ahead
						// of this tilemap's segment.
						path.InsertRange( 0, newPath);
						return path;
					} else {
						distWP.RemoveAt(closestAS_INDEX);
						continue;
					}
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// The target tile must exist on tilemap2 and be walkable before the chain is walked.
	/// </summary>
	public static List<Tiledata> getPath(Vector3 from, Vector3 to, TilemapData tilemap1, TilemapData tilemap2)  { 
		if(tilemap1==tilemap2) {
			return tilemap1.getPathFromWorldPos(from, to);
		}
		if(getLinkedMapsList(tilemap1, tilemap2)) {
			Tiledata finalTile = tilemap2.getTileAt( to);
			if(finalTile==null || finalTile.tileKind==Tiledata.WP_NON_WALKABLE) {
				return null;
			}

			instance.tempPaths = new List<List<Tiledata>>();
			List<Tiledata> path = new List<Tiledata>();
			ccounter = 0;
			path = cGetPath(from, to, linkedMaps[0], linkedMaps[1], 0 );
			return path;
		}
		return null;
	}

	internal static Tiledata getTiledataFromWorldPos(Vector3 worldPos) {
		TilemapData tm = getTilemapUnder(worldPos);
		if(tm==null) {
			return null;
		}
		return tm.getNearestAvailableTile(worldPos);
	}

	/// <summary>
	/// The last tile is replaced by a marked copy, so the tilemap's own tile is left unchanged.
	/// </summary>
	internal static List<Tiledata> getTilemapJumpPath(DutyCommando soldier, Vector3 dir) {
		Tiledata t = getTiledataFromWorldPos( soldier.transform.position + dir );
		if(t!=null) {
			t.tilemapRef.plantSoldierOnBoid(soldier);
			List<Tiledata> path= t.tilemapRef.getPathFromWorldPos( soldier.transform.position, soldier.transform.position + dir );
			Tiledata jumpTile = new Tiledata(0,0);
			if(path==null) {
				return null;
			}
			jumpTile.copyFrom(path[path.Count-1]);
			path[path.Count-1] = jumpTile;
			jumpTile.markAsTilemapJump(t.tilemapRef);
			return path;
		}
		return null;
	}

	static public List<Tiledata> getPath (Vector3 from, Vector3 to, BaseSoldier requester, GameObject hitArea, bool debug ) {
		
		TilemapData t1 = requester.tilemapData;
		TilemapdataPointer tp = hitArea.GetComponent<TilemapdataPointer>();
		if(tp==null) {
			// Without a pointer there is no target tilemap; a short purple marker is drawn above
			// to.
			Debug.DrawLine( to + Vector3.up*7f, to +Vector3.up*6f, RU.purple );
			return null;
		}
		TilemapData t2 = tp.tilemapRef;
		return getPath(from, to, t1, t2);
	}
}
