/*
 * Steers a selected, living soldier from the gamepad axes through its TilemapBoid, moving relative
 * to the main camera, and skips the inherited duty update while input is held; otherwise the base
 * update runs.
 */
using UnityEngine;

public class PathPreviewData {
	public Vector3 p1;
	public Vector3 p2;
	public int index;
	public PathPreviewData(Vector3 p1, Vector3 p2, int index) {
		this.p1 = p1;
		this.p2 = p2;
		this.index = index;
	}
}

public class GamepadCommando : DutyCommando {
	TilemapBoid tileBoid;
	bool wasWalking;
	public GamepadCommando() : base() { }

	public override void Start () {
		base.Start();
		tileBoid=GetComponent<TilemapBoid>();
		if(tilemapData != null) {
			tilemapData.plantSoldierOnBoid(this);
		}
	}
	public override void Update () {
		if(!isAlive) {
			base.Update();
			return;
		}
		
		// Returning here skips base.Update, so duty logic can't override manual steering that
		// frame.
		if(playerIsOnControl()) {
			return;
		}
		base.Update();
	}

	private bool playerIsOnControl() {
		if(!isSelected) {
			return false;
		}
		float h=Input.GetAxis("Horizontal");
		float v=Input.GetAxis("Vertical");
		if(h!=0 || v!=0) {
			Vector3 d = v * Camera.main.transform.forward + h * Camera.main.transform.right;
			tileBoid.seekDirection(d, 4f);
			
			updateSpriteDirection(tileBoid.lastDirection);
			// wasWalking makes the walk and stop animations fire only when input starts or stops,
			// not every frame.
			if(wasWalking==false) {
				setWalkAni();
			}
			wasWalking=true;
			return true;
		}
		else {
			if(wasWalking) {
				setStopAni();
			}
			wasWalking=false;
			return false;
		}
	}
}
