/*
 * Keeps a trigger SphereCollider on this object and places it on its side's watch layer. It
 * forwards enter and stay events only from colliders on the opposing squad's layer to
 * parentScript. initWatch must run first, because watchedLayer starts at 0.
 */
using UnityEngine;

//the trigger sphere around a shooter: tells it which soldiers of the other side come into its range
public class SphereWatch : MonoBehaviour {

	public BaseShooter parentScript;
	private SphereCollider sphere;
	private int watchedLayer;

	void Awake () {
		sphere = GetComponent<SphereCollider>();
		if(sphere == null){
			sphere = gameObject.AddComponent<SphereCollider>();
		}
		sphere.isTrigger = true;
	}

	public void initWatch (bool isEnemy) {
		if(isEnemy){
			gameObject.layer = LayerData.layerWatchEnemy;
			watchedLayer = LayerData.layerSquadPlayer;
		}else{
			gameObject.layer = LayerData.layerWatchPlayer;
			watchedLayer = LayerData.layerSquadEnemy;
		}
	}

	//range in world units
	public void setRange (float range) {
		// The radius is in local units, so it is divided by the largest absolute lossy scale; e.g.
		// range 10 at scale 2 gives radius 5. A zero scale is treated as 1.
		Vector3 s = transform.lossyScale;
		float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
		if(scale <= 0){
			scale = 1;
		}
		sphere.radius = range / scale;
	}

	void OnTriggerEnter (Collider other) {
		if(parentScript != null && other.gameObject.layer == watchedLayer){
			parentScript.onWatchEnter(other);
		}
	}

	void OnTriggerStay (Collider other) {
		if(parentScript != null && other.gameObject.layer == watchedLayer){
			parentScript.onWatchStay(other);
		}
	}
}
