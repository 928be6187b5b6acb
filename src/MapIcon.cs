/*
 * Keeps a map UI icon over a world object. setPos projects the object through the map camera into
 * the map rectangle, and Update cycles the icon's sprite frames and blinks it on unscaled time. A
 * click hands the icon's index, type and the icon itself to the WorldMap. showIcon must run first,
 * since it sets the camera, frames, rectangle and map that the other methods use.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapIcon : MonoBehaviour {
	public enum IconType { Location, PlayerVehicle, TravelNode }

	public IconType iconType;
	public GameObject objectToFollow;
	public bool blink;
	public Image image;
	public float frameTime = 0.15f;
	public float blinkTime = 0.25f;

	Sprite[] frames;
	int currentFrame;
	float frameCounter;
	float blinkCounter;
	Camera mapCamera;
	int index;
	WorldMap worldMap;
	RectTransform rectTransform;

	public void showIcon(GameObject target, Sprite sprite, Camera cam, int index, WorldMap worldMap, IconType iconType)
	{
		showIcon(target, new Sprite[] { sprite }, cam, index, worldMap, iconType);
	}

	public void showIcon(GameObject target, Sprite[] sprites, Camera cam, int index, WorldMap worldMap, IconType iconType)
	{
		objectToFollow = target;
		frames = sprites;
		mapCamera = cam;
		this.index = index;
		this.worldMap = worldMap;
		this.iconType = iconType;
		rectTransform = GetComponent<RectTransform>();
		currentFrame = 0;
		// Starting at frameTime makes the first frame last a full frameTime.
		frameCounter = frameTime;
		if (frames != null && frames.Length > 0) {
			image.sprite = frames[0];
		}
		Button button = GetComponent<Button>();
		if (button != null) {
			button.onClick.AddListener(clickedOnIcon);
		}
	}

	public void setBlinking()
	{
		blink = true;
		blinkCounter = blinkTime;
	}

	public void setPos(RectTransform mapRect)
	{
		if (objectToFollow == null) {
			return;
		}
		// Viewport 0..1 is shifted to -0.5..0.5 and scaled by the map size. With vp.x at 0.75 on a
		// 400-wide map, the anchored x is 100, measured from the icon's anchors.
		Vector3 vp = mapCamera.WorldToViewportPoint(objectToFollow.transform.position);
		rectTransform.anchoredPosition = new Vector2((vp.x - 0.5f) * mapRect.sizeDelta.x, (vp.y - 0.5f) * mapRect.sizeDelta.y);
	}

	void clickedOnIcon()
	{
		worldMap.showInfo(index, iconType, this);
	}

	// the map is shown with the game paused, so the icon animates on unscaled time
	void Update()
	{
		// A single frame needs no swapping.
		if (frames != null && frames.Length > 1) {
			frameCounter -= Time.unscaledDeltaTime;
			if (frameCounter < 0) {
				frameCounter = frameTime;
				currentFrame = (currentFrame + 1) % frames.Length;
				image.sprite = frames[currentFrame];
			}
		}
		if (blink) {
			blinkCounter -= Time.unscaledDeltaTime;
			if (blinkCounter < 0) {
				blinkCounter = blinkTime;
				// Toggling enabled hides the image without stopping Update, so the blink keeps
				// running.
				image.enabled = !image.enabled;
			}
		}
	}
}
