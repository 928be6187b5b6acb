// The start: does the host's part for the game's boot. It gives the build scenes, builds each scene's objects in code
// when the scene loads (Unity would read them from the scene files, which this project does not hold), and runs frames.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

static class Program
{
	static void Main(string[] args)
	{
		SceneManager.SetBuildScenes("Assets/Scenes/Intro.unity", "Assets/Scenes/LoadGame.unity");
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
		for (int i = 0; i < 60 * 10 && !SceneManager.GetSceneByName("LoadGame").isLoaded; i++)
			Host.Frame();
		string scenes = string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
		Console.WriteLine("Loaded scenes: " + scenes + " after " + Time.time.ToString("0.00") + " s");
	}
}
