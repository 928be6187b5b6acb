using UnityEngine;

public class ArcMovement : MonoBehaviour {

	// By using an arc of forces A and B we avoid a cos / sin wave function:
	// height = ratio * ratio * jumpA + ratio * jumpB.
	private bool moving;
	private float ratio;
	private float seconds;
	private float jumpA;
	private float jumpB;
	private Vector3 startPoint;
	private Vector3 endPoint;
	private TilemapBoid boid;

	public static Vector3 getArcPos (float ratio, Vector3 startPoint, Vector3 endPoint, float jumpA, float jumpB) {
		Vector3 pos = Vector3.Lerp(startPoint, endPoint, ratio);
		pos.y += ratio * ratio * jumpA + jumpB * ratio;
		return pos;
	}

	//targetPos is local to the parent, as transform.localPosition
	public void initArcMovement (Vector3 targetPos, float str, float seconds) {
		startPoint = transform.localPosition;
		endPoint = targetPos;
		jumpA = -str;
		jumpB = str;
		this.seconds = seconds;
		ratio = 0;
		moving = true;
		boid = GetComponent<TilemapBoid>();
	}

	public void halt () {
		moving = false;
	}

	void Update () {
		if (!moving) {
			return;
		}
		if (seconds > 0) {
			ratio += Time.deltaTime / seconds;
		} else {
			ratio = 1;
		}
		if (ratio > 1) {
			ratio = 1;
		}
		Vector3 pos = getArcPos(ratio, startPoint, endPoint, jumpA, jumpB);
		if (boid != null) {
			boid.setHardPositionLocal(pos);
		} else {
			transform.localPosition = pos;
		}
		if (ratio >= 1) {
			moving = false;
			SendMessage("ArcComplete", SendMessageOptions.DontRequireReceiver);
		}
	}
}
