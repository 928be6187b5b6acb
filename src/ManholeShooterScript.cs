using UnityEngine;

public class ManholeShooterScript : MonoBehaviour 
{
	public ShaftSoldier_Bazooka go;

	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Forwards to the assigned bazooka soldier; go must be set or this throws.
	/// </summary>
	public void theGunnerHasGottenOut()
	{
		go.theGunnerHasGottenOut();
	}

}
