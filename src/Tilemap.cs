/*
 * Builds a one-quad mesh and animates it through a horizontal strip of sprite frames by rewriting
 * its UVs. Start builds the quad with frame 15. Update then steps through frames 0 to 24, the
 * first change after 0.1 seconds and then every 0.5 seconds, and turns the quad toward the main
 * camera.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshCollider))]

public class Tilemap : MonoBehaviour {
	private Vector2[] uv;
	private ZLFrameStrip fs;
	
	private Mesh mesh;
	
	private int currentF;
	
	private float time = 0.1f;
	// Use this for initialization
	void Start () {
		BuildMesh();
	}
	
	private void BuildMesh (){
		
		// 25 frames of 32×64 pixels fill the full 800-pixel width, so each frame is 0.04 wide in
		// u. The 64-pixel height is 0.5 of the 128-pixel texture, starting at v 0.5.
		fs = new ZLFrameStrip(Vector2.zero, 32f, 64, 25, 800, 128);
		
		Vector3[] vertices = new Vector3[4];
		int[] triangles = new int [6];
		Vector3[] normals = new Vector3[4];
		this.uv = new Vector2[4];

		// The quad is 1 wide and 2 tall and hangs down from the pivot, matching the sprite's 1:2
		// shape.
		vertices[0] = new Vector3 (0,0,0);
		vertices[1] = new Vector3 (1,0,0);
		vertices[2] = new Vector3 (0,-2,0);
		vertices[3] = new Vector3 (1,-2,0);

		triangles [0] = 0;
		triangles [1] = 2;
		triangles [2] = 3;
		triangles [3] = 0;
		triangles [4] = 3;
		triangles [5] = 1;
	
		normals [0] = Vector3.up;
		normals [1] = Vector3.up;
		normals [2] = Vector3.up;
		normals [3] = Vector3.up;

		int frm = 15;
		// The top vertices take the upper v (hy) and the bottom vertices take the lower v (sy), so
		// the sprite shows upright.
		uv[0] = new Vector2(fs.frames[frm].sx, fs.frames[frm].hy);
		uv[1] = new Vector2(fs.frames[frm].wx, fs.frames[frm].hy);
		uv[2] = new Vector2(fs.frames[frm].sx, fs.frames[frm].sy);
		uv[3] = new Vector2(fs.frames[frm].wx, fs.frames[frm].sy);
		
		mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.uv = this.uv;
		
		MeshFilter filter = GetComponent<MeshFilter>();
		filter.mesh = mesh;
	}
	
	// Update is called once per frame
	void Update () {
		time -= Time.deltaTime;
		if(time <= 0) {
			time = 0.5f;
			currentF++;
			// Wraps after 24 to match the 25 frames in the strip.
			if(currentF > 24) {
				currentF = 0;
			}
			uv[0] = new Vector2(fs.frames[currentF].sx, fs.frames[currentF].hy);
			uv[1] = new Vector2(fs.frames[currentF].wx, fs.frames[currentF].hy);
			uv[2] = new Vector2(fs.frames[currentF].sx, fs.frames[currentF].sy);
			uv[3] = new Vector2(fs.frames[currentF].wx, fs.frames[currentF].sy);
			// The UV array is assigned to the mesh again, because changing the array alone does
			// not update the mesh.
			mesh.uv = this.uv;
		}
		// -Vector3.down is the world up vector.
		transform.LookAt(Camera.main.transform.position, -Vector3.down);
	}
}
