using UnityEngine;

public class TurretUpgrade : MonoBehaviour {
	/// <summary>
	/// Upgrade fields are set in the editor. This component has no per-frame logic.
	/// </summary>
	public TurretUpgradeField[] fields;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
