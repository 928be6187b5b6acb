// Stand-in for the Unity engine: Time, Debug, Random, Application, Resources, TextAsset, LayerMask and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		internal const float frameStep = 1f / 60f;
		internal static float fixedAccumulator;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; private set; }

		public static float deltaTime
		{
			get { return Engine.inFixed ? fixedDeltaTime : frameStep * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return frameStep; }
		}

		/// <summary>
		/// This advances only by the fixed 1/60 s of each frame, not by the real clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		internal static void BeginFrame()
		{
			frameCount++;
			time += frameStep * timeScale;
			unscaledTime += frameStep;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			fixedAccumulator = 0f;
			time = unscaledTime = fixedTime = 0f;
			frameCount = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}

		/// <summary>
		/// Break and DrawLine do nothing in this stub, while Unity pauses the editor or draws the
		/// line in the Scene view.
		/// </summary>
		public static void Break() { }

		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	public static class Random
	{
		/// <summary>
		/// The seed is 0 and is set again on every Engine reset, so each run repeats the same
		/// numbers, unlike Unity's Random, which starts from a varying seed.
		/// </summary>
		static System.Random rng = new System.Random(0);

		static Random()
		{
			Engine.onReset += () => rng = new System.Random(0);
		}

		public static float value
		{
			get { return (float)rng.NextDouble(); }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)rng.NextDouble();
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}

		[Obsolete("Use Random.Range instead")]
		public static float RandomRange(float min, float max)
		{
			return Range(min, max);
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); }
		}
	}

	public static class Application
	{
		static string dataPath;

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
					dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "Game");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(string name)
		{
			SceneManager.LoadScene(name);
		}

		/// <summary>
		/// This is only logged here, while Unity opens the URL.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>
		/// This is only logged here, while Unity closes the player.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }

		public override string ToString()
		{
			return text;
		}
	}

	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static Resources()
		{
			Engine.onReset += () => loaded = new Dictionary<string, Object>();
		}

		// Host: registers an object built in code (a prefab) under a Resources path.
		public static void Add(string path, Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go != null)
				Engine.MakeAsset(go.transform.root.gameObject);
			loaded[path] = obj;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found;
			if (loaded.TryGetValue(path, out found) && found != null)
			{
				if (systemTypeInstance.IsInstanceOfType(found))
					return found;
				GameObject go = found as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
					return go.GetComponent(systemTypeInstance);
				if (!typeof(TextAsset).IsAssignableFrom(systemTypeInstance))
					return null;
			}
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				byte[] data = File.ReadAllBytes(file);
				TextAsset t = new TextAsset { name = Path.GetFileName(path), bytes = data, text = System.Text.Encoding.UTF8.GetString(data) };
				loaded[path] = t;
				return t;
			}
			// These types come back as a new empty object even when no file exists, while Unity
			// returns null for a missing asset.
			if (typeof(Texture).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(Sprite)
				|| systemTypeInstance == typeof(AudioClip) || systemTypeInstance == typeof(Material))
			{
				Object art = (Object)Activator.CreateInstance(systemTypeInstance, true);
				art.name = Path.GetFileName(path);
				loaded[path] = art;
				return art;
			}
			return null;
		}
	}

	public struct LayerMask
	{
		static string[] names;
		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			return new LayerMask { m_Mask = intVal };
		}

		// Layer names are project settings: ProjectSettings/Layers.txt beside the game, one name a line, the line's index is the layer.
		static string[] Names
		{
			get
			{
				if (names == null)
				{
					string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt");
					names = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Trim()).ToArray() : new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
				}
				return names;
			}
		}

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Names, layerName);
		}
	}

	public static class Screen
	{
		public static int width
		{
			// The size is fixed at 1280 by 720 here, unlike Unity, which reports the real screen
			// or window size.
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}
	}
}
