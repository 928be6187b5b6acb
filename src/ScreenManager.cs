/*
 * Owns a set of screen GameObjects and switches between them with a timed black fade, reached
 * through a static instance set in Awake. A switch request disables the current ScreenBase and
 * sets onFadeIn. Update waits fadeTime plus blackTime, then fadeInComplete hides the old screen
 * and either initialises the target screen or loads a scene. initScreen then starts a fade out,
 * after which the new screen is enabled. Only one pending target is held, so a later request
 * overwrites an earlier one.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour {
	public int currentIndex=1;
	int targetScreen=-1;
	string newSceneName = string.Empty;

	public GameObject blackFader;	
	float fadeTime = 0.2f;

	public GameObject[] screens;
	static ScreenManager _instance;
	public static ScreenManager instance {
		get {return _instance;}
		set {_instance = value;}
	}


	Camera cam;
	GameObject generalHud;

	
	void Awake () {		
		// Every static method goes through instance, so none can run before this Awake.
		instance = this;
		cam=GetComponent<Camera>();
		generalHud = GameObject.Find("GeneralHud");

		if(generalHud==null)
		{
			generalHud = Instantiate(Resources.Load("HUD/GeneralHud")) as GameObject;
		}
	}


	void Start () {
		blackFader.SetActive(true);
		for(int i=0;i<screens.Length;i++)
		{screens[i].SetActive(false);}
		
		// currentIndex, 1 by default, picks the first screen shown and must be a valid index into
		// screens.
		initScreen(currentIndex);
	}
	
	public static void fadeInToNewScreen(int screenIndex)
	{
		instance.screens[instance.currentIndex].GetComponent<ScreenBase>().disable();
		instance.targetScreen = screenIndex;
		instance.initFadeIn();
	}

	public static void fadeInToNewScreen(int screenIndex, string loadNewSceneName)
	{
		instance.newSceneName = loadNewSceneName;
		instance.screens[instance.currentIndex].GetComponent<ScreenBase>().disable();
		instance.targetScreen = screenIndex;
		instance.initFadeIn();
	}

	public static void fadeInToNewScene(string sceneName)
	{
		instance.screens[instance.currentIndex].GetComponent<ScreenBase>().disable();
		instance.targetScreen = -1;
		instance.targetScene = sceneName;
		instance.initFadeIn();
	}

	private float counter=0;	
	bool onFadeOut;
	bool onFadeIn;	
	float blackTime;

	void initFadeOut()
	{
		onFadeOut=true;
		counter = fadeTime;
	}

	void initFadeIn()
	{
		onFadeIn=true;
		counter = fadeTime;
		blackTime = 0.5f;
	}

	public static void fadeOutComplete()
	{
		instance.screens[instance.currentIndex].GetComponent<ScreenBase>().enable();
	}

	string targetScene = string.Empty;

	public static void fadeInComplete()
	{
		instance.screens[instance.currentIndex].SetActive(false);

		// A negative targetScreen, set by fadeInToNewScene, means load targetScene instead of
		// showing a screen.
		if(instance.targetScreen>=0)
			instance.initScreen(instance.targetScreen);
		else Application.LoadLevel(instance.targetScene);	
	}

	void initScreen(int screenIndex)
	{
		currentIndex = screenIndex;
		screens[currentIndex].SetActive(true);
		screens[currentIndex].GetComponent<ScreenBase>().initScreen(cam);
		initFadeOut();
	}


	void Update ()
	{		
		// counter runs down every frame even when idle; initFadeIn and initFadeOut reset it to
		// fadeTime.
		counter-=Time.deltaTime;

		if(onFadeIn)
		{
			// Example: with fadeTime 0.2 and blackTime 0.5, fadeInComplete fires about 0.7 s after
			// the request.
			if(counter<0)
			{
				blackTime-=Time.deltaTime;
				if(blackTime<=0)
				{
					fadeInComplete();
					onFadeIn=false;
					// Set by the two-argument overload, so the target screen is initialised first
					// and the scene load follows in the same frame.
					if(newSceneName!=string.Empty)
					{
						Application.LoadLevel(newSceneName);
					}
				}
				
			}
		}
		else if(onFadeOut)
		{
			if(counter<0)
			{
				fadeOutComplete();
				onFadeOut=false;

			}
		}
	}
}
