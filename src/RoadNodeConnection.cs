/*
 * One road between two RoadNode slots, holding the spline that describes it and the mesh built
 * along it. getConn records both ends, registers the connection on both nodes and lays the spline
 * between their slot positions. refreshRoad later moves the spline ends to follow the nodes and
 * rebuilds the mesh with each node's exit rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadNodeConnection : MonoBehaviour {

    internal BezierMesh rBezier;
    internal BezierSpline bspline;

    private bool drewSpline = false;

    public int exitDir;
    public int endDir;

    public RoadNode exitNode;
    public RoadNode endNode;

    public List<ProductionElement> productionElements;
    public RoadPatrol assignedRoadPatrol;
    private bool usedRoadPatrol;
    private bool firstTime = true;

    void Awake() {
        rBezier = GetComponent<BezierMesh>();
    }

    void Start() {

    }

    void Update() {

    }

    void OnDrawGizmos() {
        if (exitNode == null) {
            return;
        }
    }

    /// <summary>
    /// Forwards to both end nodes; each node's per-frame lock stops it from scrolling twice.
    /// </summary>
    internal void updateUvMovement(float mov) {
        if (endNode != null) {
            endNode.updateUvMovement(mov);
        }

        if (exitNode != null) {
            exitNode.updateUvMovement(mov);
        }
    }

    /// <summary>
    /// On the first call it also fills points with the two slot positions and with handles placed
    /// 30% of the distance along each slot's outward direction.
    /// </summary>
    internal void getConn(RoadNode roadNode, int roadNodeDir, RoadNode brotherNode, int brotherNodeDir) {
        exitNode = roadNode;
        exitDir = roadNodeDir;
        endNode = brotherNode;
        endDir = brotherNodeDir;

        roadNode.AssignRoadLine(this, roadNodeDir);
        brotherNode.AssignRoadLine(this, brotherNodeDir);

        if (firstTime) {
            Vector3 dir = endNode.getDirPos(endDir) - exitNode.getDirPos(exitDir);
            float length = dir.magnitude;
            dir.Normalize();
            points[0] = exitNode.getDirPos(exitDir);
            points[3] = endNode.getDirPos(endDir);
            points[1] = points[0] + exitNode.getDir(exitDir) * (length * 0.3f);
            points[2] = points[3] + endNode.getDir(endDir) * (length * 0.3f);
            firstTime = false;
        }

        initRoad();
    }

    public void refreshRoad() {
        refreshRoad(this.exitNode.transform.localScale.x);
    }

    /// <summary>
    /// Resets the spline to a straight line between the two slot positions. It then sets the
    /// spline's scales to half of each node's tile size, which equals the node's x scale because
    /// the tile size is 2 × x scale.
    /// </summary>
    public void initRoad() {
        if (rBezier == null) {
            rBezier = GetComponent<BezierMesh>();
        }

        if (bspline == null) {
            bspline = GetComponent<BezierSpline>();
        }

        points[0] = exitNode.getDirPos(exitDir);
        points[3] = endNode.getDirPos(endDir);

        bspline.initLine(points[0], points[3]);
        bspline.fixScales(exitNode.getNodeTileSize(), endNode.getNodeTileSize());
    }

    /// <summary>
    /// Moves only the spline ends to the nodes' current slot positions, keeping the handles. It
    /// then writes each node's x scale into the end scales before rebuilding the mesh.
    /// </summary>
    public void refreshRoad(float scale) {
        if (bspline == null) {
            bspline = GetComponent<BezierSpline>();
        }

        if (rBezier == null) {
            rBezier = GetComponent<BezierMesh>();
        }

        points[0] = exitNode.getDirPos(exitDir);
        points[3] = endNode.getDirPos(endDir);

        bspline.moveLine(points[0], points[3]);
        bspline.scales[0] = this.exitNode.transform.localScale.x;
        bspline.scales[bspline.scales.Length - 1] = this.endNode.transform.localScale.x;

        rBezier.updateMesh(exitNode.getRot(exitDir), endNode.getRot(endDir), 1);
    }

    [HideInInspector]
    public Vector3[] points = new Vector3[4];

    internal void setWater(bool isWater) {
        if (isWater) {
            bspline.gameObject.layer = LayerData.layerWater;
        }
    }

    internal void setSwamp() {
        bspline.gameObject.layer = LayerData.layerSwamp;
    }

    internal void resetDistribution() {
        productionElements = new List<ProductionElement>();
    }

    /// <summary>
    /// Returns false only when a patrol has been used and none is assigned now.
    /// </summary>
    internal bool isOnLine() {
        if(!usedRoadPatrol) {
            return true;
        }

        if(assignedRoadPatrol != null) {
            return true;
        }

        return false;
    }
}
