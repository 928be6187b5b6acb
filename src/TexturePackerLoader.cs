using UnityEngine;
/// <summary>
/// This component does nothing: Awake and Update are empty.
/// </summary>
public class TexturePackerLoader : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	}
	// Update is called once per frame
	void Update () {
	
	}
}
