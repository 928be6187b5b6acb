/*
 * Moves the river stage camera when the level starts, either to a numbered camera point or to this
 * object's own position, and can also set a new camera size; in the editor it draws a cyan marker
 * box.
 */
using UnityEngine;


public class RS_CamChange : MonoBehaviour {
    public int camIndex;
    public float camSize = -5f;

	
    void Start () {
        if (camIndex >= 0) {
            RiverStageManager.changeCameraPoint(camIndex);
        } else {
            RiverStageManager.changeCameraPoint(transform.position);
        }

        // camSize defaults to -5, so the camera size only changes when a value above 4 is set in
        // the inspector.
        if (camSize > 4)
        {
            MainGame.setCamSize(camSize);
        }
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(transform.position, new Vector3(4,4,4));
        
        if (camIndex < 0) {
            Gizmos.DrawLine(transform.position, transform.parent.transform.position);
        }
    }
    void Update () {
	
    }
}
