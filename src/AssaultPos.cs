/*
 * Tracks one spot a unit can be sent to and whether it is free. getGameObject claims the spot and
 * sends the unit there. releaseGameObject frees it, and so does Update once the object is gone or
 * its unit is in STATE_DEAD.
 */
using UnityEngine;

public class AssaultPos
{
	public Vector3 pos;
	public bool available;
	public string kind;
	public GameObject gameObject;
	public AssaultUnit assaultUnit;
	public GameObject refPosition;
	public AssaultPos(Vector3 pos, string kind)
	{
		this.pos=pos;
		this.kind=kind;
		available=true;
	}

	/// <value>
	/// The position reference.
	/// </value>
	public void getPosRef(GameObject refPosition)
	{
		this.refPosition=refPosition;
	}

	public bool readyToMove()
	{
		if(assaultUnit!=null && assaultUnit.readyToMove())
			return true;
		return false;
	}


	public void getGameObject(GameObject go)
	{
		// A null object leaves the spot unclaimed and still available.
		if(go==null)
			return;
		gameObject=go;
		assaultUnit=go.GetComponent<AssaultUnit>();
		available=false;
		assaultUnit.goToNewPosition(pos);
	}
	public void releaseGameObject()
	{
		gameObject=null;
		available=true;
		assaultUnit=null;
	}
	public void Update()
	{
		if(!available){
			if(gameObject==null)
				available=true;
			else if(assaultUnit.currentState==AssaultUnit.STATE_DEAD)
				available=true;
		}
	}
}
