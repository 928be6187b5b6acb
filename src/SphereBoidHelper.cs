using UnityEngine;

/// <summary>
/// A sphere that the boids of a RiverBoidSystem steer around (rocks, the boat's hull).
/// </summary>
public class SphereBoidHelper : MonoBehaviour {

	public float radius = 3;

	void OnDrawGizmos() {
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
