using UnityEngine;

/// <summary>
/// Only holds a HudControl reference. Start and Update do nothing.
/// </summary>
public class btrocket : MonoBehaviour {
	public HudControl hc;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
