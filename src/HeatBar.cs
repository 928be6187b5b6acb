/*
 * Clamps a heat reading into the range zero to max and shows it as an inverted fill on a UI image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeatBar : BaseBar {
	public Image verticalBar;
	private Vector3 tempV = Vector3.one;
	
	// Use this for initialization
	void Start () {
		updateValues(0f, 10f);
	}

	public override void updateValues(float current, float max)
	{
		if (current >= max) {
			current = max;
		} else if (current < 0) {
			current = 0;
		}
		// Fill is inverted, so 2 of 10 fills 0.8 and zero heat shows a full bar.
		verticalBar.fillAmount = 1f - current/max;
	}
}
