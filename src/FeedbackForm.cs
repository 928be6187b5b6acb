/*
 * Returns from the feedback screen to the main menu whenever confirm or cancel is pressed.
 */
using UnityEngine;

public class FeedbackForm : MonoBehaviour {
	public ScreenMainMenu mts;

	void getme(GameObject menu)
	{
		mts = menu.GetComponent<ScreenMainMenu>();
	}

	void Update()
	{
		if (ZLInput.pressedCancel() || ZLInput.pressedConfirm())
		{
			mts.returnCall();
		}
	}
}
