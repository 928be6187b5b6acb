using UnityEngine;
using System.Collections.Generic;

public class MainShopList : MonoBehaviour 
{
	public List<ShopItem>shopList = new List<ShopItem>();

	void Awake()
	{
		// Items are set up in Awake, before this object's Start runs.
		for(int i = 0;i<shopList.Count;i++)
		{
			shopList[i].Start();
		}
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
