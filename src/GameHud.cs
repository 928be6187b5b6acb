/*
 * A single GameHud is reached through static calls that act on the instance set in Awake; of those
 * that use it, only showMoney, showSaveWarning and the two input setters check that it exists. The
 * char hud never moves when asked: showCharHud only flips charHudShown, and Update slides the
 * panel toward the target that getCharHudTarget derives from that flag. Objective entries and item
 * popups are clones of hidden templates, and the save warning stays up until the counter that
 * showSaveWarning sets runs down in Update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// the in-stage part of the general hud: health bar and chat layers, char hud, objectives tab, objective bar, wanted level,
// money, save warning, item found popups, reality check and grenade instructions
public class GameHud : MonoBehaviour {
	public static GameHud instance;

	public RectTransform healthBarLayer;
	public RectTransform chatLayer;
	public RectTransform popupLayer;

	public RectTransform charHud;
	public Vector2 charHudHiddenOffset = new Vector2(0f, -200f);
	public float charHudSlideTime = 0.3f;

	public GameObject objectivesTab;
	public Text objectivesText;
	public GameObject objectiveRef;
	public StageObjectiveBar objectiveBar;

	public GameObject wantedLevel;
	public Image wantedLevelBar;

	public Text moneyText;
	public GameObject saveWarning;
	public float saveWarningTime = 2f;

	public GameObject itemFoundPopupRef;

	public GameObject realityCheckSign;
	public RealityCheckPauseButton realityCheckButton;

	public GameObject grenadeInstructions;
	public Text grenadeInstructionsText;

	public GameObject[] mouseSigns = new GameObject[0];
	public GameObject[] gamepadSigns = new GameObject[0];
	public GameObject[] extraPickups = new GameObject[0];

	bool charHudShown = true;
	internal List<GameObject> objectives = new List<GameObject>();

	Vector2 charHudShownPos;
	float saveWarningCounter;

	void Awake()
	{
		// Only the first GameHud to awake becomes instance; a later one keeps its own fields, but
		// no static call reaches it.
		if (instance == null) {
			instance = this;
		}
		// The position set in the editor is taken as the shown position; the hidden position is
		// this plus charHudHiddenOffset.
		charHudShownPos = charHud.anchoredPosition;
		// Both are templates that stay hidden; addObjective and showPopup each clone one and
		// activate the copy.
		objectiveRef.SetActive(false);
		itemFoundPopupRef.SetActive(false);
	}

	public static Camera getCamera()
	{
		return GeneralHud.getHudCamera();
	}

	public static RectTransform getCanvasRect()
	{
		return MainCanvas.getRectTransform();
	}

	public static RectTransform addToHlLayer(Transform t)
	{
		t.SetParent(instance.healthBarLayer, false);
		return instance.healthBarLayer;
	}

	public static void getChat(GameObject chatBalloon)
	{
		chatBalloon.transform.SetParent(instance.chatLayer, false);
	}

	public static void hideHealthBarLayer(bool hide)
	{
		instance.healthBarLayer.gameObject.SetActive(!hide);
	}

	public static HudItemSlot getSpecialItemSlot(int index)
	{
		return CombatHud.instance.itemSlots[index];
	}

	public static void getExtraPickup(int code)
	{
		// A negative code, one past the end of the array or one that points to an empty entry adds
		// nothing; a valid code adds one of that prefab to the tray.
		if (code < 0 || code >= instance.extraPickups.Length || instance.extraPickups[code] == null) {
			return;
		}
		GameData.addToPlayerConsumablesTray(instance.extraPickups[code], 1);
	}

	public static void show()
	{
		instance.gameObject.SetActive(true);
		showCharHud(true);
	}

	// slides the char hud in or out
	public static void showCharHud(bool show)
	{
		// Only the target changes here; Update moves the panel over the next frames.
		instance.charHudShown = show;
	}

	public static void showCharHudAtOnce(bool show)
	{
		instance.charHudShown = show;
		// Setting the position to the target at once leaves Update nothing to slide.
		instance.charHud.anchoredPosition = instance.getCharHudTarget();
	}

	public static void showObjetivesTab(bool show)
	{
		instance.objectivesTab.SetActive(show);
	}

	public static void writeOnObjetivesTab(string text)
	{
		instance.objectivesText.text = text;
	}

	public static void clearObjectives()
	{
		for (int i = 0; i < instance.objectives.Count; i++) {
			Destroy(instance.objectives[i]);
		}
		instance.objectives.Clear();
	}

	public static void addObjective(Sprite icon, string text)
	{
		GameObject entry = Instantiate(instance.objectiveRef);
		entry.transform.SetParent(instance.objectiveRef.transform.parent, false);
		entry.SetActive(true);
		RectTransform entryRect = entry.GetComponent<RectTransform>();
		// Each entry is pushed down one entry height for every entry already listed: with a height
		// of 30 and two entries listed, the third sits 60 below the template. clearObjectives
		// empties the list, so the next entry starts at the template's place again.
		entryRect.anchoredPosition = entryRect.anchoredPosition + new Vector2(0f, -entryRect.sizeDelta.y * instance.objectives.Count);
		entry.GetComponent<MapSmallIcon>().getData(icon, text);
		instance.objectives.Add(entry);
	}

	public static void showObjectiveData(float ratio, string text)
	{
		instance.objectiveBar.gameObject.SetActive(true);
		instance.objectiveBar.updateData(ratio, text);
	}

	public static void hideObjectiveData()
	{
		instance.objectiveBar.gameObject.SetActive(false);
	}

	// GameData and ZLInput also run where no hud is loaded
	public static void showMoney(float money)
	{
		if (instance == null) {
			return;
		}
		instance.moneyText.text = "$ " + money;
	}

	public static void showSaveWarning()
	{
		if (instance == null) {
			return;
		}
		instance.saveWarning.SetActive(true);
		// A call while the warning is already up restarts the full wait instead of adding to what
		// is left.
		instance.saveWarningCounter = instance.saveWarningTime;
	}

	public static void showItemFoundPopupOnHud(ItemID item, Vector3 worldPos)
	{
		showPopup(item.icon, item.name, worldPos);
	}

	public static void showItemFoundPopupOnHud(string text, Vector3 worldPos)
	{
		showPopup(null, text, worldPos);
	}

	static void showPopup(Sprite icon, string text, Vector3 worldPos)
	{
		GameObject popup = Instantiate(instance.itemFoundPopupRef);
		popup.transform.SetParent(instance.popupLayer, false);
		popup.SetActive(true);
		popup.GetComponent<MapSmallIcon>().getData(icon, text);

		RectTransform canvasRect = getCanvasRect();
		Vector3 vp = Camera.main.WorldToViewportPoint(worldPos);
		// Viewport coordinates run from 0 to 1 and are turned into an offset from the canvas
		// center. On a canvas 1920 wide, a vp.x of 0.75 gives 1440 - 960 = 480 to the right of
		// center.
		popup.GetComponent<RectTransform>().anchoredPosition = new Vector2(
			vp.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
			vp.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
	}

	public static void setInputGamepad()
	{
		if (instance == null) {
			return;
		}
		instance.setInputSigns(true);
	}

	public static void setInputMouse()
	{
		if (instance == null) {
			return;
		}
		instance.setInputSigns(false);
	}

	public void showRealityCheck(bool show)
	{
		realityCheckSign.SetActive(show);
		realityCheckButton.setOnRealityCheck(show);
	}

	public void showGrenadeInstructions(bool show, string text)
	{
		grenadeInstructions.SetActive(show);
		grenadeInstructionsText.text = text;
	}

	public void showWantedLevel(float ratio)
	{
		// A ratio of zero or less hides the bar, and a ratio above 1 is clamped so the bar shows
		// full.
		wantedLevel.SetActive(ratio > 0f);
		wantedLevelBar.fillAmount = Mathf.Clamp01(ratio);
	}

	void setInputSigns(bool gamepad)
	{
		for (int i = 0; i < gamepadSigns.Length; i++) {
			gamepadSigns[i].SetActive(gamepad);
		}
		for (int i = 0; i < mouseSigns.Length; i++) {
			mouseSigns[i].SetActive(!gamepad);
		}
	}

	Vector2 getCharHudTarget()
	{
		return charHudShown ? charHudShownPos : charHudShownPos + charHudHiddenOffset;
	}

	// the hud keeps working while the game is paused or slowed down
	void Update()
	{
		// The speed is set so that crossing the whole hidden offset takes charHudSlideTime: an
		// offset of 200 and a time of 0.3 give about 667 units per second. MoveTowards stops at
		// the target without overshooting it.
		float step = charHudHiddenOffset.magnitude / charHudSlideTime * Time.unscaledDeltaTime;
		charHud.anchoredPosition = Vector3.MoveTowards(charHud.anchoredPosition, getCharHudTarget(), step);

		if (saveWarningCounter > 0f) {
			saveWarningCounter -= Time.unscaledDeltaTime;
			// The warning is hidden on the frame the counter reaches or passes zero.
			if (saveWarningCounter <= 0f) {
				saveWarning.SetActive(false);
			}
		}
	}
}
