/*
 * Builds a walkable grid over the terrain under this object and answers movement, path and
 * placement queries against it. Awake calls SampleTilemap, which casts one ray down per cell into
 * the "Terrain" layer to fill tilemap and turretMap. makeIsolateMap then splits walkable cells
 * into numbered regions, and IsoData records which regions can reach which, so getPath can reject
 * unreachable targets before running its A* search. Most queries take local coordinates: they go
 * through getTileX/getTileY and then getTileByCoord, which clamps to the grid edge. The search
 * lists, the scratch tiles and the shared Rect3d are fields reused by every call, so each search
 * or query overwrites the previous one's working state.
 */
using UnityEngine;
using System.Collections.Generic;

using UI = UnityEngine.UI;
using System.Linq;

public class TilemapData : MonoBehaviour {
    /// <summary>
    /// Height of the downward sampling rays in this object's local space; TransformPoint applies
    /// the object's scale to it, and every ray then travels at most 500 units.
    /// </summary>
    public static float    FIRE_HEIGHT     =   200f;
    /// <summary>
    /// Static, so every TilemapData instance changes the same value; each SampleTilemap call adds
    /// 1.1 to it.
    /// </summary>
    public static float mainSampleIndex;
    /// <summary>
    /// Offset added above a tile's stored world position before re-casting a ray down to it when
    /// rechecking heights.
    /// </summary>
    float                   checkHeight     =   100f;

    /// <summary>
    /// Layer index looked up by name in SampleTilemap; the raycasts use it as the mask 1 &lt;&lt;
    /// layerTerrain.
    /// </summary>
    int                     layerTerrain;
    int                     layerDirection;

    public int              mapWidth,
                            mapHeight;
    /// <summary>
    /// Cell count mapWidth*mapHeight. It sizes tilemap, turretMap, isolateMap and freeTiles, which
    /// all index a cell as y*mapWidth+x.
    /// </summary>
    int                     maplen;

    public  bool            debugTiledata;
    public  bool            debugPathdata;

    public  bool            renderGlTiles;

    internal EnemyHQ        enemyHQ     =   null;

    /// <summary>
    /// Scratch tiles that hold only the grid coordinates of a path's start and end cells. Each
    /// getPath call overwrites them.
    /// </summary>
    Tiledata                tBeg        =   new Tiledata(0,0);
    Tiledata                tEnd        =   new Tiledata(0,0);

    /// <summary>
    /// Lists shared by getPath, makeIsolateMap and assignIsoMapLinks. Each of these replaces them
    /// at the start of its run, so two searches cannot run on one map at once.
    /// </summary>
    List<Tiledata>          openList    =   new List<Tiledata>();
    List<Tiledata>          closedList  =   new List<Tiledata>();

    /// <summary>
    /// Eight neighbour offsets: index 0=(-1,-1), 1=(0,-1), 2=(1,-1), 3=(-1,0), 4=(1,0), 5=(-1,1),
    /// 6=(0,1), 7=(1,1). Indices 1, 3, 4 and 6 are the orthogonal steps allowed next to a ladder,
    /// and 0, 2, 5 and 7 are the diagonals that get the corner check.
    /// </summary>
    int[]                   adjx        =   {-1,0,1,-1, 1,-1,0,1 };
    int[]                   adjy        =   {-1,-1,-1,0,0, 1,1,1 };
    /// <summary>
    /// Step costs in the same order as adjx/adjy: 10 for orthogonal moves and 14 for diagonal ones,
    /// roughly 10 times the square root of 2.
    /// </summary>
    int[]                   adjG        =    {14,10,14,10,10,14,10,14 };

    /// <summary>
    /// Characters parented to this map through plantSoldier. Update drops destroyed entries each
    /// frame, and mapFreeTiles reads their positions.
    /// </summary>
    List<BaseChar>        plantedSoldiers=   new List<BaseChar>();
                                                      
    /// <summary>
    /// The same List instance is handed to each TilemapBoid through getTilemap, so boids see every
    /// later addition and removal.
    /// </summary>
    List<TilemapBoid>      boidSoldiers    =   new List<TilemapBoid>();

    public bool             generateTurretPosList;

    Color                   tempc           =   Color.gray;
    
    Location                location        =   null;

    public GameObject dp1,dp2;

    GameObject[]            pinPoints       =   null;

    public float            pathDrawTime    =   0.25f;

    Color                   greenAlpha      =   new Color(0,1,0,0.5f);

    public bool             makeDirectionData   =   false;

    /// <summary>
    /// Direction offsets for getNearestFreeTilePath, in the order +x, -z, -x, +z.
    /// </summary>
    int[]                   dirsx           =   { 1, 0,-1, 0 };
    int[]                   dirsy           =   { 0,-1, 0, 1 };
    int[]                   extraTime       =   { 0, 1, 0, 1, 0 };

    float                   offsetX;
    float                   offsetY;

    /// <summary>
    /// World-independent cell size in local units. getTileX/getTileY divide by it and sampled cell
    /// centres are spaced by it.
    /// </summary>
    public float            tileSize        =   1;

    GameObject              terrain         =   null;

    /// <summary>
    /// Flat row-major grid: cell (x,y) is at y*mapWidth+x. A null entry means no tile, for example
    /// ground tagged "terrainNoTilemap".
    /// </summary>
    [SerializeField]
    internal Tiledata[]     tilemap;

    /// <summary>
    /// Same indexing as tilemap and shares the same Tiledata objects, but leaves out cells on
    /// "RoadTerrain" and "noTurret" colliders.
    /// </summary>
    internal Tiledata[]     turretMap;

    GameObject              parentObject;

    internal bool onLocation;

    public AboardSection[]      aboardSections;

    /// <summary>
    /// Rebuilt by mapFreeTiles on every isTileBusy(BaseSoldier) call. It maps each cell index to
    /// another soldier standing on it.
    /// </summary>
    BaseChar[]          freeTiles;
    BaseChar            lastCheckedSoldier  =   null;

    public List<GameObject> patrolPoints;

    float                   xAdd,yAdd;

    public bool             drawTilemap=false;

    public Color            tilemapColor    =   Color.yellow;
    Color                   tilemapColorA   =   Color.yellow;

    bool                    sampled         =   false;

    /// <summary>
    /// Region number per cell from makeIsolateMap, or -1 for cells that are null or joined no
    /// region.
    /// </summary>
    int[]                   isolateMap;
    /// <summary>
    /// One entry per region found by makeIsolateMap. The fixed size of 1024 means more regions than
    /// that would go past the end of the array.
    /// </summary>
    IsoData[]               isoData         =   new IsoData[1024];

    /// <summary>
    /// Eighty colours cycling eight hues. OnDrawGizmos indexes it by region number when drawing
    /// isolateMap.
    /// </summary>
    Color[]                 cs          =   {   Color.red,  Color.green , Color.blue  , Color.magenta,Color.cyan,Color.gray,Color.white,Color.black,
		                                        Color.red,  Color.green , Color.blue  , Color.magenta,Color.cyan,Color.gray,Color.white,Color.black,
		                                        Color.red,  Color.green , Color.blue  , Color.magenta,Color.cyan,Color.gray,Color.white,Color.black,
		                                        Color.red,  Color.green , Color.blue  , Color.magenta,Color.cyan,Color.gray,Color.white,Color.black,
		                                        Color.red,  Color.green , Color.blue  , Color.magenta,Color.cyan,Color.gray,Color.white,Color.black,
		                                        Color.red,  Color.green , Color.blue  , Color.magenta,Color.cyan,Color.gray,Color.white,Color.black,
		                                        Color.red,  Color.green , Color.blue  , Color.magenta,Color.cyan,Color.gray,Color.white,Color.black,
		                                        Color.red,  Color.green , Color.blue  , Color.magenta,Color.cyan,Color.gray,Color.white,Color.black,
		                                        Color.red,  Color.green , Color.blue  , Color.magenta,Color.cyan,Color.gray,Color.white,Color.black,
		                                        Color.red,  Color.green , Color.blue  , Color.magenta,Color.cyan,Color.gray,Color.white,Color.black
	                                        };

    public  bool            drawIsolatedMap =   false;


    List<TileGroup>         tileGroups      =   new List<TileGroup>();
    
    List<GameObject>        tempAllChilds;
    /// <summary>
    /// Largest tileNum difference between neighbours treated as level ground. diffIsBlockable uses
    /// it in both directions. diffIsNotWalkable uses it for climbs and multiplies it by
    /// jumpDownRatio for drops.
    /// </summary>
    float                   maxTerrainDifferenceForPath     =   2.25f;

    Tiledata                tdb;
    Tiledata                tdb0;

    /// <summary>
    /// Scratch rectangles for the separation maths. getTileRectAt always returns rt itself, so r2
    /// ends up pointing at rt and its contents change on the next getTileRectAt call.
    /// </summary>
    Rect3d                  r1  =   new Rect3d();
    Rect3d                  r2  =   new Rect3d();

    /// <summary>
    /// Half of tileSize. SampleTilemap sets it first, because getMapHalfWidth and getMapHalfHeight
    /// subtract it.
    /// </summary>
    internal   float        tileHalf;
    Rect3d                  rt  =   new Rect3d();

    /// <summary>
    /// With the default of 2.25, a drop of up to 2.25*2.75 = 6.1875 in tileNum is still passable
    /// for diffIsNotWalkable and counts as not jumpable for tileIsJumpable.
    /// </summary>
    float                   jumpDownRatio   =   2.75f;

    /// <summary>
    /// Cell offsets that fillTCEData adds to an effect's first tile: four cells here, eight in
    /// tiles2 and twelve in tiles3.
    /// </summary>
    int[]                   tiles1x         =   {  0, 1, 0,-1       };
    int[]                   tiles1y         =   {  1, 0,-1, 0       };

    int[]                   tiles2x         =   {  0, 1, 2, 1, 0,-1,-2,-1 };
    int[]                   tiles2y         =   {  2, 1, 0,-1,-2,-1, 0, 1 };

    int[]                   tiles3x         =   {  0, 1, 2, 3, 2, 1, 0,-1,-2,-3,-2,-1    };
    int[]                   tiles3y         =   {  0, 2, 1, 0,-1,-2,-3,-2,-1, 0,-2,-1    };

    /// <summary>
    /// Maps joined through linkTilemap. The link is recorded on both sides.
    /// </summary>
    public List<TilemapData> linkedMaps     =   new List<TilemapData>();

    internal List<TilemapJumpLink> linkedMapsLinkPoints     =   new List<TilemapJumpLink>();

    Tiledata                rectTile;

    /// <summary>
    /// Scratch array filled by getNearestWalkableTile with the four cells one local unit away on x
    /// and z.
    /// </summary>
    Tiledata[]              neighbourTiles     =   new Tiledata[4];

    Tiledata                dtdCheck;

    Vector3                 tdir, tOlddir;

    internal bool           hasLinkedTilemap    =   false;

    /// <summary>
    /// Editor entry point that forces a full resample, the same as the one done in Awake.
    /// </summary>
    public void PreviewTilemap()
    {
        SampleTilemap(true);
    }
    /// <summary>
    /// Re-casts a ray onto every existing tile from checkHeight above it. Each hit updates the
    /// tile's height, swamp flag and local coordinate, while its walkable state and map membership
    /// stay as they are.
    /// </summary>
    internal void reCheckTileHeights()
    {
        for ( int i = 0; i < tilemap.Length; i++ )
        {
            if (tilemap[i] != null)
            {
                RaycastHit  hit;
                Vector3     posOri  =   tilemap[i].vector3;
                posOri = transform.TransformPoint(posOri) + Vector3.up * checkHeight;
                if ( Physics.Raycast( posOri,-transform.up, out hit, 500, 1 << layerTerrain ) )
	            {
                    tilemap[i].reinit( hit.point.y );
                    setTiledata(tilemap[i], hit.collider);
                    tilemap[i].getWorldCoord( transform.InverseTransformPoint(hit.point) );
                }
            }
        }
    }

    /// <summary>
    /// Gives the other map this map's EnemyHQ. It reads enemyHQ without a null check, so this map
    /// needs an EnemyHQ component.
    /// </summary>
    public void assignToPlayerBase(TilemapData tilemap)
    {
        tilemap.enemyHQ =   enemyHQ;
        enemyHQ.signAsCurrentMainEnemyHQ();
    }

    internal void registerSoldierToHQ(Enemy_BasePatrol soldier)
    {
        if (enemyHQ != null)
            enemyHQ.registerSoldier(soldier);
    }

    /// <summary>
    /// Re-samples the heights of only the first TileGroup whose name matches, then returns. Group
    /// names come from collider names in AddToTilegroup.
    /// </summary>
    internal void resampleTileGroupHeight(string groupName)
    {
        for (int i = 0; i < tileGroups.Count; i++)
        {
            if (tileGroups[i].name == groupName)
            {
                for (int j = 0; j < tileGroups[i].tiles.Count; j++)
                {
                    Tiledata    groupTile   =   tileGroups[i].tiles[j];
                    RaycastHit  hit;
                    Vector3     posOri  =   groupTile.vector3;
                    posOri = transform.TransformPoint(posOri) + Vector3.up * checkHeight;
                    if ( Physics.Raycast( posOri,-transform.up, out hit, 500, 1 << layerTerrain ) )
                    {
                        groupTile.reinit( hit.point.y );
                        groupTile.getWorldCoord( transform.InverseTransformPoint(hit.point) );
                        setTiledata(groupTile, hit.collider);
                    }
                }
                return;
            }
        }
    }

    internal List<TilemapBoid> getBoidLink()
    {
        return boidSoldiers;
    }

    /// <summary>
    /// Runs refreshLocationGround half a second later through Unity's Invoke. The method name is
    /// passed as a string, so renaming refreshLocationGround would silently break this call.
    /// </summary>
    internal void lateRefreshLocationGround()
    {
        Debug.Log("nombre: "+name);
        Invoke("refreshLocationGround",0.5f);
    }
    /// <summary>
    /// Re-scans every tile and decides again whether it is walkable. A tile becomes non-walkable if
    /// its collider is tagged "RoadTerrain" or "NotWalkableTile", or if the collider's
    /// TilemapdataPointer points at a different map. The region map is rebuilt at the end, so
    /// getPath sees the new connectivity.
    /// </summary>
    internal void refreshLocationGround()
    {
        for ( int i = 0; i < tilemap.Length; i++ )
        {
            if (tilemap[i] != null)
            {
                RaycastHit  hit;
                Vector3     posOri  =   tilemap[i].vector3;
                posOri = transform.TransformPoint(posOri) + Vector3.up * checkHeight;
                
                // Tiles already non-walkable, or stored at the height 999, get a 2000-unit ray
                // instead of 500, so ground far below can still be found.
                float distance  =   500;
                if (tilemap[i].tileKind == Tiledata.WP_NON_WALKABLE || tilemap[i].vector3.y == 999)
                    distance    =   2000;

                if ( Physics.Raycast( posOri,-transform.up, out hit, distance, 1 << layerTerrain ) )
	            {
                                        
                    bool    tileNonWalkable =   tileNonWalkableCondition(hit.collider.transform);

                    if (!tileNonWalkable)
                    {
                        TilemapdataPointer  tdp     =   hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>();
                        if (tdp!=null && tdp.tilemapRef != this)
                        {
                            tileNonWalkable     =   true;
                        }
                    }
                    

                    if ( !tileNonWalkable)
                    {
                        tilemap[i].setWalkable();
                        tilemap[i].reinit( hit.point.y );
                        tilemap[i].getWorldCoord( transform.InverseTransformPoint(hit.point) );
                    }
                    else
                        tilemap[i].setNonWalkable();
                    setTiledata(tilemap[i], hit.collider);
                }
            }
        }

        makeIsolateMap();
    }

    /// <summary>
    /// Walks the cells on a straight line from sp toward ep, at most maxDis world units (converted
    /// to cells). It stops at the first missing or non-walkable cell, or at a cell rising more than
    /// 0.5625 (a quarter of 2.25) above the start height. It returns true if at least one cell
    /// passed, and terrainHitPos holds the world position of the last one that did.
    /// </summary>
    internal bool checkVaultableLine(Vector3 sp, Vector3 ep,float maxDis,out Vector3 terrainHitPos)
    {
        maxDis  /=  tileSize;

        terrainHitPos   =   sp;

        bool    hasHit      =   false;

        int     beginX  =   getTileX( sp.x);
        int     beginY  =   getTileY( sp.z);

        int     endX    =   getTileX( ep.x);
        int     endY    =   getTileY( ep.z);

        Tiledata    tch  =   getTileByCoord(beginX, beginY);

        // The start cell must exist and be walkable; otherwise the line fails at once and
        // terrainHitPos stays at sp.
        if (tch == null || !tch.isWalkable() )
            return false;

        float   lastHeight  =   tch.vector3.y;
        float ogHeight      =   tch.vector3.y;

        int xdis    =   System.Math.Abs(beginX-endX);
        int ydis    =   System.Math.Abs(beginY-endY);

        // The longer axis advances by one cell per step and the shorter by the ratio. From (0,0)
        // to (4,2): majorX, py=0.5, four steps at minor offsets 0.5, 1, 1.5 and 2 before
        // RoundToInt. If start and end are the same cell, disTrue is 0, the loop never runs, and
        // the result is false.
        bool    majorX      =   xdis > ydis;

        float   px = 1, py = 1;

        int     disTrue     =   0;
        if (majorX) {
            py  =   (float)ydis/(float)xdis;
            disTrue     =   xdis;

        }else{
            px  =   (float)xdis/(float)ydis;
            disTrue     =   ydis;
        }

        if (endX < beginX)
            px  *=  -1;

        if (endY < beginY)
            py  *=  -1;

        float   heightDif   =   sp.y-ep.y;
        heightDif   /=  disTrue;

        float   limitX  =   0,limitY  =   0;

        int     ilc = beginX,jlc=beginY;

        int     itera   =   0;

        // Ends when the end cell is reached or the allowed distance is used up, whichever comes
        // first. Each step also draws the visited cell for debugging.
        while (disTrue > 0 && maxDis > 0)
        {
            limitX  +=   px;
            limitY  +=   py;

            maxDis--;
            disTrue--;

            Tiledata    tch2    =   getTileByCoord( Mathf.RoundToInt(beginX+limitX), Mathf.RoundToInt(beginY+limitY));
            
            if (tch2!=null )
                drawTile(tch2);
            
            if (tch2 == null || !tch2.isWalkable() )
            {
                if (hasHit)
                    return true;
                return false;
            }
            else
            {

                if (lastHeight < tch2.vector3.y - maxTerrainDifferenceForPath*0.25f && ogHeight < tch2.vector3.y - maxTerrainDifferenceForPath*0.25f)
                {
                    if (hasHit)
                        return true;
                    return false;
                }
                else
                {
                    hasHit      =   true;
                    terrainHitPos       =   transform.TransformPoint(tch2.vector3);   
                }
            }

            itera++;
            
        }

        return hasHit;
    }

    /// <summary>
    /// Hands the soldier to the Location given through getLocation. Before that call, location is
    /// null.
    /// </summary>
    internal void armEnemySoldier(Enemy_BasePatrol soldier)
    {
        location.armSoldier(soldier);    
    }

    internal void getLocation(Location location)
    {
        this.location   =   location;
        onLocation      =   true;
    }

    internal bool isOnLocation()
    {
        return onLocation;
    }

    /// <summary>
    /// Updates heights only for tiles whose ground collider belongs to a different TilemapData. It
    /// leaves everything else, including walkability, as it is.
    /// </summary>
    internal void reCheckTileHeightsWithExceptions()
    {
        for ( int i = 0; i < tilemap.Length; i++ )
        {
            if (tilemap[i] != null)
            {
                RaycastHit  hit;
                Vector3     posOri  =   tilemap[i].vector3;
                posOri = transform.TransformPoint(posOri) + Vector3.up * checkHeight;
                if ( Physics.Raycast( posOri,-transform.up, out hit, 500, 1 << layerTerrain ) )
	            {
                    TilemapdataPointer  tdp     =   hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>();
                    if (tdp!=null && tdp.tilemapRef != this)
                    {
                        tilemap[i].reinit( hit.point.y);
                    }
                }
            }
        }
    }

    public int getNumPlantedSoldiers()  { return plantedSoldiers.Count; }
    /// <summary>
    /// Parents the character under this map and points its terrain and tilemapData back here. It
    /// does not check for duplicates in plantedSoldiers.
    /// </summary>
    public void plantSoldier(BaseChar soldier)
    {
        soldier.gameObject.transform.parent =   gameObject.transform;
        soldier.terrain     =   gameObject;
        soldier.tilemapData =   this;
        plantedSoldiers.Add(soldier);
    }

    public void removeSoldier(BaseChar soldier)
    {
        plantedSoldiers.Remove(soldier);
    }

    /// <summary>
    /// Moves a character from its previous map, if it had one, to this map. It takes the character
    /// off the old map's planted and boid lists first, then plants it here and gives its
    /// TilemapBoid this map's shared boid list.
    /// </summary>
    public void plantSoldierOnBoid(BaseChar soldier)
    {
        if (soldier.tilemapData!=null)
        {
            soldier.tilemapData.removeSoldier(soldier);
            soldier.tilemapData.boidSoldiers.Remove(soldier.GetComponent<TilemapBoid>());
        }

        plantSoldier(soldier);
        boidSoldiers.Add(soldier.GetComponent<TilemapBoid>());

        soldier.GetComponent<TilemapBoid>().getTilemap( this,boidSoldiers);
    }

    public void addElementToBoid(TilemapBoid b)
    {
        boidSoldiers.Add(b);
        b.getTilemap(this, boidSoldiers);
    }

    /// <summary>
    /// Draws an outline for every cell that has a turret slot, through GLCamera vertex lines.
    /// </summary>
    public void drawVTiles(Color c)
    {
        for (int x = 0; x < mapWidth; x++)
        {
            for (int y = 0; y < mapHeight; y++)
            {
                int p   =   getListIndex(x, y);
                if (turretMap[p] != null)
                {
                    Debug.Log("draW!!!!!");
                    drawVTile(turretMap[p], c);
                }
            }
        }
    }

    /// <summary>
    /// Walks both lists backwards so that RemoveAt does not skip the next entry. The == null test
    /// catches destroyed Unity objects.
    /// </summary>
    private void Update()
    {        
        for (int i = plantedSoldiers.Count-1; i >= 0; i--)
        {
            if (plantedSoldiers[i] == null)
                plantedSoldiers.RemoveAt(i);
        }

        for (int i = boidSoldiers.Count - 1; i >= 0; i--)
        {
            if (boidSoldiers[i] == null)
                boidSoldiers.RemoveAt(i);
        }

        if (debugTiledata)
        {
            for (int x = 0; x < mapWidth; x++)
            {
                for (int y = 0; y < mapHeight; y++)
                {
                    int p       =   getListIndex(x, y);
                    if (tilemap[p] != null)
                    {
                        if (tilemap[p].useWalkData)
                        {
                            drawTile(tilemap[p], Color.blue,0.2f,false);
                        }
                        else
                        {
                            drawTile(tilemap[p]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// for earthquake purpose only.
    /// </summary>
    internal void applyDamageToAboardedBoids(float damage)
    {
        // Goes backwards because entries are removed during the loop. Only enemy soldiers are
        // damaged, and those that die are unparented and dropped from the shared boid list.
        for (int i = boidSoldiers.Count - 1; i >= 0; i--)
        {
            if (boidSoldiers[i] != null)
            {
                if (boidSoldiers[i].soldier.isEnemy)
                {
                    boidSoldiers[i].soldier.getDamage(damage);

                    if (!boidSoldiers[i].soldier.isAlive)
                    {
                        boidSoldiers[i].transform.SetParent(null);
                        boidSoldiers.RemoveAt(i);
                    } 
                }
            }
        }
    }

    /// <summary>
    /// Shows free turret cells (no installedTurret) as translucent green GL outlines, but only
    /// while renderGlTiles is on.
    /// </summary>
    internal void renderGLTurretTiles()
    {
        if (renderGlTiles)
        {
            int p = 0;
            for (int x = 0; x < mapWidth; x++)
            {
                for (int y = 0; y < mapHeight; y++)
                {
                    p = getListIndex(x, y);
                    if (turretMap[p] != null && turretMap[p].installedTurret == null)
                    {
                        drawGLTile(turretMap[p], greenAlpha);
                    }
                }
            }
        }
    }

    internal bool hasAboardSystem()
    {
        return aboardSections != null && aboardSections.Length > 0;
    }

    /// <summary>
    /// Uses the shared tempc colour, so its alpha is set to 0.33 on every call.
    /// </summary>
    public void drawTile(Tiledata td)
    {
        tempc.a = 0.33f;
        drawTile(td,tempc,0.02f,false);
    }

    internal void drawVTile(Tiledata td, Color c)
    {
        GLCamera.addVLine(transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize ) ), c);
        GLCamera.addVLine(transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ) ), c);
        GLCamera.addVLine(transform.TransformPoint(new Vector3( td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ) ), c);
        GLCamera.addVLine(transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ) ), c);
    }

    /// <summary>
    /// Draws the four edges of a tile square at its stored height, converted from local to world
    /// space, using Debug.DrawLine with the given duration and depth test.
    /// </summary>
    internal void drawTile(Tiledata td, Color c, float time, bool depthTest)
    {
        Debug.DrawLine(transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize ) ), c, time, depthTest);
        Debug.DrawLine(transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ) ), c, time, depthTest);
        Debug.DrawLine(transform.TransformPoint(new Vector3( td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ) ), c, time, depthTest);
        Debug.DrawLine(transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ) ), c, time, depthTest);
    }

    internal void drawGLTile(Tiledata td)
    {
        drawGLTile(td, Color.green);
    }

    /// <summary>
    /// Pushes four line segments as eight points, where each pair of points is one edge. A null
    /// tile is logged and skipped.
    /// </summary>
    internal void drawGLTile(Tiledata td, Color c)
    {
        if (td == null)
        {
            Debug.Log("why?"+name);
            return;
        }

        Vector3 corner00    =   transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize ));
        Vector3 corner10    =   transform.TransformPoint(new Vector3( td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize ));
        Vector3 corner11    =   transform.TransformPoint(new Vector3( td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ));
        Vector3 corner01    =   transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ));

        GLCamera.addWorldDrawPoint(corner00, c);
        GLCamera.addWorldDrawPoint(corner10, c);
        GLCamera.addWorldDrawPoint(corner10, c);
        GLCamera.addWorldDrawPoint(corner11, c);
        GLCamera.addWorldDrawPoint(corner11, c);
        GLCamera.addWorldDrawPoint(corner01, c);
        GLCamera.addWorldDrawPoint(corner01, c);
        GLCamera.addWorldDrawPoint(corner00, c);
    }

    internal void registerTurretToHQ(BaseTurret baseTurret)
    {
        if (enemyHQ != null)
            enemyHQ.registerTurretToHQ(baseTurret);
    }

    internal void getNearestPath(Vector3 position, Vector3 point)
    {
    }

    internal void highlightTileUnderRayhit(RaycastHit hit)
    {
        Vector3     lpv3    =   globalToLocal(hit.point);
        Debug.DrawLine(hit.point, hit.point+Vector3.up*3, Color.red);

        Tiledata    tseek   =   getTileByCoord(getTileX(lpv3.x), getTileY(lpv3.z));
        if (tseek != null)
            drawTile(tseek, Color.red, pathDrawTime, true);
    }

    /// <summary>
    /// Returns the centre of the cell under v in local space, or v itself in local space when that
    /// cell is null.
    /// </summary>
    public Vector3 getTilePosFromGlobal(Vector3 v)
    {
        Vector3     lpv3    =   globalToLocal(v);
        Tiledata    tseek   =   getTileByCoord(getTileX(lpv3.x), getTileY(lpv3.z));
        if (tseek == null)
            return lpv3;
        return tseek.vector3;
    }

    public void drawTile(Vector3 v)
    {
        drawTile(v, Color.red);
    }

    /// <summary>
    /// Draws the cell under a world point for 50 seconds.
    /// </summary>
    public void drawTile(Vector3 v, Color c)
    {
        Vector3     lpv3    =   globalToLocal(v);
        Tiledata    tseek   =   getTileByCoord(getTileX(lpv3.x), getTileY(lpv3.z));
        if (tseek != null)
            drawTile(tseek, c, 50, false);
    }

    internal void cleanTurretShow()
    {
        for (int x = 0; x < mapWidth; x++)
        {
            for (int y = 0; y < mapHeight; y++)
            {
                int p   =   getListIndex(x, y);
                if (turretMap[p] != null)
                {
                    turretMap[p].showAsYellow   =   false;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the occupancy grid from the other planted soldiers, then checks the soldier's own
    /// cell. It also stores the soldier as lastCheckedSoldier for isTileBusy(int,int). The cell
    /// index is not clamped, so the soldier must stand inside the grid.
    /// </summary>
    public bool isTileBusy(BaseSoldier soldaty)
    {
        lastCheckedSoldier  =   soldaty;

        Vector3 local   =   transform.InverseTransformPoint( soldaty.transform.position );

        mapFreeTiles(soldaty);

        int     xx      =   getTileX(local.x);
        int     yy      =   getTileY(local.z);


        if ( freeTiles[yy*mapWidth+xx] == soldaty)
            return  false;
        return      freeTiles[yy*mapWidth+xx] != null;
    }

    /// <summary>
    /// Reuses the grid built by the last isTileBusy(BaseSoldier) call. That call must come first,
    /// because freeTiles stays null until then.
    /// </summary>
    public bool isTileBusy(int x, int y)
    {
        if ( freeTiles[y*mapWidth+x] == lastCheckedSoldier)
            return  false;
        return      freeTiles[y*mapWidth+x] != null;
    }

    /// <summary>
    /// Casts down from the world height 40 at the given x and z. If nothing on the terrain layer is
    /// hit within 500 units, it logs and returns the zero vector.
    /// </summary>
    public Vector3 getTerrainPosition(Vector3 pos)
    {
        RaycastHit  hit;
        Vector3     posOri  =   pos;
        posOri.y    =   40;
        if ( Physics.Raycast( posOri,-transform.up, out hit, 500, 1 << layerTerrain ) )
	    {
            return hit.point;
        }

        Debug.Log("Água!"); 
        return new Vector3();                              
    }

    /// <summary>
    /// Tries targets around targetPos in growing rings. For ring i it tries the offsets (+i,0),
    /// (0,-i), (-i,0) and (0,+i) in world units, and it returns the first path found. With loops=3
    /// that makes eight attempts at rings 1 and 2; with loops of 1 or less it makes none and
    /// returns null.
    /// </summary>
    public List<Tiledata> getNearestFreeTilePath(Vector3 originPos, Vector3 targetPos, int loops)
    {
        Vector3         local   =   originPos;

        Debug.DrawLine(originPos,   originPos+Vector3.up*3,    Color.red, 2);
        Debug.DrawLine(targetPos,   targetPos+Vector3.up*3,    Color.green, 2);

        int             px,py;
        int             i   =   1;
        int             p   =   0;

        while (i<loops)
        {
            px  =   dirsx[p]*i;
            py  =   dirsy[p]*i;
            p++;
            if (p>=4)
            {
                p   =   0;
                i++;
            }

            Vector3 v3  =   new Vector3(targetPos.x+px, targetPos.y, targetPos.z+py);
            List<Tiledata> cP    =   getPathFromWorldPos(originPos,v3);

            if (cP!=null)
                return cP;
        }

        return null;
    }

    /// <summary>
    /// Para fins exclusivos de serem chamados por BaseSoldiers. A utilização não impede aos outros de chamarem o isTileBusy. Armazena aqui para evitar falagem de memória.
    /// </summary>
    private void mapFreeTiles(BaseSoldier soldaty)
    {
        // A new array on every call, so occupancy always reflects current positions. Soldiers
        // outside the grid produce an out-of-range index.
        freeTiles   =   new BaseSoldier[maplen];

        for (int i = 0; i < plantedSoldiers.Count; i++)
        {
            if (plantedSoldiers[i]==soldaty)
                continue;

            Vector3 cpos    =   transform.InverseTransformPoint(  plantedSoldiers[i].transform.position );
            int xx          =   getTileX(cpos.x);
            int yy          =   getTileY(cpos.z);

            freeTiles[yy*mapWidth+xx]   =   plantedSoldiers[i];
        }
    }

    /// <summary>
    /// Converts both world points into this map's local space and runs getPath with path cleaning
    /// on.
    /// </summary>
    internal List<Tiledata> getPathFromWorldPos(Vector3 origin, Vector3 target)
    {
        return getPath( globalToLocal(origin), globalToLocal(target));
    }

    internal List<Tiledata> getPathFromWorldPosAndClean(Vector3 origin, Vector3 target)
    {
        return getPath( globalToLocal(origin), globalToLocal(target));
    }

    public Vector3 getTileRoundPosFromLocalCoord(Vector3 tv)
    {
        tv.x    =   Mathf.Round(tv.x);
        tv.z    =   Mathf.Round(tv.z);
        return tv;
    }

    /// <summary>
    /// Returns a local position, not a world one, with x and z rounded to whole local units.
    /// </summary>
    public Vector3 getTileRoundPosFromGlobalCoord(Vector3 pos)
    {
        Vector3     po  =   transform.InverseTransformPoint(pos);

        po.x    =   Mathf.Round(  po.x);
        po.z    =   Mathf.Round(  po.z);

        return po;   
    }

    /// <summary>
    /// Clamps the cell into the grid before the lookup, so points outside the map resolve to edge
    /// cells. If the cell is null, it returns the point in local space.
    /// </summary>
    public Vector3 getNearestTilePosFromWorldPos(Vector3 position)
    {
        Vector3     cpos    =   transform.InverseTransformPoint(  position                     );
        int         xx      =   Mathf.Clamp(getTileX(cpos.x), 0, mapWidth-1);
        int         yy      =   Mathf.Clamp(getTileY(cpos.z), 0, mapHeight-1);

        Tiledata    TILE    =   new Tiledata(0,0);
        TILE.getPoint(xx,yy);

        int         p       =   TILE.y*mapWidth+TILE.x;
        
        if (tilemap[p] == null)
            return cpos;
        return tilemap[p].vector3;
    }

    /// <summary>
    /// Offset that moves cell (0,0) to the map's lower-left cell centre. With mapWidth 10 and
    /// tileSize 1 it is 4.5, so cell 0 is centred at local x -4.5 and cell 9 at 4.5.
    /// </summary>
    Vector3 worldOffset()
    {
        return new Vector3(getMapHalfWidth(),0,getMapHalfHeight());
    }

    int getListIndex(int x,int y)
    {
        return y*mapWidth+x;
    }

    /// <summary>
    /// Colours each cell by its region number from the palette and draws cells with no region in
    /// black. This needs isolateMap, which exists only after sampling.
    /// </summary>
    void OnDrawGizmos ()
    {
        if (drawIsolatedMap)
        {
            for (int i = 0; i < isolateMap.Length; i++)
            {
                if (isolateMap[i]>=0)
                {
                    drawTile(tilemap[i],cs[isolateMap[i]],0,false);
                }
                else if (tilemap[i] != null)
                {
                    drawTile(tilemap[i],Color.black,0,false);
                }  
            }
        }

        // When drawTilemap is on, the grid is drawn all the time; otherwise OnDrawGizmosSelected
        // draws it only while the object is selected.
        if (!drawTilemap)
            return;
        
        drawTilemapGizmo();          
    }

    private void drawTilemapGizmo()
    {
        tilemapColorA = tilemapColor;
        Gizmos.color   =   tilemapColor;

        Vector3 v3  =   new Vector3();

        // Half extents of the whole grid in local units. vtx holds the endpoints of the four
        // border edges around the local origin.
        float   hw  =   mapWidth *0.5f*tileSize,
                hh  =   mapHeight*0.5f*tileSize;

        Vector3[] vtx   =   new Vector3[8];

        vtx[0   ]  =   new Vector3(v3.x+-hw,v3.y, v3.z+-hh);
        vtx[1   ]  =   new Vector3(v3.x+ hw,v3.y, v3.z+-hh);
        vtx[2   ]  =   new Vector3(v3.x+-hw,v3.y, v3.z+-hh);
        vtx[3   ]  =   new Vector3(v3.x+-hw,v3.y, v3.z+ hh);
        vtx[4   ]  =   new Vector3(v3.x+ hw,v3.y, v3.z+-hh);
        vtx[5   ]  =   new Vector3(v3.x+ hw,v3.y, v3.z+ hh);
        vtx[6   ]  =   new Vector3(v3.x+-hw,v3.y, v3.z+ hh);
        vtx[7   ]  =   new Vector3(v3.x+ hw,v3.y, v3.z+ hh);

        for (int i = 0; i < vtx.Length; i++)
            vtx[i]  =   transform.TransformPoint(vtx[i]);

        Gizmos.DrawLine(vtx[0],vtx[1]);
        Gizmos.DrawLine(vtx[0],vtx[3]);
        Gizmos.DrawLine(vtx[4],vtx[5]);
        Gizmos.DrawLine(vtx[6],vtx[7]);

        // After sampling, each tile is drawn at its own height. It is red if non-walkable, cyan if
        // it is a map-jump tile or hasAbse is set, and tilemapColor otherwise. Before sampling, a
        // flat grid of cell edges is drawn instead.
        if ( sampled )
        {
            Tiledata    td;
            for (int i = 0; i < tilemap.Length; i++)
            {
                td  =   tilemap[i];
                if (td == null)
                    continue;
                if (td.tileKind == Tiledata.WP_NON_WALKABLE)
                    Gizmos.color        =   Color.red;
                else if (td.tileKind == Tiledata.WP_TILEMAP_JUMP || td.hasAbse)
                    Gizmos.color        =   Color.cyan;
                else
                    Gizmos.color        =   tilemapColor;
                                        
                Gizmos.DrawLine(transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize ) ));
                Gizmos.DrawLine(transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ) ));
                Gizmos.DrawLine(transform.TransformPoint(new Vector3( td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+-0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ) ));
                Gizmos.DrawLine(transform.TransformPoint(new Vector3( td.vector3.x+-0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize )),transform.TransformPoint(new Vector3(td.vector3.x+ 0.5f*tileSize, td.vector3.y,  td.vector3.z+ 0.5f*tileSize ) ));
            }
        }
        else
        {
            for (int i = 0; i < mapWidth; i++)
            {
                for (int j = 0; j < mapHeight; j++)
                {
                    vtx[0]  =   new Vector3(-hw + i*tileSize, v3.y, -hh + j*tileSize            );
                    vtx[1]  =   new Vector3(-hw + i*tileSize + tileSize, v3.y, -hh + j*tileSize);
                    vtx[3]  =   new Vector3(-hw + i*tileSize, v3.y, -hh + j*tileSize + tileSize);

                    for (int k = 0; k < vtx.Length; k++)
                        vtx[k]  =   transform.TransformPoint(vtx[k]);

                    Gizmos.DrawLine(vtx[0],vtx[1]);
                    Gizmos.DrawLine(vtx[0],vtx[3]);
                }
            }
        }
    }

    void OnDrawGizmosSelected ()
    {
        if (drawTilemap)
            return;

        drawTilemapGizmo();
    }

    internal void getAlarm(Vector3 pos, Vector3 targetPos, float radius)
    {
        if ( enemyHQ != null)
        {
            enemyHQ.getAlarm(pos,targetPos,radius);
        }
    }

    /// <summary>
    /// Takes the EnemyHQ on the same object, if there is one, and samples the grid at once, so
    /// other components can query this map from their Start.
    /// </summary>
    void             Awake()
    {
        enemyHQ     =   GetComponent< EnemyHQ>();
        SampleTilemap(true);

    }

    private void SampleTilemap()
    {
        SampleTilemap(false);
    }

    /// <summary>
    /// Arrays are reallocated and offsets recomputed on every call, before the early return for
    /// unforced calls on an already sampled map. tileHalf is set first because worldOffset depends
    /// on it.
    /// </summary>
    private void SampleTilemap( bool forced )
    {
        tileHalf    =   tileSize*0.5f;
        mainSampleIndex +=  0.1f;
        mainSampleIndex++;

        if (gameObject.transform.parent!=null)
            parentObject    =   gameObject.transform.parent.gameObject;
        else
            parentObject    =   gameObject;
        
        layerTerrain        =   LayerMask.NameToLayer("Terrain");
        layerDirection      =   LayerMask.NameToLayer("StageTrigger");

        terrain             =   gameObject;
        maplen              =   mapWidth*mapHeight;
        tilemap             =   new Tiledata[maplen];
        turretMap           =   new Tiledata[maplen];
        isolateMap          =   new int[maplen];

        offsetX             =   worldOffset().x;
        offsetY             =   worldOffset().z;

        if (!forced && sampled)
            return;

        // Gathers this object's terrain-layer descendants. Only rays that hit one of these count
        // as this map's ground.
        tempAllChilds   =   new List<GameObject>();
        RecursivelyGetAllTerrainChild( transform );

        sampled             =   true;
        // One ray per cell, cast from FIRE_HEIGHT above that cell's centre in local space. The
        // region map and the pointer components are built only after the whole grid is filled.
        for (int x = 0; x < mapWidth; x++)
        {
            for (int y = 0; y < mapHeight; y++)
            {            
                int p       =   getListIndex(x, y);
                Vector3 orig    =   transform.TransformPoint(new Vector3( x*tileSize-offsetX, FIRE_HEIGHT, y*tileSize-offsetY ));
            
                Tiledata    td              =   new Tiledata(x,y);
                td.tilemapName               =   gameObject.name;
                td.tilemapRef               =   this;
                setSampledTiledata(td,orig,p,5);
            }                                   
        }

        makeIsolateMap();

        PointChildren(transform);
    }

    /// <summary>
    /// Casts down from origin. If the ray hits a collider that is not one of this map's terrain
    /// children, it retries from 0.01 below the hit point, up to count attempts, and then marks the
    /// tile non-walkable. A hit on this map's ground sets the tile's height, local coordinate and
    /// index, and applies the collider's tag rules.
    /// </summary>
    void setSampledTiledata(Tiledata td, Vector3 origin, int tilemapListPos, int count )
    {
        if (count<=0)
        {
            td.setNonWalkable();
            return;
        }

        RaycastHit  hit;
        if ( Physics.Raycast( origin,-transform.up, out hit, 500, 1 << layerTerrain ) )
	    {
            if (tempAllChilds.Contains( hit.collider.transform.gameObject))
	        {
                td.init( hit.point.y);
                td.getWorldCoord( transform.InverseTransformPoint(hit.point) );

                td.index            =   tilemapListPos;

                // Claims the collider for this map through a TilemapdataPointer, unless another
                // map already owns it.
                if ( hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>() == null )
                {
                    hit.collider.transform.gameObject.AddComponent<TilemapdataPointer>();
                    hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>().tilemapRef    =   this;
                }
                else if (hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>().tilemapRef == null)
                {
                    hit.collider.transform.gameObject.GetComponent<TilemapdataPointer>().tilemapRef    =   this;
                }

                if ( hit.collider.transform.tag == "ladder" )
                {
                    td.setAsLadder();
                    td.ladderObj    =   hit.collider.transform.gameObject;
                    td.setLadderDir(    hit.collider.transform );
                }
                else 
                if ( hit.collider.transform.tag == "TileGroup" )
                {
                    AddToTilegroup( td, hit.collider);
                }

                setTiledata(td, hit.collider);

                // "terrainNoTilemap" leaves the cell empty in both grids. Any other tag stores the
                // tile, and only "RoadTerrain" and "noTurret" keep it out of turretMap.
                if ( hit.collider.transform.tag == "terrainNoTilemap"  )
                {
                    tilemap[tilemapListPos]     =   null;
                    turretMap[tilemapListPos]   =   null;
                }
                else
                {
                    tilemap[tilemapListPos]     =   td;
                    if ( hit.collider.transform.tag != "RoadTerrain" && hit.collider.transform.tag != "noTurret" )
                        turretMap[tilemapListPos]   =   td;

                    if ( hit.collider.transform.tag == "NotWalkableTile" )
                        td.disableHeight();


                    if (tileNonWalkableCondition(hit.collider.transform))
                        td.setNonWalkable();
                }


            }
            else
            {
                count--;
                setSampledTiledata(td,hit.point+Vector3.down*0.01f,tilemapListPos,count);
            }
	    }
        else
        {
            td.setNonWalkable();
        }
    }

    /// <summary>
    /// The swamp flag follows the collider's tag every time a tile is sampled again, so it can also
    /// be cleared.
    /// </summary>
    void setTiledata(Tiledata td, Collider collider)
    {
        if (collider.transform.tag == "Swamp")
        {
            td.setAsSwamp();
        }
        else
            td.isSwamp                 =   false;
    }

    /// <summary>
    /// Breadth-first flood fill that numbers connected walkable regions. For each unvisited cell it
    /// resets every tile's search state and spreads through the eight neighbours with the symmetric
    /// diffIsBlockable rule. Every cell reached gets the current number in both isolateMap and
    /// isoLayer. A seed that reaches no neighbour uses no number, and a layer counter goes up only
    /// when a fill added something.
    /// </summary>
    internal void makeIsolateMap()
    {
        for (int i = 0; i < isolateMap.Length; i++)
        {
            isolateMap[i]   =   -1;
        }
        int prime_x,prime_y;
        int found           =   0;
        int layer           =   0;
        
        for (prime_x = 0; prime_x < isolateMap.Length; prime_x++)
        {
            bool setNextLayer=   false;

            Tiledata   current_isolateMap=   null;
            current_isolateMap      =   tilemap[prime_x];
            
            // Cells already numbered by an earlier fill are skipped, so each region is flooded
            // once.
            if (current_isolateMap==null || isolateMap[prime_x]>=0)
                continue;

            for (int i = 0; i < maplen; i++)
            {
                if (tilemap[i] != null)
                tilemap[i].resetTileToPathFind();    
            }
            openList    =   new List<Tiledata>();
            Tiledata    child    =   null;

            current_isolateMap.setAddedToOpenList(0, 0, 0, 0);
            openList.Add(current_isolateMap);
            while (openList.Count>0)
            {
                current_isolateMap      =   openList[0];

                int     x2,y2;
                for (int i = 0; i < adjx.Length; i++)
                {
                    x2               =   current_isolateMap.x+adjx[i];
                    y2               =   current_isolateMap.y+adjy[i];

                    if ( x2 < 0 || y2 < 0 || x2 >= mapWidth || y2 >= mapHeight )
                        continue;
                    
                    child   =   getTileByCoord(x2, y2);

                    if (child == null)
                        continue;

                    if (child.state == Tiledata.STATE_CLOSEDLIST)
                        continue;

                    if (child.tileKind == Tiledata.WP_NON_WALKABLE)
                        continue;

                    float   terrainDifference   =   child.tileNum - current_isolateMap.tileNum;
                    // A height step beyond plus or minus 2.25 blocks the move. Next to a ladder it
                    // is still allowed, but only as an orthogonal step (indices 1, 3, 4 and 6).
                    if ( diffIsBlockable(terrainDifference ) )
                    {
                        if (current_isolateMap.isLadder || child.isLadder)
                        {
                            if (i!= 1 && i != 3 && i != 4 && i != 6)
                                continue;
                        }
                        else
                            continue;
                    }

                    // walk by the edges, not cut the corners.
                    float   sTd;
                    // A diagonal is accepted only if both orthogonal cells it passes between exist
                    // and are within the height limit of the target cell. Example: for index 0,
                    // moving to (-1,-1), the cells (0,-1) and (-1,0) are checked.
                    if (i == 0)
                    {
                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[1], current_isolateMap.y+adjy[1]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsBlockable(sTd ) )
                            continue;

                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[3], current_isolateMap.y+adjy[3]);

                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsBlockable(sTd ) )
                            continue;
                    }
                    else if (i == 2)
                    {
                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[1], current_isolateMap.y+adjy[1]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsBlockable(sTd ) )
                            continue;

                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[4], current_isolateMap.y+adjy[4]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsBlockable(sTd ) )
                            continue;
                    }
                    else if (i == 5)
                    {
                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[3], current_isolateMap.y+adjy[3]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsBlockable(sTd ) )
                            continue;

                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[6], current_isolateMap.y+adjy[6]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsBlockable(sTd ) )
                            continue;
                    }
                    else if (i == 7)
                    {
                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[6], current_isolateMap.y+adjy[6]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsBlockable(sTd ) )
                            continue;

                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[4], current_isolateMap.y+adjy[4]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsBlockable(sTd ) )
                            continue;
                    }


                    if (child.state != Tiledata.STATE_OPENLIST)
                    {
                        child.setAddedToOpenList(0,0, current_isolateMap.x,current_isolateMap.y);
                        child.isoLayer          =   layer;
                        current_isolateMap.isoLayer      =   layer;
                        // set next layer.
                        setNextLayer            =   true;
                            
                        openList.Add(child);
                            
                            setIsolateSampleLayer(x2,y2,layer);
                            setIsolateSampleLayer(current_isolateMap.x, current_isolateMap.y, layer);
                        found++;
                    }
                }

                current_isolateMap.setToCloseList();
                openList.Remove(current_isolateMap);

            // remove from current list
            }

            if (setNextLayer)
            {
                layer++;
            }  
        }
        
        // After numbering, the reachability of each region is computed by a separate directed
        // flood.
        for (int i = 0; i < layer; i++)
        {
            isoData[i]  =   new IsoData(i);
            assignIsoMapLinks(i, isoData[i]);
        }
    }

    /// <summary>
    /// Floods from the first cell of the given region using the looser diffIsNotWalkable rule and
    /// zipline jumps. Every other region touched is recorded in isoData as reachable from this one.
    /// Because a climb is limited to 2.25 but a drop may reach 6.1875, region A may reach B without
    /// B reaching A.
    /// </summary>
    private void assignIsoMapLinks(int layer, IsoData isoData)
    {
        if (layer<0)
            return;

        int         startTile   =   -1;
        for (int i = 0; i < isolateMap.Length; i++)
        {
            if (isolateMap[i] == layer)
            {
                startTile   =   i;
                // Setting i past the end stops the search at the first matching cell.
                i           =   isolateMap.Length + 5;
            }
        }

        int     prime_x =   startTile;

        if (startTile < 0)
        {
            Debug.Log("no tile found on layer "+layer);
            return;
        }
        int         prime_y =   0;

            Tiledata   current_isolateMap      =   null;
            current_isolateMap             =   tilemap[prime_x];
                                        

            for (int i = 0; i < maplen; i++)
            {
                if (tilemap[i] != null)
                  tilemap[i].resetTileToPathFind();    
            }
            openList    =   new List<Tiledata>();
            Tiledata    child    =   null;

            current_isolateMap.setAddedToOpenList(0, 0, 0, 0);
            openList.Add(current_isolateMap);
            while (openList.Count>0)
            {
                current_isolateMap      =   openList[0];

                if (current_isolateMap.isoLayer != layer)
                    isoData.addConnectedLayer( current_isolateMap.isoLayer );

                int     x2,y2;
                for (int i = 0; i < adjx.Length; i++)
                {
                    x2               =   current_isolateMap.x+adjx[i];
                    y2               =   current_isolateMap.y+adjy[i];

                    if ( x2 < 0 || y2 < 0 || x2 >= mapWidth || y2 >= mapHeight )
                        continue;
                    
                    child   =   getTileByCoord(x2, y2);

                    if (child == null)
                        continue;

                    if (child.state == Tiledata.STATE_CLOSEDLIST)
                        continue;

                    if (child.tileKind == Tiledata.WP_NON_WALKABLE)
                        continue;

                    float   terrainDifference   =   child.tileNum - current_isolateMap.tileNum;
                    if ( diffIsNotWalkable(terrainDifference ) )
                    {
                        if (current_isolateMap.isLadder || child.isLadder)
                        {
                            if (i!= 1 && i != 3 && i != 4 && i != 6)
                                continue;
                        }
                        else
                            continue;
                    }

                    // walk by the edges, not cut the corners.
                    float   sTd;
                    if (i == 0)
                    {
                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[1], current_isolateMap.y+adjy[1]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsNotWalkable(sTd ) )
                            continue;

                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[3], current_isolateMap.y+adjy[3]);

                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsNotWalkable(sTd ) )
                            continue;
                    }
                    else if (i == 2)
                    {
                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[1], current_isolateMap.y+adjy[1]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsNotWalkable(sTd ) )
                            continue;

                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[4], current_isolateMap.y+adjy[4]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsNotWalkable(sTd ) )
                            continue;
                    }
                    else if (i == 5)
                    {
                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[3], current_isolateMap.y+adjy[3]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsNotWalkable(sTd ) )
                            continue;

                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[6], current_isolateMap.y+adjy[6]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsNotWalkable(sTd ) )
                            continue;
                    }
                    else if (i == 7)
                    {
                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[6], current_isolateMap.y+adjy[6]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsNotWalkable(sTd ) )
                            continue;

                        dtdCheck         =   getTileByCoord(current_isolateMap.x+adjx[4], current_isolateMap.y+adjy[4]);
                        
                        if (dtdCheck == null)
                            continue;

                        sTd             =   child.tileNum - dtdCheck.tileNum;
                        if ( diffIsNotWalkable(sTd ) )
                            continue;
                    }


                    if (child.state != Tiledata.STATE_OPENLIST)
                    {
                        child.setAddedToOpenList(0,0, current_isolateMap.x,current_isolateMap.y);

                        
                        openList.Add(child);

                        if (child.isoLayer != layer)
                            isoData.addConnectedLayer( child.isoLayer );
                    }
                }


                // A zipline links a tile straight to its end tile whatever the distance, so
                // regions joined only by a zipline still count as connected.
                if (current_isolateMap.hasZiplineLock)
                {
                    child           =   current_isolateMap.ziplineEndTile;
                    if (child.state != Tiledata.STATE_OPENLIST && child.state != Tiledata.STATE_CLOSEDLIST)
                    {
                        child.setAddedToOpenList(0,0, current_isolateMap.x,current_isolateMap.y);
                        
                        openList.Add(child);

                        if (child.isoLayer != layer)
                            isoData.addConnectedLayer( child.isoLayer );
                    }
                }

                current_isolateMap.setToCloseList();
                openList.Remove(current_isolateMap);

            // remove from current list
            }
    }

    /// <summary>
    /// Collects terrain-layer descendants into tempAllChilds and sets their pointer to this map,
    /// adding one where needed. It removes pointers from non-terrain descendants. It also goes into
    /// nested TilemapData objects, so the map that samples last owns any shared children.
    /// </summary>
    void RecursivelyGetAllTerrainChild(Transform a)
    {
        foreach (Transform child in a)
        {
            TilemapdataPointer  tdp     =   child.GetComponent<TilemapdataPointer>();
            
            if (child.gameObject.layer == layerTerrain)
            {
                tempAllChilds.Add(child.gameObject);
                
                if (tdp == null)
                {
                    tdp     =   child.gameObject.AddComponent<TilemapdataPointer>();
                }

                tdp.tilemapRef   =   this;
            }
            else if (tdp!=null)
            {
                Destroy(tdp);
            }

            RecursivelyGetAllTerrainChild(child);
        }
    }

    /// <summary>
    /// Adds a pointer only where none exists. It does not go below children that have their own
    /// TilemapData, which leaves nested maps' terrain to those maps.
    /// </summary>
    void PointChildren(Transform a)
    {
        int i=0;
        foreach (Transform child in a)
        {
            bool    notTilemap   =   child.gameObject.GetComponent<TilemapData>() == null;
            if (child.gameObject.layer == layerTerrain && child.GetComponent<TilemapdataPointer>() == null && notTilemap)
            {
                child.gameObject.AddComponent<TilemapdataPointer>();
                child.gameObject.GetComponent<TilemapdataPointer>().tilemapRef    =   this;
            }

            if (notTilemap)
                PointChildren(child);
        }
    }

    private bool tileNonWalkableCondition(Transform colliderTransform)
    {
        if (colliderTransform.tag == "RoadTerrain" || colliderTransform.tag == "NotWalkableTile")
            return true;
        return false;
    }

    /// <summary>
    /// Tiles are grouped by the name of the collider they were sampled from, so separate colliders
    /// with the same name share one group.
    /// </summary>
    void AddToTilegroup(Tiledata td, Collider collider)
    {
        bool addToTileGroup =   false;
        for (int i = 0; i < tileGroups.Count; i++)
        {
            if (tileGroups[i].name == collider.name)
            {
                addToTileGroup  =   true;
                tileGroups[i].add(td);
            }
        }

        if (!addToTileGroup)
        {
            TileGroup    tileGroup   =   new TileGroup();
            tileGroup.add(td);

            tileGroup.name          =   collider.name;

            tileGroups.Add(tileGroup);
        }


    }

    public void initTerrainDataByBounds(GameObject terrain)
    {

    }

    /// <summary>
    /// Clamps out-of-range coordinates to the nearest edge cell instead of failing. Example: (-3,
    /// mapHeight+2) returns the tile at (0, mapHeight-1). Callers that must tell the outside apart
    /// from the edge check bounds themselves first.
    /// </summary>
    Tiledata getTileByCoord(int x, int y)
    {
        if (x >= mapWidth)
            x   =   mapWidth-1;
        else if (x<0)
            x   =   0;
        
        if (y >= mapHeight)
            y   =   mapHeight-1;
        else if (y<0)
            y   =   0;

        return tilemap[y*mapWidth+x];
    }

    /// <summary>
    /// Same clamping as getTileByCoord, but it writes the region number instead of reading a tile.
    /// </summary>
    void setIsolateSampleLayer(int x, int y, int layer)
    {
        if (x >= mapWidth)
            x   =   mapWidth-1;
        else if (x<0)
            x   =   0;
        
        if (y >= mapHeight)
            y   =   mapHeight-1;
        else if (y<0)
            y   =   0;

        isolateMap[y*mapWidth+x]    =   layer;
    }

    /// <summary>
    /// Index of the cell under a local position, without clamping, so positions outside the grid
    /// give indices outside the arrays.
    /// </summary>
    public int getTileCode(Vector3 pos)
    {
        int x    =   getTileX(pos.x);
        int y    =   getTileY(pos.z);
        
        return y*mapWidth+x;
    }

    /// <summary>
    /// Distance from the local origin to the centre of the first column. Example: mapWidth 10,
    /// tileSize 1 gives 10*0.5*1-0.5 = 4.5.
    /// </summary>
    private float getMapHalfWidth()
    {
        float   ftileSpace  =   mapWidth;

        return ftileSpace * 0.5f * tileSize-tileHalf;
    }

    private float getMapHalfHeight()
    {
        float   ftileSpace  =   mapHeight;

        return ftileSpace * 0.5f * tileSize - tileHalf;
    }

    /// <summary>
    /// Local x to column: round(x/tileSize + halfWidth/tileSize). With the 4.5 above, x=-4.5 gives
    /// column 0 and x=4.5 gives column 9. Mathf.Round rounds exact halves to the even number, and
    /// results can fall outside 0..mapWidth-1.
    /// </summary>
    private int getTileX(float posx)
    {
        return (int)Mathf.Round(posx / (tileSize) + getMapHalfWidth() / tileSize);
    }

    private int getTileY(float posy)
    {
        return (int)Mathf.Round(posy / (tileSize) + getMapHalfHeight() / tileSize);
    }

    private void debugGetTileY(float posy)
    {
        Debug.Log("posy: "+posy+" mapheight: "+getMapHalfHeight());
        Debug.Log("posy/ts: "+ (posy/tileSize) + " halfheight/ts: "+ (getMapHalfHeight()/tileSize ) );
        Debug.Log(" pos+halfh: "+( posy/tileSize + getMapHalfHeight()/tileSize ) );
        Debug.Log(" pos+halfh (int): "+(int)Mathf.Round( posy/tileSize + getMapHalfHeight()/tileSize ) );
    }

    /// <summary>
    /// Despite clamping through getTileByCoord, the result can still be null when the clamped cell
    /// has no tile.
    /// </summary>
    public Tiledata getNearestAvailableTileFromLocalPos(Vector3 localPos)
    {
        return getTileByCoord ( getTileX( localPos.x ), getTileY( localPos.z ) );
    }

    public Tiledata getNearestAvailableTile(Vector3 pos)
    {
        pos =   transform.InverseTransformPoint ( pos );
        return getTileByCoord ( getTileX( pos.x ), getTileY( pos.z ) );
    }

    /// <summary>
    /// Same clamping as getTileByCoord, but it reads turretMap, so it returns null for road,
    /// "noTurret" and empty cells.
    /// </summary>
    public Tiledata getNearestTurretTileAtLocalPos(Vector3 pos)
    {
        int x    =   getTileX( pos.x );
        int y    =   getTileY( pos.z );

        if (x >= mapWidth)
            x   =   mapWidth-1;
        else if (x<0)
            x   =   0;
        
        if (y >= mapHeight)
            y   =   mapHeight-1;
        else if (y<0)
            y   =   0;

        return turretMap[y*mapWidth+x];
    }

    public Tiledata getNearestTurretTile(Vector3 pos)
    {
        pos =   transform.InverseTransformPoint(pos);
        return getNearestTurretTileAtLocalPos( pos);
    }

    /// <summary>
    /// Returns a local position: the clamped cell's centre, or the local input point if that cell
    /// is null.
    /// </summary>
    public Vector3 getNearestBoundTile(Vector3 position)
    {
        Vector3     cpos    =   transform.InverseTransformPoint(position);
        Vector2     pv2     =   new Vector2( cpos.x, cpos.z);
        int x    =   getTileX(pv2.x );
        int y    =   getTileY(pv2.y );

        if (x >= mapWidth)
            x   =   mapWidth-1;
        if (x<0)
            x   =   0;
        
        if (y >= mapHeight)
            y   =   mapHeight-1;
        if (y<0)
            y   =   0;

        int h   =   y*mapWidth+x;

        if (tilemap[h] == null)
            return cpos;
        return tilemap[h].vector3;
    }

    void pinPoint(int xp, int yp)
    {
        if (debugTiledata)
        {
            int p       =   getListIndex(xp, yp);
            pinPoints[p].transform.Translate(0,0,0);
            pinPoints[p].transform.localScale   +=  new Vector3(0.5f,0.5f,0.5f);
        }
    }

    void dirtyPathFix(List<Tiledata> path)
    {
        for (int i = 0; i < path.Count; i++)
        {
            path[i].dirtyFix(mapWidth/2,0,mapHeight/2); 
        }
    }

    public Vector3 getTilemapTilePos(Vector3 pos)
    {
        Tiledata    td  =   getTileByCoord(getTileX(pos.x),getTileY(pos.z));

        if (td == null)
            return pos;
        return td.vector3;
    }
    /// <summary>
    /// Returns 9999 only when the clamped cell is null. Points outside the grid return the edge
    /// cell's height.
    /// </summary>
    public float getTilemapTileY(Vector3 pos)
    {
        Tiledata    td  =   getTileByCoord(getTileX(pos.x),getTileY(pos.z));

        if (td == null)
            return 9999;
        else
            return td.vector3.y;

    }
    /// <summary>
    /// Converts both positions into this map's local space before separating, because
    /// separateFromTilemap works in local coordinates.
    /// </summary>
    public void separateFromTilemapGlobal(GameObject obj, Vector3 lastPos, Vector3 currentPos, float objSize)
    {
        lastPos     =   transform.InverseTransformPoint(lastPos);
        currentPos  =   transform.InverseTransformPoint(currentPos);
        separateFromTilemap(obj,lastPos,currentPos,objSize);
    }

    /// <summary>
    /// BLOCK offset direction calculations
    /// </summary>
    public void separateFromTilemap(GameObject obj, Vector3 lastPos, Vector3 currentPos, float objSize)
    {
        // The object is treated as a square of side objSize. Each of its four corners is tested
        // for a blocked move from lastPos, and each blocked corner pushes the object out of that
        // tile along the axis of least overlap.
        float BorderPosition    =   objSize*0.5f;

        Vector3[]   v3s         =  {
                                            new Vector3(-BorderPosition,0,BorderPosition),
                                            new Vector3(BorderPosition,0,BorderPosition),
                                            new Vector3(BorderPosition,0,-BorderPosition),
                                            new Vector3(-BorderPosition,0,-BorderPosition)
                                        };

        for (int p = 0; p < v3s.Length; p++)
        {
            if ( isBlock( lastPos, currentPos+v3s[p] ,false))
            {
                r1.getVec3( currentPos);
                r1.width    =   objSize;
                r1.height   =   objSize;
                r2          =   getTileRectAt(currentPos + v3s[p]);
            
                float   difx    =   Mathf.Abs(r2.x - r1.x);
                float   difz    =   Mathf.Abs(r2.z - r1.z);
                // Overlap exists when the centres are closer than half the object plus half a
                // tile. Example: objSize 1 and tileSize 1 give a limit of 1. With difx 0.7 and
                // difz 0.2, the overlaps are x=0.3 and z=0.8, so the object is pushed 0.3 along x,
                // away from the tile.
                bool    xhit    =   difx < BorderPosition + tileHalf;
                bool    zhit    =   difz < BorderPosition + tileHalf;

                if ( xhit && zhit )
                {
                    float   x    =   (BorderPosition + tileHalf) - difx;
                    float   z    =   (BorderPosition + tileHalf) - difz;

                    Vector3 npos    =   obj.transform.localPosition;
                    if (x < z)
                    {
                        if (r2.x > r1.x)
                            npos.x  -=  x;
                        else
                            npos.x  +=   x;
                    }
                    else if (x > z)
                    {
                        if (r2.z > r1.z)
                            npos.z  -=  z;
                        else
                            npos.z  +=   z;
                    }
                    else
                    {
                        if (r2.z > r1.z)
                            npos.z  -=  z;
                        else
                            npos.z  +=   z;

                        if (r2.x > r1.x)
                            npos.x  -=  x;
                        else
                            npos.x  +=   x;
                    }

                    // The push is applied to obj's localPosition straight away, so later corners
                    // add their own pushes. r1 stays at the original currentPos for all four
                    // corners.
                    obj.transform.localPosition   =   npos;
                }
            }
        }
    }

    /// <summary>
    /// When the hit lies below the height stored for its cell, it returns a world point one
    /// tileSize from the tile centre toward the main camera, flattened to the horizontal. Otherwise
    /// it returns the hit point unchanged.
    /// </summary>
    internal Vector3 getTilePosFromHit(RaycastHit hit)
    {
        Vector3     lpv3    =   transform.InverseTransformPoint(hit.point);

        Tiledata tseek      =   getTileByCoord(getTileX(lpv3.x), getTileY(lpv3.z));

        if (tseek != null && lpv3.y < tseek.vector3.y)
        {
            lpv3.y  =   tseek.vector3.y;
            RU.drawLine(transform.TransformPoint(lpv3),Color.red);
            Vector3     offsetCamYo =   -Camera.main.transform.forward;
            offsetCamYo.y   =   0;
            offsetCamYo.Normalize();
            Vector3     loccyo      =   transform.TransformPoint(tseek.vector3)+offsetCamYo * tileSize;
            Debug.DrawLine(transform.TransformPoint(tseek.vector3),loccyo,Color.blue);
            RU.drawLine(loccyo,Color.green);
            return loccyo;
        }

        return hit.point;
    }

    /// <summary>
    /// Same corner separation as separateFromTilemap, but nothing is moved. It takes world points
    /// and returns the corrected position in world space, with all pushes added into cp.
    /// </summary>
    public Vector3 separatePositionFromTilemap(Vector3 lastPos, Vector3 currentPos, float objSize)
    {
        float BorderPosition    =   objSize*0.5f;
        
        
            Vector3[]   v3s         =  {
                                            new Vector3(-BorderPosition,0,BorderPosition),
                                            new Vector3(BorderPosition,0,BorderPosition),
                                            new Vector3(BorderPosition,0,-BorderPosition),
                                            new Vector3(-BorderPosition,0,-BorderPosition)
                                        };

            lastPos     =   transform.InverseTransformPoint(lastPos);
            currentPos  =   transform.InverseTransformPoint(currentPos);

            bool    b;
            Vector3     cp  =   currentPos;
            for (int p = 0; p < v3s.Length; p++)
            {
                if (  isBlock(lastPos, currentPos+v3s[p] ,false ))
            {
                r1.getVec3( currentPos);
                r1.width    =   objSize;
                r1.height   =   objSize;
                r2          =   getTileRectAt(currentPos + v3s[p]);
                                
                float   difx    =   Mathf.Abs(r2.x - r1.x);
                float   difz    =   Mathf.Abs(r2.z - r1.z);
                bool    xhit    =   difx < BorderPosition + tileHalf;
                bool    zhit    =   difz < BorderPosition + tileHalf;

                if ( xhit && zhit )
                {
                    float   x    =   (BorderPosition + tileHalf) - difx;
                    float   z    =   (BorderPosition + tileHalf) - difz;

                    Vector3 npos    =   cp;
                    if (x < z)
                    {
                        if (r2.x > r1.x)
                            npos.x  -=  x;
                        else
                            npos.x  +=   x;
                    }
                    else if (x > z)
                    {
                        if (r2.z > r1.z)
                            npos.z  -=  z;
                        else
                            npos.z  +=   z;
                    }
                    else
                    {
                        if (r2.z > r1.z)
                            npos.z  -=  z;
                        else
                            npos.z  +=   z;

                        if (r2.x > r1.x)
                            npos.x  -=  x;
                        else
                            npos.x  +=   x;
                    }

                    cp  =   npos;
                }
            }
            

            
            }
            
            return transform.TransformPoint(cp);
    }

    private void drawLocalRect(Rect3d r)
    {
        drawLocalRect(r,Color.gray);            
    }

    private void drawLocalRect(Rect3d r, Color c)
    {
        drawLocalRect(r,c,0.001f);            
    }

    /// <summary>
    /// Draws the rectangle as a square of side width around its centre, at its y, and marks two
    /// opposite corners with crosses.
    /// </summary>
    private void drawLocalRect(Rect3d r, Color c, float time)
    {            
        float   hw  =   r.width*0.5f;
        Vector3 v3  =   new Vector3(r.x-hw,r.y, r.z+hw);
        Vector3 v31 =   new Vector3(r.x+hw,r.y, r.z+hw);

        v3  =   transform.TransformPoint(v3);
        v31 =   transform.TransformPoint(v31);

        Debug.DrawLine(v3,v31,c,time);

        v3  =   new Vector3(r.x+hw,r.y, r.z-hw);
        v3  =   transform.TransformPoint(v3);
        Debug.DrawLine(v31,v3,c,time);

        v31 =   new Vector3(r.x-hw,r.y, r.z-hw);
        v31 =   transform.TransformPoint(v31);
        Debug.DrawLine(v3,v31,c,time);

        v3  =   new Vector3(r.x-hw,r.y, r.z+hw);
        v3  =   transform.TransformPoint(v3);
        Debug.DrawLine(v3,v31,c,time);

        Duty.drawX(v3,Color.green);
        Duty.drawX(v31,Color.cyan);
    }

    /// <summary>
    /// Returns the shared rt field, filled with the rectangle of the cell under local point p. For
    /// cells outside the grid or with no tile, it uses the grid-computed centre with y 0. Otherwise
    /// it uses the tile's x and z with p's y. Callers must read the result before the next call
    /// overwrites it.
    /// </summary>
    public Rect3d getTileRectAt(Vector3 p)
    {
        int     x    =   getTileX(p.x );
        int     y    =   getTileY(p.z );
        rectTile   =   getTileByCoord(x,y);

        bool    isOutside   =   false;

        // Bounds are tested on the unclamped indices, while rectTile came from the clamped lookup.
        // So an outside point still gets a rectangle at its own grid position rather than at the
        // edge tile.
        if (x >= mapWidth)
        {
            isOutside   =   true;
        }
        else if (x<0)
        {
            isOutside   =   true;
        }
                
        if (y >= mapHeight)
        {
            isOutside   =   true;
        }
        else if (y<0)
        {
            isOutside   =   true;
        }


        if (isOutside || rectTile==null)
        {
            rt.x   =   x*tileSize - offsetX;
            rt.z   =   y*tileSize - offsetY;
            rt.y   =   0;

            rt.width    =   tileSize;
            rt.height   =   tileSize;

            return rt;
        }
        else
        {
            p.x     =   rectTile.vector3.x;
            p.z     =   rectTile.vector3.z;

            rt.x   =   p.x;
            rt.y   =   p.y;
            rt.z   =   p.z;
            
            rt.width    =   tileSize;
            rt.height   =   tileSize;
            
            return  rt;
        }
    }

    public bool isBlock(Vector3 position, Vector3 position2)
    {
        return  isBlock(position,position2,true);
    }

    /// <summary>
    /// A move is blocked when the start cell is missing, the destination cell is outside the grid
    /// or missing, or isBlock(Tiledata,Tiledata) refuses the pair. The destination is
    /// bounds-checked before lookup so it is not clamped onto an edge tile.
    /// </summary>
    public bool isBlock(Vector3 position, Vector3 position2, bool fromGlobal)
    {
        if (fromGlobal)
        {
            position    =   transform.InverseTransformPoint(position);
            Debug.DrawLine(position2,position2+Vector3.up*50,Color.yellow);
            position2    =   transform.InverseTransformPoint(position2);
        }

        tdb0              =   getTileByCoord( getTileX(position.x),getTileY(position.z) );
        if (tdb0==null)
            return  true;
                
        int     xx      =   getTileX(position2.x);
        int     yy      =   getTileY(position2.z);
        
        if (xx >= mapWidth)            return  true;
        if (xx < 0)                     return  true;
        if (yy >= mapHeight)           return  true;
        if (yy < 0)                     return  true;
        
        tdb                 =       getTileByCoord(xx,yy);

        if (tdb==null)
            return true;
        
        bool    blocks    =   isBlock(tdb0,tdb);

        if (blocks)
        {
            Vector3 posGlobal   =   transform.TransformPoint(position);
        
            Debug.DrawLine(posGlobal,posGlobal+Vector3.up*5,RU.cyan(0.25f));

            posGlobal   =   transform.TransformPoint(position2);
        
            Debug.DrawLine(posGlobal,posGlobal+Vector3.up*5,RU.cyan(1));

            drawTile(tdb0,RU.cyan(0.25f),1,false);
            drawTile(tdb,RU.cyan(1),1,false);
        }

        return  blocks;
    }

    public bool posIsOutOfTilemapBounds(Vector3 localPos)
    {        
        int     xx      =   getTileX(localPos.x);
        int     yy      =   getTileY(localPos.z);
        
        if (xx >= mapWidth)            return  true;
        if (xx < 0)                     return  true;
        if (yy >= mapHeight)           return  true;
        if (yy < 0)                     return  true;

        return  false;
    }

    /// <summary>
    /// Tests a move whose destination lies on tilemap2, converting it from tilemap1-local to
    /// tilemap2-local through world space. If the move is allowed and pos1 is already outside this
    /// map, the soldier is planted on tilemap2 at once. Otherwise the boid is flagged to jump there
    /// later. A false return means the move may go ahead.
    /// </summary>
    public bool outerTileIsBlock(Vector3 pos1, Vector3 pos2, TilemapData tilemap1, TilemapData tilemap2, GameObject soldier, TilemapBoid boid)
    {
        pos2                        =   tilemap1.transform.TransformPoint(pos2);
        Vector3            globalPos2        =   pos2;
        pos2         =       tilemap2.transform.InverseTransformPoint(pos2);

        // fora do mapa
        if ( tilemap2.posIsOutOfTilemapBounds(pos2) )
            return true;

        Tiledata    tile2       =   tilemap2.getTileByCoord( tilemap2.getTileX(pos2.x),tilemap2.getTileY(pos2.z) );
        if (tile2==null)
            return  true;

        Tiledata    tile1       =   getTileByCoord( getTileX(pos1.x),getTileY(pos1.z) );
        if (tile1==null)
            return  true;

        

        drawTile(tile1,Color.white,1,false);
        tilemap2.drawTile(tile2,Color.black,1,false);

        Vector3 gpos                =   tilemap2.transform.TransformPoint(pos2);

        Debug.DrawLine(globalPos2,globalPos2+Vector3.down*5,Color.green);
        Debug.DrawLine(globalPos2,globalPos2+Vector3.up*5,Color.black);

        bool        blocks      =   isBlock(tile1 , tile2);

        if (!blocks)
        {
            if (posIsOutOfTilemapBounds(pos1))
            {
                tilemap2.plantSoldierOnBoid ( soldier.GetComponent<BaseSoldier>() );
            }
            else
            {
                boid.jumpTilemap    =   true;
                boid.tilemapToJump  =   tilemap2;
            }
            
            return false;
        }
        
        return blocks;
    }

    /// <summary>
    /// Symmetric test: blocked if either tile is non-walkable or the tileNum difference is beyond
    /// plus or minus 2.25.
    /// </summary>
    public bool isBlock (Tiledata    tile1,Tiledata    tile2)
    {
        float   ttd         =   tile2.tileNum - tile1.tileNum;

        if (tile1.tileKind == Tiledata.WP_NON_WALKABLE || tile2.tileKind == Tiledata.WP_NON_WALKABLE)
            return true;

        return diffIsBlockable(ttd);
    }

    /// <summary>
    /// Returns false only for a difference from 0 up to, but not including, 6.1875 between two
    /// walkable tiles. Any negative difference, or one of 6.1875 or more, returns true, and a
    /// non-walkable tile on either side returns false.
    /// </summary>
    public bool tileIsJumpable (Tiledata t1, Tiledata t2)
    {
        float td    =   t2.tileNum - t1.tileNum;

        if (t1.tileKind == Tiledata.WP_NON_WALKABLE || t2.tileKind == Tiledata.WP_NON_WALKABLE)
            return false;

        return !(td >=0 && td < maxTerrainDifferenceForPath * jumpDownRatio );
    }

    /// <summary>
    /// Symmetric limit. With the default of 2.25, both +3 and -3 block.
    /// </summary>
    bool diffIsBlockable(float terrainDifference)
    {
        if ( terrainDifference < -maxTerrainDifferenceForPath || terrainDifference> maxTerrainDifferenceForPath)
                return true;
        return false;
    }

    /// <summary>
    /// Asymmetric limit. With the defaults, a difference above +2.25 or below -6.1875 blocks, so -5
    /// passes but +3 does not.
    /// </summary>
    internal bool diffIsNotWalkable(float terrainDifference)
    {
        if ( terrainDifference> maxTerrainDifferenceForPath || terrainDifference < maxTerrainDifferenceForPath*-jumpDownRatio)
                return true;
        return false;
    }

    /// <summary>
    /// The offset is in local units from the tile's centre. A null target cell counts as a block.
    /// </summary>
    public bool isBlock (Tiledata    tile1, Vector3 offset)
    {
        Tiledata    tile2   =   getTileAtLocalPos(tile1.vector3 + offset);
        
        if (tile2==null)
            return true;

        return isBlock(tile1,tile2);
    }

    


    public bool isBlockAtLocalPos (Tiledata tile1, Vector3 localPos)
    {
        Tiledata    tile2   =   getTileAtLocalPos(localPos);

        if (tile2==null)
            return true;

        return isBlock(tile1,tile2);
    }

    /// <summary>
    /// Returns the tile's walk direction rotated into world space, or the zero vector if the cell
    /// is missing or has no walk data.
    /// </summary>
    public Vector3 getTileDirection(Vector3 pos)
    {
        pos =    transform.InverseTransformPoint(pos);
        tdb0      =       getTileByCoord( getTileX(pos.x),getTileY(pos.z));

        if (tdb0==null)
            return new Vector3();

        if (tdb0.useWalkData)
        {
            return transform.TransformDirection(tdb0.walkDirection);
        }
        return new Vector3();
    }

    /// <summary>
    /// Returns 1 for goForward, -1 for goReverse and 0 in every other case, including tiles without
    /// walk data.
    /// </summary>
    public float getTileOrientation(Vector3 pos)
    {
        pos =    transform.InverseTransformPoint(pos);
        tdb0      =       getTileByCoord( getTileX(pos.x),getTileY(pos.z));

        if (tdb0==null)
            return 0;

        if (tdb0.useWalkData)
        {
            if (tdb0.goForward)
                return 1;
            if (tdb0.goReverse)
                return -1;
        }
        else
        {
            return 0;
        }

        return 0;
    }

    public Tiledata getTileAt(Vector3 globalPos)
    {
        return getTileAtLocalPos(globalToLocal(globalPos));
    }
    public Tiledata getTileAtLocalPos(Vector3 localPos)
    {
        return getTileByCoord ( getTileX( localPos.x ), getTileY( localPos.z ) );
    }

    internal void showGLTileOn(Vector3 p)
    {
        Vector3     lpv3    =   globalToLocal(p);
        
        drawGLTile(getTileByCoord ( getTileX( lpv3.x ), getTileY( lpv3.z ) ));
    }

    internal List<Tiledata> getPath (Vector3 origin,Vector3 target)
    {
        return getPath(origin, target,true,true);
    }

    /// <summary>
    /// A* over the eight-neighbour grid in local coordinates. Costs are 10 for orthogonal steps and
    /// 14 for diagonal ones, and the heuristic is 10 times the Manhattan distance. The returned
    /// list runs from the target back to the origin: index 0 is the goal and the last entry is the
    /// start. It returns null if either end is missing, has no region, or its region cannot reach
    /// the other's.
    /// </summary>
    internal List<Tiledata> getPath (Vector3 origin,Vector3 target, bool cleanPath, bool dirtyJustThePath)
    {
        tBeg.getPoint(getTileX(origin.x),getTileY(origin.z));
        tEnd.getPoint(getTileX(target.x),getTileY(target.z));

        // Start and goal in the same cell returns that one tile twice. Callers can then always
        // read a first and a last entry.
        if (tBeg.x == tEnd.x && tBeg.y == tEnd.y)
        {
            List<Tiledata>  flp =   new List<Tiledata>();
            flp.Add( getTileByCoord(tBeg.x,tBeg.y) );
            flp.Add( getTileByCoord(tBeg.x,tBeg.y) );
            return flp;
        }

        // Every tile's search state is reset before each search, so a search costs at least one
        // pass over the whole grid.
        for (int i = 0; i < maplen; i++)
        {
            if (tilemap[i]!=null)
              tilemap[i].resetTileToPathFind();
        }

        openList    =   new List<Tiledata>();
        closedList  =   new List<Tiledata>();

        Tiledata    current         =   null;
        Tiledata    child           =   null;

        current       =   getTileByCoord(tBeg.x,tBeg.y);

        if (current == null)
        {
            return null; // MKNOT POSSIBLE: SOMEONE IS IN AIR!
        }

        Tiledata    end =   getTileByCoord(tEnd.x,tEnd.y);

        if (end == null)
        {
            return null;
        }

        if (current.isoLayer<0 || end.isoLayer<0)
            return null;

        // Uses the reachability computed by assignIsoMapLinks, so a goal with no route fails here
        // without running the search.
        if ( !isoData[current.isoLayer].isConnectedTo( end.isoLayer )  )
        {
            return null;
        }

        current.setAddedToOpenList(0, 0, 0, 0);
        
        openList.Add(current);

        while (openList.Count>0)
        {
            // Linear scan for the open tile with the lowest F below 5000. If every F is 5000 or
            // more, sval stays 0 and the first open tile is taken.
            int     raise   =   5000;
            int     sval    =   0;
            
            for (int i = 0; i < openList.Count; i++)
            {
                if (openList[i].F < raise)
                {
                    raise   =   openList[i].F;
                    sval    =   i;
                }
            }
           
            current             =   openList[sval];

            int     x2,y2;
            for (int i = 0; i < adjx.Length; i++)
            {
                x2               =   current.x+adjx[i];
                y2               =   current.y+adjy[i];

                if ( x2 < 0 || y2 < 0 || x2 >= mapWidth || y2 >= mapHeight )
                    continue;
                
                child   =   getTileByCoord(x2, y2);

                if (child == null || !child.isWalkable())
                    continue;

                if (child.state == Tiledata.STATE_CLOSEDLIST)
                    continue;

                float   terrainDifference   =   child.tileNum - current.tileNum;
                // Climbs above 2.25 or drops beyond -6.1875 are refused unless a ladder is
                // involved and the step is orthogonal.
                if ( diffIsNotWalkable(terrainDifference ) )
                {
                    if (current.isLadder || child.isLadder)
                    {
                        if (i!= 1 && i != 3 && i != 4 && i != 6)
                            continue;
                    }
                    else
                        continue;
                }

                // walk by the edges, not cut the corners.
                float   sTd;
                // Diagonals need both flanking orthogonal cells to exist and to be passable toward
                // the target. This keeps paths from cutting across corners of raised ground.
                if (i == 0)
                {
                    dtdCheck        =   getTileByCoord(current.x+adjx[1], current.y+adjy[1]);

                    if (dtdCheck == null)
                        continue;

                    sTd             =   child.tileNum - dtdCheck.tileNum;
                    if ( diffIsNotWalkable(sTd ) )
                        continue;

                    dtdCheck        =   getTileByCoord(current.x+adjx[3], current.y+adjy[3]);
                    
                    if (dtdCheck == null)
                        continue;

                    sTd             =   child.tileNum - dtdCheck.tileNum;
                    if ( diffIsNotWalkable(sTd ) )
                        continue;
                }
                else if (i == 2)
                {
                    dtdCheck        =   getTileByCoord(current.x+adjx[1], current.y+adjy[1]);

                    if (dtdCheck == null)
                        continue;

                    sTd             =   child.tileNum - dtdCheck.tileNum;
                    if ( diffIsNotWalkable(sTd ) )
                        continue;

                    dtdCheck        =   getTileByCoord(current.x+adjx[4], current.y+adjy[4]);
                    
                    if (dtdCheck == null)
                        continue;

                    sTd             =   child.tileNum - dtdCheck.tileNum;
                    if ( diffIsNotWalkable(sTd ) )
                        continue;
                }
                else if (i == 5)
                {
                    dtdCheck          =   getTileByCoord(current.x+adjx[3], current.y+adjy[3]);
                    
                    if (dtdCheck == null)
                        continue;

                    sTd             =   child.tileNum - dtdCheck.tileNum;
                    if ( diffIsNotWalkable(sTd ) )
                        continue;

                    dtdCheck        =   getTileByCoord(current.x+adjx[6], current.y+adjy[6]);
                    
                    if (dtdCheck == null)
                        continue;

                    sTd             =   child.tileNum - dtdCheck.tileNum;
                    if ( diffIsNotWalkable(sTd ) )
                        continue;
                }
                else if (i == 7)
                {
                    dtdCheck          =   getTileByCoord(current.x+adjx[6], current.y+adjy[6]);
                    
                    if (dtdCheck == null)
                        continue;

                    sTd             =   child.tileNum - dtdCheck.tileNum;
                    if ( diffIsNotWalkable(sTd ) )
                        continue;

                    dtdCheck        =   getTileByCoord(current.x+adjx[4], current.y+adjy[4]);
                    
                    if (dtdCheck == null)
                        continue;

                    sTd             =   child.tileNum - dtdCheck.tileNum;
                    if ( diffIsNotWalkable(sTd ) )
                        continue;
                }

                // A tile already open is re-parented only when the new route is cheaper. Its
                // heuristic is recomputed even though the goal has not changed.
                if (child.state == Tiledata.STATE_OPENLIST)
                {
                    int newG   =   current.G + adjG[i];
                    if (newG < child.G)
                    {
                        int newH    =   (Mathf.Abs(child.x-tEnd.x)+Mathf.Abs(child.y-tEnd.y))*10;
                        child.setAddedToOpenList(newG, newH, current.x,current.y);
                    }
                }
                else
                {
                    int newG        =   current.G  + adjG[i];
                    int newH        =   (Mathf.Abs(child.x-tEnd.x)+Mathf.Abs(child.y-tEnd.y))*10;
                    child.setAddedToOpenList(newG,newH, current.x,current.y);
                    openList.Add(child);
                }
            }

            // A zipline adds its end tile once. The added cost is the Manhattan distance divided
            // by 10 in integer maths, so a jump of 25 cells adds 2 and one under 10 cells adds 0.
            if (current.hasZiplineLock)
            {
                child           =   current.ziplineEndTile;
                if (child.state != Tiledata.STATE_OPENLIST && child.state != Tiledata.STATE_CLOSEDLIST)
                {
                    int     total   =   current.G  + (Mathf.Abs(child.x-current.x)+Mathf.Abs(child.y-current.y))/10;
                    int h   = (Mathf.Abs(child.x-tEnd.x)+Mathf.Abs(child.y-tEnd.y))*10;
                    child.setAddedToOpenList(total, h, current.x,current.y);
                    
                    openList.Add(child);
                }
            }

            current.setToCloseList();
            openList.Remove(current);

            // remove from current list
            if (tEnd.x == current.x && tEnd.y == current.y)
            {
                List<Tiledata>   pth   =   new List<Tiledata>();
                pth.Add(current);
                // Follows the parent cells back from the goal, for at most maplen+1 steps. If the
                // start is never reached, the method returns null.
                for (int i = 0; i <= maplen; i++)
                {
                    current =   getTileByCoord(current.px,current.py);
                    pth.Add(current);

                    if (tBeg.x == current.x && tBeg.y == current.y)
                    {
                        // Compares each step's direction with the next one, walking from the
                        // origin end of the list toward the goal, and removes a middle tile where
                        // both directions match and the zipline conditions on that tile and the
                        // next one hold.
                        if (cleanPath)
                        {
                            tOlddir =   pth[pth.Count-2].vector3-pth[pth.Count-1].vector3;
                            for (int j = pth.Count-2; j > 0; j--)
                            {
                                tdir    =   pth[j-1].vector3-pth[j].vector3;
                                tdir.Normalize();
                                if (tOlddir == tdir && !pth[j].hasZiplineLock && pth[j-1].hasZiplineLock)
                                {
                                    pth.RemoveAt(j);
                                }
                                tOlddir =   tdir;
                            }
                        }

                        if (debugPathdata)
                        {
                            renderPathOnDebug(pth);
                        }
                        return pth;
                    }
                }

                return null;
            }
        }

        return null;
    }

    void renderPathOnDebug(List<Tiledata>    path)
    {
        drawPath(path);
    }

    internal void pinDebugLocal(GameObject currentSoldier, Vector3 pos)
    {
        currentSoldier.transform.localPosition  =   transform.InverseTransformPoint(pos);
    }

    /// <summary>
    /// Draws the goal, index 0, in red, the origin, the last entry, in blue, and the rest in green,
    /// each for pathDrawTime seconds.
    /// </summary>
    void drawPath(List<Tiledata>  path)
    {
        for (int i = 0; i < path.Count; i++)
        {
            if (i==0)
            {
                drawTile(path[i],Color.red,pathDrawTime,true);
            }
            else if (i == path.Count-1)
            {
                drawTile(path[i],Color.blue,pathDrawTime,true);
            }
            else
            {
                drawTile(path[i],Color.green,pathDrawTime,true);
            }
        }
    }



    internal Vector3 globalToLocal(Vector3 v)
    {
        return transform.InverseTransformPoint(v);
    }

    /// <summary>
    /// Fills the effect's three tile rings around tce.firstTile. Lookups are clamped, so near the
    /// grid edge several entries can be the same edge tile, and entries can be null where cells are
    /// empty.
    /// </summary>
    internal void fillTCEData(TileCircularEffect tce)
    {
        for (int i = 0; i < tiles1x.Length; i++)
        {
            int x   =   tce.firstTile.x+tiles1x[i];
            int y   =   tce.firstTile.y+tiles1y[i];

            tce.tiles1[i]   =   getTileByCoord(x,y);
        }

        for (int i = 0; i < tiles2x.Length; i++)
        {
            int x   =   tce.firstTile.x+tiles2x[i];
            int y   =   tce.firstTile.y+tiles2y[i];

            tce.tiles2[i]   =   getTileByCoord(x,y);
        }

        for (int i = 0; i < tiles3x.Length; i++)
        {
            int x   =   tce.firstTile.x+tiles3x[i];
            int y   =   tce.firstTile.y+tiles3y[i];

            tce.tiles3[i]   =   getTileByCoord(x,y);
        }
    }

    internal bool hasLinkWith(TilemapData tilemap2)
    {
        if ( linkedMaps.Contains(tilemap2 ) )
            return true;
        return false;
    }

    /// <summary>
    /// Records the link on both maps. Calling it twice adds the other map twice to each list.
    /// </summary>
    internal void linkTilemap(TilemapData tm2)
    {
        hasLinkedTilemap            =   true;
        tm2.hasLinkedTilemap        =   true;

        linkedMaps.Add(tm2);
        tm2.linkedMaps.Add(this);
    }

    /// <summary>
    /// Asks the link point at index i about tilemap2. i must be below getLinkNum().
    /// </summary>
    internal bool hasLinkWith(TilemapData tilemap2, int i)
    {
        return linkedMapsLinkPoints[i].hasLinkWith(tilemap2);
    }

    internal int getLinkNum()
    {
        return linkedMapsLinkPoints.Count;
    }

    internal Vector3 getFinalJumpPos(Vector3 from, TilemapData tilemap2, int i)
    {
        return linkedMapsLinkPoints[i].getCloserHit(tilemap2, from);
    }

    internal Vector3 getLinkPos(Vector3 from, TilemapData tilemap2, int index)
    {
        return linkedMapsLinkPoints[index].getCloserHit(this,from);
    }

    Tiledata testTileAt(Vector3 localSpace)
    {
        return getTileAt(transform.TransformPoint(localSpace));
    }

    internal Vector3 getNearestWalkableTile(Vector3 glp)
    {
        return getNearestWalkableTile(glp,false);
    }

    /// <summary>
    /// Looks at the cells one local unit away in +x, -x, +z and -z, and picks the one whose height
    /// is closest to the query point's height. It returns that tile's local position, or the zero
    /// vector when all four are null. One local unit equals one cell only when tileSize is 1.
    /// </summary>
    internal Vector3 getNearestWalkableTile(Vector3 glp, bool debug)
    {
        Vector3     localPoint   =   globalToLocal(glp);

        localPoint.x   ++;
        neighbourTiles[0]           =   getTileAtLocalPos(localPoint);
        localPoint.x    -=  2;
        neighbourTiles[1]           =   getTileAtLocalPos(localPoint);
        localPoint.x    +=  1;
        localPoint.z    +=  1;
        neighbourTiles[2]           =   getTileAtLocalPos(localPoint);
        localPoint.z    -=  2;
        neighbourTiles[3]           =   getTileAtLocalPos(localPoint);

        
        Vector3     final       =   Vector3.zero;
        float       closest     =   999;
        
        for (int i = 0; i < neighbourTiles.Length; i++)
        {
            if (neighbourTiles[i] == null)
                continue;

            float   dis         =   Mathf.Abs(localPoint.y-neighbourTiles[i].vector3.y);

            if (dis < closest)
            {
                closest         =   dis;
                final           =   neighbourTiles[i].vector3;
            }
        }

        return final;
    }

    /// <summary>
    /// Clears only this map's side. Maps it was linked to keep this one in their linkedMaps.
    /// </summary>
    internal void unlinkTilemaps()
    {
        linkedMaps                  =   new List<TilemapData>();
        linkedMapsLinkPoints        =   new List<TilemapJumpLink>();
        hasLinkedTilemap            =   false;
    }
}
