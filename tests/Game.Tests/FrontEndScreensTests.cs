/*
 * Drives the title menu, the timed menu fade and the intro video frame by frame, then checks what
 * each screen shows and which scene becomes active. Each test builds its own scene objects. Title
 * wires a ScreenManager onto a camera that stays inactive until its screens are set. Intro
 * registers a sceneLoaded handler that creates the video player when the Intro scene loads. Click
 * and the Cancel and Submit presses hold an input for one frame and then release it, so each
 * action fires once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

// The title screens (J1) and the intro video (J2).
public class FrontEndScreensTests
{
	Camera cam;

	/// <summary>
	/// Each test starts from an empty world with no ScreenManager left over, because the manager is
	/// reached through its static instance.
	/// </summary>
	public FrontEndScreensTests()
	{
		Host.Reset();
		ScreenManager.instance = null;
	}

	// the title scene: a camera with the screen manager, a main menu of 3D buttons, its credits panel and a second screen
	ScreenMainMenu Title()
	{
		new GameObject("GeneralHud");
		GameObject camera = new GameObject("Camera");
		// The camera stays inactive until the manager's fader, start index and screen list are
		// filled in, so the manager wakes with them already in place.
		camera.SetActive(false);
		cam = camera.AddComponent<Camera>();
		ScreenManager manager = camera.AddComponent<ScreenManager>();
		manager.blackFader = new GameObject("Fader");
		manager.currentIndex = 0;

		ScreenMainMenu menu = new GameObject("MainMenu").AddComponent<ScreenMainMenu>();
		menu.mainButtons = new GameObject("Buttons");
		Button3D("buttonPlayGame", new Vector3(-2, 0, 10), menu.mainButtons);
		Button3D("buttonCredits", new Vector3(2, 0, 10), menu.mainButtons);
		Button3D("buttonFeedback", new Vector3(0, 3, 10), menu.mainButtons);
		menu.creditsScreen = new GameObject("Credits");
		menu.creditsScreen.AddComponent<CreditsScreen>();
		menu.feedbackScreen = new GameObject("Feedback");
		menu.feedbackScreen.AddComponent<FeedbackForm>();
		// Screen 0 is the menu and screen 1 is a bare ScreenBase, the screen the timed test
		// expects the manager to fade to.
		manager.screens = new[] { menu.gameObject, new GameObject("Next").AddComponent<ScreenBase>().gameObject };
		camera.SetActive(true);
		return menu;
	}

	static void Button3D(string name, Vector3 position, GameObject parent)
	{
		GameObject button = new GameObject(name);
		button.transform.SetParent(parent.transform);
		button.transform.position = position;
		button.AddComponent<BoxCollider>();
	}

	void Click(Vector3 position)
	{
		// Projects the world point through the title camera, so the click lands on the box
		// collider of the button placed at that point.
		Input.mousePosition = cam.WorldToScreenPoint(position);
		Input.SetMouseButton(0, true);
		Host.Frame();
		Input.SetMouseButton(0, false);
		Host.Frame();
	}

	[Fact]
	public void TitleMenuShowsCreditsUntilCancelThenPlayFadesIntoTheManagementScene()
	{
		SceneManager.SetBuildScenes("Title", "Management Scene");
		ScreenMainMenu menu = Title();
		// Half a second passes before the menu is expected to accept input.
		Host.Run(0.5f);
		Assert.True(menu.screenActive);

		// The right-hand button opens credits in place of the main buttons; Cancel brings the
		// buttons back, and the top button's feedback form closes on Submit.
		Click(new Vector3(2, 0, 10));
		Assert.False(menu.mainButtons.activeSelf);
		Assert.True(menu.creditsScreen.activeSelf);
		Input.SetButton("Cancel", true);
		Host.Frame();
		Input.SetButton("Cancel", false);
		Assert.True(menu.mainButtons.activeSelf);
		Assert.False(menu.creditsScreen.activeSelf);
		Click(new Vector3(0, 3, 10));
		Assert.True(menu.feedbackScreen.activeSelf);
		Input.SetButton("Submit", true);
		Host.Frame();
		Input.SetButton("Submit", false);
		Assert.True(menu.mainButtons.activeSelf);

		// Play leads to the management scene only with goToManagement set. The menu stops taking
		// input at once, and the scene changes between 0.5 and 1 second after the click while the
		// fade runs.
		menu.goToManagement = true;
		Click(new Vector3(-2, 0, 10));
		Assert.False(menu.screenActive);
		Host.Run(0.5f);
		Assert.NotEqual("Management Scene", SceneManager.GetActiveScene().name);
		Host.Run(0.5f);
		Assert.Equal("Management Scene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TimedMenuFadesToTheNextScreenWhichTakesInputOnceTheFadeEnds()
	{
		ScreenMainMenu menu = Title();
		menu.timed = true;
		menu.time = 1;
		ScreenBase next = ScreenManager.instance.screens[1].GetComponent<ScreenBase>();
		// With time 1 the menu is still shown 1.5 seconds in. By 2.1 seconds it has faded out and
		// the next screen is on, using the same camera.
		Host.Run(1.5f);
		Assert.True(menu.gameObject.activeSelf);

		Host.Run(0.6f);
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(next.gameObject.activeSelf);
		Assert.Same(cam, next.cam);
		// The next screen takes no input until a further 0.3 seconds have passed.
		Assert.False(next.screenActive);
		Host.Run(0.3f);
		Assert.True(next.screenActive);
	}

	static VideoPlayer Intro()
	{
		SceneManager.SetBuildScenes("Intro", "LoadGame");
		// The handler builds the 3-second clip only for the Intro scene. LoadScene followed by one
		// frame lets it run before the player is looked up.
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name == "Intro")
			{
				GameObject video = new GameObject("VideoPlayer");
				video.AddComponent<VideoPlayer>().clip = new VideoClip { name = "intro", length = 3.0 };
				video.AddComponent<ZLVideoPlayer>();
			}
		};
		SceneManager.LoadScene(0);
		Host.Frame();
		return Object.FindObjectOfType<VideoPlayer>();
	}

	[Fact]
	public void IntroVideoGivesWayToTheLoadScreenWhenItEnds()
	{
		Intro();
		// With a 3-second clip, Intro is still active at 2.9 seconds and LoadGame is active 0.2
		// seconds later.
		Host.Run(2.9f);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		Host.Run(0.2f);
		Assert.Equal("LoadGame", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void HoldingTheMouseSkipsTheIntroButNotInItsFirstSecond()
	{
		Intro();
		// The button is held from the start, yet the scene changes only between 0.9 and 1.1
		// seconds.
		Input.SetMouseButton(0, true);
		Host.Run(0.9f);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		Host.Run(0.2f);
		Assert.Equal("LoadGame", SceneManager.GetActiveScene().name);
	}
}
