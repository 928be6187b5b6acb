using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroSceneMain : MonoBehaviour
{
	//leaves the load game screen: the game itself is the build scene that follows it
	public static void ZLinitGameLoad()
	{
		int gameSceneIndex = SceneManager.GetActiveScene().buildIndex + 1;
		Debug.Log("loading game scene " + gameSceneIndex);
		SceneManager.LoadScene(gameSceneIndex);
	}
}
