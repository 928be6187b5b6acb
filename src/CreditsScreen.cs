using UnityEngine;

public class CreditsScreen : MonoBehaviour
{
	public MainTitleScreen mts;
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (ZLInput.pressedCancel() || ZLInput.pressedConfirm())
		{
			mts.hideCredits();
		}
	}
}
