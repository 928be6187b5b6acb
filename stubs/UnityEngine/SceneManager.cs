// Stand-in for the Unity engine: scenes, the build-scene list and scene loading (loads finish at the end of the frame).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	internal class SceneData
	{
		internal static int count;
		internal readonly int handle;
		internal readonly string name;
		internal readonly string path;
		internal readonly int buildIndex;
		internal bool isLoaded;
		internal LoadSceneMode mode;
		internal AsyncOperation operation;
		// objects given components during the scene-loaded callback: they wake after it, wherever they stand by then
		internal List<GameObject> built = new List<GameObject>();

		internal SceneData(string name, string path, int buildIndex)
		{
			handle = ++count;
			this.name = name;
			this.path = path;
			this.buildIndex = buildIndex;
		}
	}

	public struct Scene
	{
		readonly int m_Handle;

		internal Scene(int handle)
		{
			m_Handle = handle;
		}

		internal int handle
		{
			get { return m_Handle; }
		}

		SceneData data
		{
			get { return Engine.FindScene(m_Handle); }
		}

		public string name
		{
			get { return data == null ? null : data.name; }
		}

		public string path
		{
			get { return data == null ? null : data.path; }
		}

		public int buildIndex
		{
			get { return data == null ? -1 : data.buildIndex; }
		}

		public bool isLoaded
		{
			get { return data != null && data.isLoaded; }
		}

		public bool IsValid()
		{
			return data != null;
		}

		public GameObject[] GetRootGameObjects()
		{
			int h = m_Handle;
			return Engine.objects.Where(g => g.transform.parent == null && g.sceneHandle == h && !g.destroyed).ToArray();
		}

		public static bool operator ==(Scene a, Scene b)
		{
			return a.m_Handle == b.m_Handle;
		}

		public static bool operator !=(Scene a, Scene b)
		{
			return a.m_Handle != b.m_Handle;
		}

		public override bool Equals(object other)
		{
			return other is Scene && (Scene)other == this;
		}

		public override int GetHashCode()
		{
			return m_Handle;
		}
	}

	public static class SceneManager
	{
		static string[] buildScenes = new string[0];

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager()
		{
			Engine.onReset += () =>
			{
				buildScenes = new string[0];
				sceneLoaded = null;
			};
		}

		// Host: the scenes in the build, by index (a name, or a path such as Assets/Scenes/Name.unity).
		public static void SetBuildScenes(params string[] scenePaths)
		{
			buildScenes = scenePaths;
		}

		public static int sceneCount
		{
			get { return Engine.scenes.Count; }
		}

		public static Scene GetSceneAt(int index)
		{
			return new Scene(Engine.scenes[index].handle);
		}

		public static Scene GetActiveScene()
		{
			return new Scene(Engine.activeScene.handle);
		}

		public static Scene GetSceneByName(string name)
		{
			SceneData d = Engine.scenes.FirstOrDefault(s => s.name == name || s.path == name);
			return new Scene(d == null ? 0 : d.handle);
		}

		public static void LoadScene(string sceneName)
		{
			LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			LoadSceneAsync(sceneName, mode);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
		}

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			LoadSceneAsync(sceneBuildIndex, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			int index = Array.FindIndex(buildScenes, p => p == sceneName || NameOf(p) == sceneName);
			if (index < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			return LoadSceneAsync(index, mode);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= buildScenes.Length)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			string path = buildScenes[sceneBuildIndex];
			SceneData d = new SceneData(NameOf(path), path, sceneBuildIndex) { mode = mode, operation = new AsyncOperation() };
			Engine.scenes.Add(d);
			Engine.pendingLoads.Add(d);
			return d.operation;
		}

		static string NameOf(string path)
		{
			return Path.GetFileNameWithoutExtension(path);
		}

		internal static void ProcessLoads()
		{
			foreach (SceneData d in Engine.pendingLoads.ToArray())
			{
				Engine.pendingLoads.Remove(d);
				if (!Engine.scenes.Contains(d))
					continue;
				if (d.mode == LoadSceneMode.Single)
				{
					foreach (SceneData other in Engine.scenes.ToArray())
						if (other != d && !Engine.pendingLoads.Contains(other))
							Unload(other);
					Engine.activeScene = d;
				}
				d.isLoaded = true;
				d.operation.isDone = true;
				SceneData previous = Engine.loadingScene;
				Engine.loadingScene = d;
				try
				{
					if (sceneLoaded != null)
						sceneLoaded(new Scene(d.handle), d.mode);
				}
				finally
				{
					Engine.loadingScene = previous;
				}
				foreach (GameObject root in new Scene(d.handle).GetRootGameObjects())
					Engine.AwakeAll(root);
				foreach (GameObject go in d.built)
					if (!go.destroyed)
						Engine.AwakeAll(go);
				d.built.Clear();
			}
		}

		static void Unload(SceneData d)
		{
			foreach (GameObject root in new Scene(d.handle).GetRootGameObjects())
				Engine.DestroyNow(root);
			Engine.scenes.Remove(d);
			d.isLoaded = false;
			if (Engine.activeScene == d)
				Engine.activeScene = Engine.scenes.FirstOrDefault(s => s.isLoaded) ?? Engine.activeScene;
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync")]
		public static bool UnloadScene(string sceneName)
		{
			SceneData d = Engine.scenes.FirstOrDefault(s => s.name == sceneName || s.path == sceneName);
			if (d == null)
				return false;
			Unload(d);
			return true;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			// The scene is unloaded at once and the returned operation is already done, unlike
			// Unity, where unloading runs over later frames and the last remaining loaded scene
			// cannot be unloaded.
			return UnloadScene(sceneName) ? new AsyncOperation { isDone = true } : null;
		}

		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			if (go.transform.parent == null && Engine.FindScene(scene.handle) != null)
				go.sceneHandle = scene.handle;
		}
	}
}
