using UnityEngine;

public class ScreenBase : MonoBehaviour
{
	public Camera cam;
	public bool screenActive;

	//called by ScreenManager when this screen is switched on, before it fades out of black
	public void initScreen(Camera cam)
	{
		this.cam = cam;
		screenActive = false;
	}

	//the fade is over: the screen takes input
	public void enable()
	{
		screenActive = true;
	}

	//the screen is being left: no more input
	public void disable()
	{
		screenActive = false;
	}
}
