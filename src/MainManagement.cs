using UnityEngine;

public class MainManagement : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void LoadSquadSetupScene()
	{
		// Builds the scene name from the current area, so a matching "SquadSetup_" scene must
		// exist.
		MainManager.loadScene("SquadSetup_"+MapTravelSystem.getCurrentAreaName());
	}
}
