using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A group of rects. Its busy count is the sum over every position in every rect.
/// </summary>
public class AssaultQuad {

	public List<AssaultRect> rects=new List<AssaultRect>();
	
	// Use this for initialization
	void Start () {
	}
	public void add(AssaultRect newRect)
	{
		rects.Add(newRect);
	}	
	// Update is called once per frame
	public void Update () {
		for(int i=0;i<rects.Count;i++){
			rects[i].Update();
		}
	}

	internal int getNumBusy()
	{
		int busy=0;
		for(int i=0;i<rects.Count;i++){
			busy+=rects[i].getNumBusy();
		}
		return busy;
	}

}
