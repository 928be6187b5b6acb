using UnityEngine;
using UnityEngine.SceneManagement;

public class GeneralValues : MonoBehaviour {

	public static GeneralValues instance;
	public static bool animationSkipFrames = false;	//low fps look for the animators (LowFpsController)

	public float ingameCameraSize = 14f;
	public float sellValueRatio = 0.5f;		//part of the price paid back when the player sells an item

	const int mainMenuSceneIndex = 0;			//first scene of the build, the game starts there (the old pause screen loaded "intro")

	void Awake(){
		instance = this;
	}

	void OnDestroy(){
		if(instance == this){
			instance = null;
		}
	}

	public static void returnToMainMenu(){
		Time.timeScale = 1;
		SceneManager.LoadScene(mainMenuSceneIndex);
	}

	//the "are you sure?" step of the pause menu's exit calls this: the game goes on until PausePopup.commitExitApp quits
	public static void exitApp(){
	}
}
