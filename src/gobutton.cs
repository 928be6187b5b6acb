/*
 * Only holds a HudControl reference; it has no behaviour.
 */
using UnityEngine;

public class gobutton : MonoBehaviour {
	
	public HudControl hc;	
	
    void Start () {}
    void Update () {}
}
