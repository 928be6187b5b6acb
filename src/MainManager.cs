/*
 * Tracks the scene to return to and whether the stage was won: loadScene records the active scene
 * as the return point and clears both flags, while exitStage saves defeat data unless
 * setStageComplete ran, restores time scale and loads the return scene flagged as coming from a
 * stage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainManager : MonoBehaviour
{
	//the scene a stage returns to when it is left
	static string returnSceneName = "Management Scene";
	static bool loadingFromStage;
	static bool stageComplete;

	public static void loadScene(string sceneName)
	{
		loadScene(sceneName, false);
	}

	public static void loadScene(string sceneName, bool additive)
	{
		string current = SceneManager.GetActiveScene().name;
		// An empty active scene name keeps the previous return scene.
		if (!string.IsNullOrEmpty(current))
		{
			returnSceneName = current;
		}
		loadingFromStage = false;
		stageComplete = false;
		Debug.Log("load scene: " + sceneName);
		SceneManager.LoadScene(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
	}

	public static bool isLoadingFromStage()
	{
		return loadingFromStage;
	}

	public static void setStageComplete()
	{
		stageComplete = true;
		if (GameData.instance != null)
		{
			GameData.instance.stageSucess = true;
		}
		Debug.Log("stage complete");
	}

	public static void exitStage()
	{
		if (!stageComplete && GameData.instance != null)
		{
			GameData.saveMapDefeatData();
		}
		Time.timeScale = 1;
		loadingFromStage = true;
		Debug.Log("exit stage, back to " + returnSceneName);
		SceneManager.LoadScene(returnSceneName, LoadSceneMode.Single);
	}
}
