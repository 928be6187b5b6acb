/*
 * Loads listed scenes additively at startup, then initializes the start scene's Location roots.
 * Awake skips scenes already open and loads those marked loaded or at index numberOfStartScene.
 * Start waits each frame until the start scene is loaded, then calls initWithGameLaunch on each
 * root that has a Location. A negative numberOfStartScene turns off both the forced load and that
 * initialization.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class DD_SceneManager : MonoBehaviour
{
	private Location startingLocation;
	public List<SceneData> scenes;
	public int numberOfStartScene;

	void Awake()
	{
		if (scenes != null)
		{
			for (int j = 0; j < scenes.Count; j++)
			{
				int count = SceneManager.sceneCount;
				bool loaded = false;
				for (int i = 0; i < count; i++)
				{
					if (scenes[j].path == SceneManager.GetSceneAt(i).path)
					{
						loaded = true;
					}
				}

				if (!loaded)
				{
					if (scenes[j].loaded || numberOfStartScene == j)
					{
						string path = scenes[j].path;
						string[] pathSplitted = path.Split('/');
						// Scenes are loaded by bare file name; "Assets/Scenes/Level1.unity"
						// becomes "Level1".
						path = pathSplitted[pathSplitted.Length - 1].Replace(".unity", string.Empty);
						Debug.Log("Carregando cena: " + path);
						SceneManager.LoadSceneAsync(path, LoadSceneMode.Additive);
					}
					else
					{
						Debug.Log("A cena " + scenes[j].path + " foi marcada como 'unloaded'");
					}
				}
			}
		}
	}

	IEnumerator Start()
	{
		if(numberOfStartScene >= 0)
		{
			string startScnFullPath = scenes[numberOfStartScene].path;
			// For "Assets/Scenes/Level1.unity", nameStart is 14 and the dot is at 20, so the
			// length is 6 and the name is "Level1".
			int nameStart = startScnFullPath.LastIndexOf('/')+1;
			int nameLength = startScnFullPath.LastIndexOf('.') - nameStart;
			startScnFullPath = startScnFullPath.Substring(nameStart, nameLength);
			while (!SceneManager.GetSceneByName(startScnFullPath).isLoaded)
				yield return null;
			GameObject [] startSceneRootGos = SceneManager.GetSceneByName(startScnFullPath).GetRootGameObjects();
			foreach(var root in startSceneRootGos)
			{
				if (root.GetComponent<Location>() != null)
				{
					root.GetComponent<Location>().initWithGameLaunch();
				}
			}
		}
	}

	public void AddSceneToList(SceneData sd)
	{
		scenes.Add(sd);
	}
	public void resetList()
	{
		scenes = new List<SceneData>();
	}
}
