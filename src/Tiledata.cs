/*
 * Holds one map tile: its grid and local position, height, movement kind and A* bookkeeping (F, G,
 * H, parent px/py and list state). It also links the tile to ladders, ziplines, a turret, an
 * aboard section and a tilemap to jump to. Pathfinding resets a tile, adds it to the open list,
 * then closes it.
 */
using UnityEngine;

[System.Serializable()]
public class Tiledata {
	//path data:
	public static int tileHeight = 40;//TileHeight
	internal float tileNum;
	public int px = -1, py = -1;
	public int state = -1;
	public static int STATE_OPENLIST = 1;
	public static int STATE_CLOSEDLIST = 2;
	public Vector3 walkDirection;
	public bool useWalkData = false;
	public int x, y;
	public string tilemapName;
	public Vector3 vector3 = new Vector3();
	//a* data:
	public int F;
	public int G;
	private int ladderPenalty=50;
	public int H;
	//serializables:
	public static int STATE_NOTCHECKED;
	public float tileZ;
	public float posY;
	public bool isLadder;
	public int tileKind;
	public static int WP_STANDARD;
	public static int WP_CLIMB = 1;
	public static int WP_JUMP = 2;
	public static int WP_TILEMAP_JUMP = 20;
	public static int WP_SLIDER=40;
	public static int WP_NON_WALKABLE = 66;
	public int index = -1;
	internal int isoLayer = -1;
	internal GameObject installedTurret;
	internal bool showAsYellow = false;
	internal TilemapData tilemapRef;
	public Tiledata(int x, int y){
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Only WP_NON_WALKABLE blocks movement; climb, jump, slider and tilemap-jump kinds all count
	/// as walkable.
	/// </summary>
	internal bool isWalkable(){
		if(tileKind == WP_NON_WALKABLE){
			return false;
		}
		return true;
	}

	/// <summary>
	/// posY is the negated height. init also clears isLadder, while reinit keeps it.
	/// </summary>
	internal void init(float height){
		tileZ = height;
		posY = tileZ*-1;
		isLadder = false;
		tileNum = height;
	}
	internal void reinit(float height){
		tileZ = height;
		posY = tileZ*-1;
		tileNum = height;
	}
	internal void disableHeight(){
		tileZ = 999;
		posY = 999;
		tileNum = 9999;
		vector3.y = 999;
	}
	internal void getPoint(int tileX, int tileY){
		x = tileX;
		y = tileY;
	}
	internal void resetTileToPathFind(){
		state = STATE_NOTCHECKED;
		F =0;
		G =0;
		H =0;
	}
	/// <summary>
	/// F uses the G passed in, before the ladder penalty is added. Example: G 10 and H 20 on a
	/// ladder give F 30 but a stored G of 60.
	/// </summary>
	internal void setAddedToOpenList(int G, int H, int cx, int cy){
		F =G+H;
		if(isLadder){
			this.G = G+ ladderPenalty;
		}else{
			this.G = G;
		}
		this.H = H;
		px = cx;
		py = cy;
		state = STATE_OPENLIST;
	}
	internal void setToCloseList(){
		state = STATE_CLOSEDLIST;
	}

	/// <summary>
	/// x and z become the grid coordinates minus xx and zz. y becomes FIRE_HEIGHT minus tileZ.
	/// </summary>
	internal void dirtyFix(float xx, float yy ,float zz){
		vector3.x = x - xx;
		vector3.y = ((tileZ - TilemapData.FIRE_HEIGHT)*-1);
		vector3.z = y - zz;
	}
	internal void setAsLadder(){
		isLadder = true;
	}

	internal void getWorldCoord(Vector3 localPos){
		this.vector3.x = localPos.x ;
		this.vector3.z = localPos.z;
		this.vector3.y = localPos.y;
	}
	
	public bool goForward;
	public bool goReverse;
	public GameObject ladderObj;
	internal void markAsTilemapJump(TilemapData tilemap2){
		tilemapToJump = tilemap2;
		tileKind = WP_TILEMAP_JUMP;
	}
	internal TilemapData tilemapToJump;
	/// <summary>
	/// Copies only position, height, ladder flag and tilemap link. tileKind, the A* fields, index
	/// and attachments keep their own values.
	/// </summary>
	internal void copyFrom(Tiledata ctd){
		x = ctd.x;
		y = ctd.y;
		tilemapRef = ctd.tilemapRef;
		tileZ = ctd.tileZ;
		posY = ctd.posY;
		isLadder = ctd.isLadder;
		tileNum = ctd.tileNum;
		vector3.x = ctd.vector3.x;
		vector3.z =ctd.vector3.z;
		vector3.y = ctd.vector3.y;
	}
	internal bool hasAbse;
	private AboardSection aboardSection;
	internal void assignAboardSection(AboardSection aboardSection){
		hasAbse = true;
		this.aboardSection = aboardSection;
	}
	/// <summary>
	/// Also sets the 999 height markers. setWalkable restores only the kind, not the height.
	/// </summary>
	internal void setNonWalkable(){
		disableHeight();
		tileKind = WP_NON_WALKABLE;
	}
	internal void setWalkable(){
		tileKind = WP_STANDARD;
	}
	internal Transform ladderTransform;
	internal bool hasZiplineLock = false;
	internal Tiledata ziplineEndTile ;
	internal Zipline zipline;
	internal void assignZipline(Tiledata ziplineEndTile, Zipline zipline){
		hasZiplineLock = true;
		this.ziplineEndTile =ziplineEndTile;
		this.zipline = zipline;
	}
	/// <summary>
	/// Clears the lock flag only; ziplineEndTile and zipline stay set.
	/// </summary>
	internal void unassignZipLine(){
		hasZiplineLock = false;
	}
	internal void setLadderDir(Transform ladder){
		ladderTransform =  ladder;
	}
	internal Vector3 getLadderDir(){
		return ladderTransform.forward;
	}
	internal bool isSwamp;
	internal void setAsSwamp(){
		isSwamp = true;
	}
}
