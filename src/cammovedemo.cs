/*
 * Eases this object's position and rotation toward the endPos camera, closing lerpSpeed ×
 * deltaTime of the remaining gap each frame.
 */
using UnityEngine;

public class cammovedemo : MonoBehaviour {

	public Camera endPos;
	public float lerpSpeed=1;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.position = Vector3.Lerp(this.transform.position,endPos.transform.position,Time.deltaTime*lerpSpeed);
		this.transform.rotation = Quaternion.Lerp(this.transform.rotation,endPos.transform.rotation,Time.deltaTime*lerpSpeed);
	}
}
