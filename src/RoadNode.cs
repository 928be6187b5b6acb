/*
 * A road junction tile with four exit slots: 0 forward, 1 back, 2 right and 3 left of the node's
 * transform. Each slot records the node at the other end, in roadsOut when this node started the
 * connection or in roadsIn when it ended it, plus the RoadNodeConnection object. tryToConnect
 * creates connections, and each change re-picks which nodeTiles child is shown to match the
 * occupied slots. Moving a node in the editor refreshes its connections. Texture scrolling comes
 * in from connections at most once per frame, and resetDistribution must create the patrol list
 * before patrols are added.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadNode : MonoBehaviour {
    public enum TerrainKind {
        Ground,
        Water,
        Swamp
    }

    public GameObject RoadNodeConnectionPrefab;
    /// <summary>
    /// Because the list is static, it holds every node that has run Awake, even across scene loads,
    /// until clear() empties it.
    /// </summary>
    public static List<RoadNode> roadNodes = new List<RoadNode>();
    /// <summary>
    /// Editor drag state shared by all nodes; onDragEditorCodeDir is the slot being dragged from,
    /// and both tryToConnect and OnDrawGizmos read it.
    /// </summary>
    public static bool onDragEditor = false;
    public static int onDragEditorCodeDir = 0;

    /// <summary>
    /// All three arrays are indexed by slot 0..3, and one index across roadsOut, roadsIn and
    /// roadLines describes one connection.
    /// </summary>
    public RoadNode[] roadsOut = new RoadNode[4];
    public RoadNode[] roadsIn = new RoadNode[4];
    public RoadNodeConnection[] roadLines = new RoadNodeConnection[4];
    public bool[] hasLine = new bool[4];

    void Awake() {
        roadNodes.Add(this);

        if (terrainKind == TerrainKind.Water) {
            gameObject.layer = LayerData.layerWater;
            isWater = true;
        } else if (terrainKind == TerrainKind.Swamp) {
            gameObject.layer = LayerData.layerSwamp;
        }

        refreshRoads();
    }

    public float getNodeTileSize() {
        return transform.localScale.x * 2f;
    }

    /// <summary>
    /// Picks one of the non-null connections using RU.Range over the list count.
    /// </summary>
    internal RoadNodeConnection getRandomConnectedNode() {
        List<RoadNodeConnection> list = new List<RoadNodeConnection>();

        for (int i = 0; i < roadLines.Length; i++) {
            if (roadLines[i] != null) {
                list.Add(roadLines[i]);
            }
        }

        return list[RU.Range(0, list.Count)];
    }

    /// <summary>
    /// Scrolls the texture of the shown tile's renderers by mov. movLock is cleared in LateUpdate
    /// and lets only the first call in each frame through, so a node reached by several connections
    /// scrolls once. The renderers come from the last active tile found on the first call and are
    /// cached after that.
    /// </summary>
    internal void updateUvMovement(float mov) {
        if (movLock) {
            return;
        }
        movLock = true;

        if (!tileChildsFound) {
            for (int i = 0; i < nodeTiles.Length; i++) {
                if (nodeTiles[i].activeSelf) {
                    usedTileIndex = i;
                }
            }

            tileChildsFound = true;
            rendererTileChilds =
                nodeTiles[usedTileIndex].GetComponentsInChildren<Renderer>();
        }
        foreach (Renderer rend in rendererTileChilds) {
            var offs = rend.material.mainTextureOffset;
            offs.y += mov;
            rend.material.mainTextureOffset = offs;
            rend.material.SetTextureOffset("_node_284", offs);
        }
    }

    /// <summary>
    /// Finds the connection shared with nodeTo. forward is true when this node started it
    /// (roadsOut) and false when this node is its end; with no match the result is null and forward
    /// is false.
    /// </summary>
    internal BezierMesh getRoadNodeTo(RoadNode nodeTo, out bool forward) {
        for (int i = 0; i < roadLines.Length; i++) {
            if (roadLines[i] != null && roadsOut[i] != null && roadsOut[i] == nodeTo) {
                forward = true;
                return roadLines[i].rBezier;
            } else if (roadLines[i] != null && roadsIn[i] != null && roadsIn[i] == nodeTo) {
                forward = false;
                return roadLines[i].rBezier;
            }
        }
        forward = false;
        return null;
    }

    /// <summary>
    /// Uses the same search as getRoadNodeTo but returns the spline instead of the mesh.
    /// </summary>
    internal BezierSpline getRoadSplineTo(RoadNode nodeTo, out bool forward) {
        for (int i = 0; i < roadLines.Length; i++) {
            if (roadLines[i] != null && roadsOut[i] != null && roadsOut[i] == nodeTo) {
                forward = true;
                return roadLines[i].bspline;
            } else if (roadLines[i] != null && roadsIn[i] != null && roadsIn[i] == nodeTo) {
                forward = false;
                return roadLines[i].bspline;
            }
        }
        forward = false;
        return null;
    }

    internal void assignLocation(Location location) {
        this.location = location;
    }

    /// <summary>
    /// Maps a slot to a world direction; any value other than 1, 2 or 3 gives forward.
    /// </summary>
    public Vector3 getDir(int exitDir) {
        if (exitDir == 3) {
            return -transform.right;
        } else if (exitDir == 2) {
            return transform.right;
        } else if (exitDir == 1) {
            return -transform.forward;
        }
        return transform.forward;
    }

    /// <summary>
    /// Returns the slot position one tile size out: with an x scale of 1 this is 2 units from the
    /// centre.
    /// </summary>
    public Vector3 getDirPos(int exitDir) {
        return transform.position + getDir(exitDir) * getNodeTileSize();
    }


    /// <summary>
    /// Sits slightly inside the tile edge, at 1.95 instead of 2 per unit of x scale; the drag gizmo
    /// uses it.
    /// </summary>
    public Vector3 getDirPosI(int exitDir) {
        return transform.position + getDir(exitDir) * transform.localScale.x * 1.95f;
    }

    /// <summary>
    /// RoadNodeConnection.getConn calls this for both ends. The tile is chosen from
    /// roadsIn/roadsOut, so those must already be set, as tryToConnect does.
    /// </summary>
    internal void AssignRoadLine(RoadNodeConnection roadNodeConnection, int dir) {
        roadLines[dir] = roadNodeConnection;
        hasLine[dir] = true;
        updateNodeTile();
    }

    /// <summary>
    /// Maps the 16 combinations of occupied slots to tile indices 0..15. For example, slot 0 alone
    /// gives 0, slots 0 and 1 give 4, all four give 14, and none gives 15 through the final else. A
    /// slot counts as occupied through roadsIn/roadsOut, not through roadLines.
    /// </summary>
    void updateNodeTile() {
        if (!lineIsFree(0) && lineIsFree(1) && lineIsFree(2) && lineIsFree(3)) {
            showTile(0);
        } else if (lineIsFree(0) && !lineIsFree(1) && lineIsFree(2) && lineIsFree(3)) {
            showTile(1);
        } else if (lineIsFree(0) && lineIsFree(1) && lineIsFree(2) && !lineIsFree(3)) {
            showTile(2);
        } else if (lineIsFree(0) && lineIsFree(1) && !lineIsFree(2) && lineIsFree(3)) {
            showTile(3);
        } else if (!lineIsFree(0) && !lineIsFree(1) && lineIsFree(2) && lineIsFree(3)) {
            showTile(4);
        } else if (lineIsFree(0) && lineIsFree(1) && !lineIsFree(2) && !lineIsFree(3)) {
            showTile(5);
        } else if (!lineIsFree(0) && lineIsFree(1) && !lineIsFree(2) && !lineIsFree(3)) {
            showTile(6);
        } else if (lineIsFree(0) && !lineIsFree(1) && !lineIsFree(2) && !lineIsFree(3)) {
            showTile(7);
        } else if (!lineIsFree(0) && !lineIsFree(1) && lineIsFree(2) && !lineIsFree(3)) {
            showTile(8);
        } else if (!lineIsFree(0) && !lineIsFree(1) && !lineIsFree(2) && lineIsFree(3)) {
            showTile(9);
        } else if (!lineIsFree(0) && lineIsFree(1) && lineIsFree(2) && !lineIsFree(3)) {
            showTile(10);
        } else if (lineIsFree(0) && !lineIsFree(1) && lineIsFree(2) && !lineIsFree(3)) {
            showTile(11);
        } else if (lineIsFree(0) && !lineIsFree(1) && !lineIsFree(2) && lineIsFree(3)) {
            showTile(12);
        } else if (!lineIsFree(0) && lineIsFree(1) && !lineIsFree(2) && lineIsFree(3)) {
            showTile(13);
        } else if (!lineIsFree(0) && !lineIsFree(1) && !lineIsFree(2) && !lineIsFree(3)) {
            showTile(14);
        } else {
            showTile(15);
        }
    }

    /// <summary>
    /// Activates only the chosen tile and records its index.
    /// </summary>
    void showTile(int tileIndex) {
        usedTileIndex = tileIndex;
        for (int i = 0; i < nodeTiles.Length; i++) {
            nodeTiles[i].SetActive(i == tileIndex);
        }
    }

    public GameObject[] nodeTiles;
    public TerrainKind terrainKind;


    void Start() {
        // Stores the baseline position for the moved-in-editor check in OnDrawGizmos.
        oldPos = transform.position;
    }

    /// <summary>
    /// When the position differs from the one stored in Start, connected roads are refreshed. Any
    /// slot whose connection object was destroyed is cleared, since Unity compares destroyed
    /// objects equal to null, and the tile is then re-chosen.
    /// </summary>
    void OnDrawGizmos() {
        if (oldPos != transform.position) {
            refreshRoads();
        }

        for (int i = 0; i < roadLines.Length; i++) {
            if (hasLine[i] && roadLines[i] == null) {
                hasLine[i] = false;
                roadsIn[i] = null;
                roadsOut[i] = null;
                roadLines[i] = null;
                updateNodeTile();
            }
        }

        // While a drag from slot d is in progress, every node marks the slot a connection would
        // land on, pairing 0 with 1 and 2 with 3 as tryToConnect does.
        if (onDragEditor) {
            Gizmos.color = Color.yellow;
            if (onDragEditorCodeDir == 3) {
                Gizmos.DrawWireCube(getDirPosI(2), Vector3.one);
            } else if (onDragEditorCodeDir == 2) {
                Gizmos.DrawWireCube(getDirPosI(3), Vector3.one);
            } else if (onDragEditorCodeDir == 1) {
                Gizmos.DrawWireCube(getDirPosI(0), Vector3.one);
            } else if (onDragEditorCodeDir == 0) {
                Gizmos.DrawWireCube(getDirPosI(1), Vector3.one);
            }
        }
    }

    bool isWater = false;

    private Vector3 oldPos = Vector3.zero;

    /// <summary>
    /// Returns a rotation facing out of the slot, using the same slot mapping as getDir and keeping
    /// the node's up.
    /// </summary>
    internal Quaternion getRot(int exitDir) {
        if (exitDir == 1) {
            return Quaternion.LookRotation(-transform.forward, transform.up);
        } else if (exitDir == 3) {
            return Quaternion.LookRotation(-transform.right, transform.up);
        } else if (exitDir == 2) {
            return Quaternion.LookRotation(transform.right, transform.up);
        } else {
            return Quaternion.LookRotation(transform.forward, transform.up);
        }
    }

    /// <summary>
    /// Reshapes each connection to this node's scale and applies the terrain layer. setWater
    /// changes the layer only when it gets true.
    /// </summary>
    void refreshRoads() {
        for (int i = 0; i < roadLines.Length; i++) {
            if (roadLines[i] != null) {
                roadLines[i].refreshRoad(transform.localScale.x);
                roadLines[i].setWater(terrainKind == TerrainKind.Water);
                if (terrainKind == TerrainKind.Swamp) {
                    roadLines[i].setSwamp();
                }
            }
        }
    }

    void Update() {

    }

    private bool movLock = false;

    /// <summary>
    /// Reopens updateUvMovement for the next frame.
    /// </summary>
    void LateUpdate() {
        movLock = false;
    }

    /// <summary>
    /// Connects this node's dragged slot to the opposite slot on brotherNode (2 to 3, 3 to 2, 0 to
    /// 1, 1 to 0) when that slot on brotherNode is free. The links are written before getConn so
    /// that AssignRoadLine sees both slots as taken when it picks tiles. The new connection is
    /// spawned at the origin and parented to this node's parent, and getConn shapes its spline.
    /// </summary>
    public void tryToConnect(RoadNode brotherNode) {
        Vector3 wPos = Vector3.zero;
        Debug.Log("try to connect: " + onDragEditorCodeDir + " from " + name + " to " + brotherNode);
        if (onDragEditorCodeDir == 2) {
            if (brotherNode.lineIsFree(3)) {
                this.roadsOut[2] = brotherNode;
                brotherNode.roadsIn[3] = this;

                GameObject newGo = Instantiate(RoadNodeConnectionPrefab, wPos, Quaternion.identity);
                RoadNodeConnection roadnodeConnection = newGo.GetComponent<RoadNodeConnection>();
                roadnodeConnection.getConn(this, 2, brotherNode, 3);

                roadLines[2] = roadnodeConnection;

                newGo.transform.SetParent(this.gameObject.transform.parent);
            }
        } else if (onDragEditorCodeDir == 3) {
            if (brotherNode.lineIsFree(2)) {
                this.roadsOut[3] = brotherNode;
                brotherNode.roadsIn[2] = this;

                GameObject newGo = Instantiate(RoadNodeConnectionPrefab, wPos, Quaternion.identity);
                RoadNodeConnection roadnodeConnection = newGo.GetComponent<RoadNodeConnection>();
                roadnodeConnection.getConn(this, 3, brotherNode, 2);

                roadLines[3] = roadnodeConnection;

                newGo.transform.SetParent(this.gameObject.transform.parent);
            }
        } else if (onDragEditorCodeDir == 0) {
            if (brotherNode.lineIsFree(1)) {
                this.roadsOut[0] = brotherNode;
                brotherNode.roadsIn[1] = this;

                GameObject newGo = Instantiate(RoadNodeConnectionPrefab, wPos, Quaternion.identity);
                RoadNodeConnection roadnodeConnection = newGo.GetComponent<RoadNodeConnection>();
                roadnodeConnection.getConn(this, 0, brotherNode, 1);

                roadLines[0] = roadnodeConnection;

                newGo.transform.SetParent(this.gameObject.transform.parent);
            }
        } else if (onDragEditorCodeDir == 1) {
            if (brotherNode.lineIsFree(0)) {
                this.roadsOut[1] = brotherNode;
                brotherNode.roadsIn[0] = this;

                GameObject newGo = Instantiate(RoadNodeConnectionPrefab, wPos, Quaternion.identity);
                RoadNodeConnection roadnodeConnection = newGo.GetComponent<RoadNodeConnection>();
                roadnodeConnection.getConn(this, 1, brotherNode, 0);

                roadLines[1] = roadnodeConnection;

                newGo.transform.SetParent(this.gameObject.transform.parent);
            }
        }
    }

    private List<RoadPatrol> roadPatrols;
    private bool tileChildsFound = false;
    private Renderer[] rendererTileChilds;
    internal Location location;
    private int usedTileIndex = -1;

    /// <summary>
    /// roadPatrols stays null until resetDistribution runs, so resetDistribution must be called
    /// first.
    /// </summary>
    internal void addPatrol(RoadPatrol roadPatrol) {
        roadPatrols.Add(roadPatrol);
    }

    internal void resetDistribution() {
        productionElements = new List<ProductionElement>();
        roadPatrols = new List<RoadPatrol>();
    }

    /// <summary>
    /// A slot is free only when neither roadsOut nor roadsIn points anywhere.
    /// </summary>
    private bool lineIsFree(int dir) {
        return roadsOut[dir] == null && roadsIn[dir] == null;
    }

    public List<ProductionElement> productionElements;

    internal static void clear() {
        roadNodes.Clear();
    }

    /// <summary>
    /// Hands the element to every patrol registered on this node.
    /// </summary>
    internal void sendImportsToPatrols(ProductionElement productionElement) {
        for (int i = 0; i < roadPatrols.Count; i++) {
            roadPatrols[i].getImport(productionElement);
        }
    }
}
