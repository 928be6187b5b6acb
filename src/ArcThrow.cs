/*
 * Moves a thrown object along a parabola from where it stands to a world-space destination over
 * arcSeconds. initArcBullet arms it; the next Update fixes the start and end in the parent's
 * space, and each frame advances the ratio until endArc runs at the end.
 */
using UnityEngine;

public class ArcThrow : MonoBehaviour {

	public float arcStrength = 25f;
	public float arcSeconds = 2f;

	private bool onArc;
	private bool arcStarted;
	private float arcRatio;
	private Vector3 destiny;
	private Vector3 startPoint;
	private Vector3 endPoint;

	public void initArcBullet (Vector3 destiny) {
		this.destiny = destiny;
		arcRatio = 0;
		arcStarted = false;
		onArc = true;
	}

	public virtual void Update () {
		if (!onArc) {
			return;
		}
		if (!arcStarted) {
			//the thrower may give it a new parent on the throw: the arc runs in that parent's space
			arcStarted = true;
			startPoint = transform.localPosition;
			// The destination is turned into parent space once; with no parent it is used as
			// given.
			endPoint = transform.parent != null ? transform.parent.InverseTransformPoint(destiny) : destiny;
		}
		if (arcSeconds > 0) {
			arcRatio += Time.deltaTime / arcSeconds;
		} else {
			arcRatio = 1;
		}
		if (arcRatio > 1) {
			arcRatio = 1;
		}
		// The height added is arcStrength * r * (1 - r); with the default 25 that peaks at 6.25
		// above the straight line when r is 0.5.
		transform.localPosition = ArcMovement.getArcPos(arcRatio, startPoint, endPoint, -arcStrength, arcStrength);
		if (arcRatio >= 1) {
			endArc();
		}
	}

	public virtual void endArc () {
		onArc = false;
	}

	/// <summary>
	/// Only stops the arc here; subclasses can override it and endArc.
	/// </summary>
	public virtual void destroyOnEnemyHands (GameObject bombBarrier) {
		onArc = false;
	}
}
