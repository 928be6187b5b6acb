/*
 * Drives a menu screen managed by ScreenManager. Once the manager marks it active, it can count
 * down and move to screen endTimeNext, and it turns left clicks into raycasts against named button
 * colliders. Only in the idle state do those hits start play, open the credits or feedback panel,
 * or open a web page. Opening a panel hides the main buttons and leaves idle, and returnCall
 * restores both.
 */
using UnityEngine;

public class ScreenMainMenu : ScreenBase {
	public bool timed;
	public float time = 2.0f;
	public int endTimeNext = 1;

	public int state;
	int state_iddle = 0;
	int state_credits = 1;
	int state_feedback = 2;

	public GameObject creditsScreen;	
	public GameObject feedbackScreen;	
	public GameObject mainButtons;
	public bool goToManagement;

	void Start () {
		if(creditsScreen!=null)
		{
			creditsScreen.SetActive(false);			
			feedbackScreen.SetActive(false);			
			mainButtons.SetActive(true);			
		}

	}

	void Update () {
		// screenActive and cam come from ScreenBase, so the timer and clicks do nothing until the
		// manager has initialised this screen.
		if(screenActive==false)return;

		if(timed==true)
		{
			time-=Time.deltaTime;
			if(time<0)
			{
				ScreenManager.fadeInToNewScreen(endTimeNext);
			}
		}

		if(Input.GetMouseButtonDown(0)==true)
		{
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

			if(Physics.Raycast(ray,out hit,1000f)==true)
			{
				// While a panel is open, clicks here are ignored, so the panel's own controls must
				// call returnCall to get back.
				if(state==state_iddle)
				{
					string thisName = hit.transform.name;

					if     (thisName=="buttonPlayGame")
					{
						if(goToManagement==true)
						ScreenManager.fadeInToNewScreen(endTimeNext,"Management Scene");
						else
						ScreenManager.fadeInToNewScreen(endTimeNext);
					}
					else if(thisName=="buttonCredits")
					{
						showCredits();
					}
					else if(thisName=="buttonFeedback")
					{
						showFeedbackScreen();
					}
					else  if(thisName=="buttonFacebook")
					{
						showFacebook();
					}


				}
			}
		}
	}

	void showCredits()
	{
		mainButtons.SetActive(false);
		state=state_credits;
		creditsScreen.SetActive(true);
		// SendMessage by default expects a receiver, so each panel needs a "getme" handler that
		// takes this GameObject.
		creditsScreen.SendMessage("getme",this.gameObject);
	}

	void showFeedbackScreen()
	{
		mainButtons.SetActive(false);
		state=state_feedback;
		feedbackScreen.SetActive(true);
		feedbackScreen.SendMessage("getme",this.gameObject);
	}

	void showFacebook()
	{
		Application.OpenURL("https://www.facebook.com/examplegamepage");
	}

	/// <summary>
	/// Public entry for a panel to close itself; both panels are hidden whichever one was open.
	/// </summary>
	public void returnCall()
	{
		mainButtons.SetActive(true);
		state=state_iddle;
		creditsScreen.SetActive(false);
		feedbackScreen.SetActive(false);
	}
}
