/*
 * Base window state: showWindow stores the ManagementSystem in main and sets activated, and
 * disableWindow and enableWindow toggle that flag.
 */
using UnityEngine;

public class ManagementWindow : MonoBehaviour 
{
	public bool activated;
	internal ManagementSystem main;
	
	public virtual void showWindow (ManagementSystem ms) {
		main=ms;
		activated=true;
	}
	
	public virtual void enableWindow()
	{
		activated=true;
	}

    public void disableWindow()
    {
        activated = false;
    }

	// Update is called once per frame
	void Update () 
    {
	}
}
