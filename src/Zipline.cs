using UnityEngine;

//a cable between two points (points[0], points[1]) standing over the tiles of a tilemap: it links their tiles for the path finding
//and carries soldiers from one end to the other
public class Zipline : MonoBehaviour {

	public GameObject[] points;
	public float speed = 4;

	private Tiledata tile0;
	private Tiledata tile1;

	void Start () {
		tile0 = TilemapUtilities.getTiledataFromWorldPos(points[0].transform.position);
		tile1 = TilemapUtilities.getTiledataFromWorldPos(points[1].transform.position);
		if(tile0 == null || tile1 == null){
			Debug.Log("zipline " + name + " has an end out of the tilemaps");
			return;
		}
		tile0.assignZipline(tile1, this);
		tile1.assignZipline(tile0, this);

		tile0.tilemapRef.makeIsolateMap();
		if(tile1.tilemapRef != tile0.tilemapRef){
			tile1.tilemapRef.makeIsolateMap();
		}
	}

	void OnDestroy () {
		if(tile0 != null && tile0.zipline == this){
			tile0.unassignZipLine();
		}
		if(tile1 != null && tile1.zipline == this){
			tile1.unassignZipLine();
		}
	}

	public float getSpeed () {
		return speed;
	}

	//true when the ride starts on the tile of points[0]
	public bool isZipforward (Tiledata startTile) {
		return startTile == tile0;
	}

	//position along the cable: ratio 0 at the start of the ride, 1 at its end
	public Vector3 getPos (float ratio, bool forward) {
		if(forward){
			return Vector3.Lerp(points[0].transform.position, points[1].transform.position, ratio);
		}
		return Vector3.Lerp(points[1].transform.position, points[0].transform.position, ratio);
	}
}
