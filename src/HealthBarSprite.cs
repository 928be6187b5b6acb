/*
 * Drives up to three fill Images from current/max pairs; the health bar must be set, while the
 * armor and second bars are skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarSprite : BaseBar {
	public Image healthBar;
	public Image armorBar;
	public Image bar2;

	public override void updateValues(float current, float max)
	{
		healthBar.fillAmount = getFill(current, max);
	}

	public override void updateUpperValues(float currentArmor, float maxArmor)
	{
		if (armorBar != null) {
			armorBar.fillAmount = getFill(currentArmor, maxArmor);
		}
	}

	public override void updateBar2(float current, float max)
	{
		if (bar2 != null) {
			bar2.fillAmount = getFill(current, max);
		}
	}

	float getFill(float current, float max)
	{
		// A zero or negative max gives an empty bar instead of a division by it; otherwise current
		// is clamped to 0..max, so 150 of 100 fills 1.
		if (max <= 0) {
			return 0f;
		}
		if (current >= max) {
			current = max;
		} else if (current < 0) {
			current = 0;
		}
		return current / max;
	}
}
