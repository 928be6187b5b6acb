/*
 * Stores the first awakened instance and its Camera component in static fields; later instances
 * leave both unchanged.
 */
using UnityEngine;

public class MainGameCamera : MonoBehaviour 
{
	static public Camera main;
	static public MainGameCamera instance;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			main = gameObject.GetComponent<Camera>();
		}
	}
	
}
