using UnityEngine;

public class CreditsScreen : MonoBehaviour
{
	public ScreenMainMenu mts;

	void getme(GameObject menu)
	{
		mts = menu.GetComponent<ScreenMainMenu>();
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Confirm and cancel both return to the menu. mts must be set first.
		if (ZLInput.pressedCancel() || ZLInput.pressedConfirm())
		{
			mts.returnCall();
		}
	}
}
