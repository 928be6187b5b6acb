using UnityEngine;
using UnityEngine.UI;

public class ManagementWindowMap : ManagementWindow 
{
	public MapTravelSystem mapTravelSystem;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public override void showWindow(ManagementSystem ms)
	{
		// The travel map is enabled before the base window display logic runs.
		mapTravelSystem.enableWindow();
		base.showWindow(ms);
	}
}
