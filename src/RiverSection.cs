/*
 * Holds one river stretch's path nodes and forwards halt and go requests to the stage manager that
 * links it.
 */
using UnityEngine;

public class RiverSection : MonoBehaviour 
{
    public  RiverPathNode[]     pathNodes;
    internal RiverStageManager  riverStageManager;

	void	Start 			(){}
	void	Update 			(){}

	public void haltBoat() 
	{
		riverStageManager.haltBoat();
	}

    public void sendBoatToGo() 
	{
		riverStageManager.sendBoatToGo();
	}
}
