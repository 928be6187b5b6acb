/*
 * Keeps a screen-edge marker for a BaseDuty target. init links the target and initCam parents the
 * marker to a canvas. Each Update then converts the target's world position to canvas coordinates
 * and clamps it inside the canvas. The image shows only while the target is off the game screen
 * and still has energy, and the marker destroys itself once the target is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class OosTag : MonoBehaviour {

	public Image cr2;
	private RectTransform UI_Element;
	Vector2 halfScreen;
	Vector2 correctedPos;
	Vector2 lastPos;
	
	BaseDuty bs; Transform ts;
	RectTransform rts;
	Camera canvasCam;
	
	// Use this for initialization
	void Start () {
		UI_Element = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		// Unity's null check is also true for a destroyed target, so the marker goes away with it;
		// the same happens if init was never called.
		if (bs == null) { Destroy(gameObject); return; }
		// The assignment both sets the image's visibility and chooses the branch, so positioning
		// runs only while the marker is shown.
		if (cr2.enabled = (!bs.isOnGameScreen()) && (bs.currentEnergy > 0)){
		halfScreen = rts.sizeDelta * 0.5f;
        // picking screen position
        Vector2 viewportPos = Camera.main.WorldToViewportPoint(ts.position);
		// Viewport coordinates run 0 to 1 across the screen. Scaling by the canvas size and
		// subtracting half gives a centre-origin position, e.g. x 0.25 on an 800-wide canvas gives
		// 200 - 400 = -200.
		Vector2 canvasPos = new Vector2(
		viewportPos.x * rts.sizeDelta.x - halfScreen.x,
		viewportPos.y * rts.sizeDelta.y - halfScreen.y
		);
		
		correctedPos = canvasPos;
		
        // Past the right edge the marker is pulled in by its full width, past the left edge by
        // half its width. Example: viewport x 1.2 on an 800 canvas gives 560, which is clamped to
        // 400 minus a 50 width = 350.
        if (correctedPos.x > halfScreen.x) {
            correctedPos.x = halfScreen.x - UI_Element.sizeDelta.x;
        } else if (correctedPos.x < -halfScreen.x) {
            correctedPos.x = -halfScreen.x + UI_Element.sizeDelta.x * 0.5f;
        }

        if (correctedPos.y > halfScreen.y) {
            correctedPos.y = halfScreen.y - UI_Element.sizeDelta.y;
        } else if (correctedPos.y < -halfScreen.y) {
            correctedPos.y = -halfScreen.y + UI_Element.sizeDelta.y * 0.5f;
        }
		

        // setting image's position to corrected viewport value
        UI_Element.localPosition = correctedPos;
		} else {
			cr2.enabled = false;
		}
	}
	
	internal void init(BaseDuty baseDuty)
	{
		bs = baseDuty;
		ts = bs.transform;
	}
	internal void initCam(RectTransform canvasRect, Camera canvasCamera)
	{
		rts = canvasRect;
		canvasCam = canvasCamera;
		// Passing false keeps the marker's local layout values instead of its world position.
		transform.SetParent(canvasRect,false);
	}
}
