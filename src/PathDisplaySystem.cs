/*
 * Shows destination markers. During a frame, callers add positions through the static instance.
 * LateUpdate then places one marker per position, cloning the first list entry when more are
 * needed and hiding the rest, and clears the count.
 */
using UnityEngine;
using System.Collections.Generic;


public class PathDisplaySystem : MonoBehaviour 
{
	public static PathDisplaySystem instance;
	private Vector3[] destinyDrawPos = new Vector3[12];
	public  List<GameObject> pathDestinyObj;
	
	void Awake()
	{
		instance = this;
	}
	
	public static void addDestinyDraw(Vector3 pos)
	{
		// At most 12 positions fit per frame, and each is raised 0.125 units above the given
		// point.
		instance.destinyDrawPos[instance.maxDestDP] = pos+ Vector3.up*0.125f;
		instance.maxDestDP++;
	}
	
	void Update () 
	{
	}
	
	int maxDestDP = 0;
	void LateUpdate()
	{
		for (int i = 0; i < destinyDrawPos.Length; i++)
		{
			if (i< maxDestDP)
			{		
				if (pathDestinyObj.Count <= i)
				{
					// pathDestinyObj[0] is the template, so the list needs at least one entry.
					pathDestinyObj.Add(Instantiate(pathDestinyObj[0]));
					pathDestinyObj[i].transform.SetParent(pathDestinyObj[0].transform.parent,false);
				}
				pathDestinyObj[i].transform.position = destinyDrawPos[i];
				pathDestinyObj[i].SetActive(true);
			}
			else 
			if (pathDestinyObj.Count > i)
			{
				pathDestinyObj[i].SetActive(false);
			}
		}
		if (instance!= null){
			// Because the count resets each frame, positions must be added again every frame to
			// stay visible.
			instance.maxDestDP = 0;
		}
	}
}
