using UnityEngine;

public class edcbar : MonoBehaviour {
/// <summary>
/// Assigned in the inspector.
/// </summary>
public DutyCommando soldier;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnPress(bool isPressed){
	}
}
