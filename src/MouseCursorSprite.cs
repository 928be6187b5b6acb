/*
 * Positions and restyles a UI cursor: a sprite chosen by name, a text label, and each LateUpdate a
 * position at the mouse or at a hovered world point.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseCursorSprite : MonoBehaviour {
	public Image arrow;
	public Text text;
	public Sprite[] arrowSprites = new Sprite[0];
	public Sprite defaultArrow;

	RectTransform rectTransform;
	bool hovering;
	Vector3 hoverPos;

	void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
	}

	// the sprite whose name is the cursor state ("walk", "enemy", "ally"...); the default arrow otherwise
	public void changeArrow(string arrowName)
	{
		Sprite s = defaultArrow;
		// With no sprite of that name, defaultArrow is shown; when names repeat, the last match
		// wins.
		for (int i = 0; i < arrowSprites.Length; i++) {
			if (arrowSprites[i] != null && arrowSprites[i].name == arrowName) {
				s = arrowSprites[i];
			}
		}
		arrow.sprite = s;
	}

	public void changeText(string txt)
	{
		text.text = txt;
	}

	public void changeTextColor(Color color)
	{
		text.color = color;
	}

	public void hoverOn(Vector3 worldPos)
	{
		hovering = true;
		hoverPos = worldPos;
	}

	public void isOverHudArea()
	{
		changeArrow(string.Empty);
		changeText(string.Empty);
	}

	public void showMouseCursor(bool show)
	{
		gameObject.SetActive(show);
	}

	void LateUpdate()
	{
		Vector3 screenPos = Input.mousePosition;
		if (hovering && Camera.main != null) {
			screenPos = Camera.main.WorldToScreenPoint(hoverPos);
		}
		// hovering is cleared each frame, so hoverOn must be called every frame to keep the cursor
		// pinned to the world point.
		hovering = false;

		RectTransform parentRect = rectTransform.parent as RectTransform;
		Vector2 localPoint;
		// Converts into the parent's local space via the HUD camera; on failure the cursor keeps
		// its last position.
		if (parentRect != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, screenPos, GeneralHud.getHudCamera(), out localPoint)) {
			rectTransform.localPosition = new Vector3(localPoint.x, localPoint.y, rectTransform.localPosition.z);
		}
	}
}
