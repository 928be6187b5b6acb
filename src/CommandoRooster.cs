using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inspector-filled lists of duty commandos and weapon objects, with no runtime logic.
/// </summary>
public class CommandoRooster : MonoBehaviour
{
	public List<DutyCommando> rooster;
	public List<GameObject> weapons;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
