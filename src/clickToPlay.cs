using UnityEngine;

public class clickToPlay : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A left click or either Enter key loads the same scene, which must be in the build's
		// scene list.
		if(Input.GetMouseButtonDown (0)){
			Application.LoadLevel("scene_tanker2");
		}
		
		if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)){
			Application.LoadLevel("scene_tanker2");
		}
	}
}
