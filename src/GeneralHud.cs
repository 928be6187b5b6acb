using UnityEngine;
using UnityEngine.UI;

// the hud loaded from Resources "HUD/GeneralHud" and kept across scenes: hud camera, pause popup, fader, cutscene bars,
// and the in-stage parts (GameHud, CombatHud...) that are shown in a stage and hidden in management
public class GeneralHud : MonoBehaviour {
	public static GeneralHud instance;

	public bool veteran;
	public Camera hudCamera;
	public PausePopup pausePopup;
	public GameObject[] ingameParts = new GameObject[0];
	public GameObject cutsceneBars;
	public Image fader;
	public float fadeOutTime = 0.5f;

	float fadeCounter;

	void Awake()
	{
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// a hud that has lived through a frame is the veteran that ManagementSystem keeps over a newly loaded one
	void Start()
	{
		veteran = true;
	}

	public static Camera getHudCamera()
	{
		return instance.hudCamera;
	}

	public static void initAsIngame()
	{
		instance.pausePopup.setAsIngame();
		instance.showIngameParts(true);
		CombatHud.instance.refreshItemSlots();
	}

	public static void setupAsManagement(ManagementSystem ms)
	{
		instance.pausePopup.setAsManagement(ms);
		instance.showIngameParts(false);
	}

	public static void showPauseScreen(bool show)
	{
		if (show) {
			instance.pausePopup.gameObject.SetActive(true);
			instance.pausePopup.pausePopup.SetActive(true);
			instance.pausePopup.setPause(true);
		} else {
			instance.pausePopup.setZero();
			instance.pausePopup.gameObject.SetActive(false);
		}
	}

	public static void setFadeOut()
	{
		instance.fadeCounter = instance.fadeOutTime;
		instance.fader.gameObject.SetActive(true);
		instance.setFaderAlpha(1f);
	}

	public void initCutsceneMode()
	{
		cutsceneBars.SetActive(true);
		GameHud.showCharHud(false);
	}

	public void disableCutsceneMode()
	{
		cutsceneBars.SetActive(false);
	}

	void showIngameParts(bool show)
	{
		for (int i = 0; i < ingameParts.Length; i++) {
			ingameParts[i].SetActive(show);
		}
	}

	void setFaderAlpha(float a)
	{
		Color c = fader.color;
		c.a = a;
		fader.color = c;
	}

	// the game may be paused while the fade runs
	void Update()
	{
		if (fadeCounter > 0f) {
			fadeCounter -= Time.unscaledDeltaTime;
			if (fadeCounter <= 0f) {
				fader.gameObject.SetActive(false);
			} else {
				setFaderAlpha(fadeCounter / fadeOutTime);
			}
		}
	}
}
