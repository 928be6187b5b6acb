// Stand-in for the Unity engine: the player loop (life cycle, messages, coroutines, Invoke, Destroy) and the Host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// The one part Unity doesn't have: play/ and the tests drive the engine through it.
	public static class Host
	{
		public static void Frame()
		{
			Engine.Frame();
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / Time.frameStep - 0.0001f);
			for (int i = 0; i < frames; i++)
				Engine.Frame();
		}

		public static void Reset()
		{
			Engine.Reset();
		}

		// A prefab built in code: an object outside every scene that no message reaches until it is instantiated.
		public static GameObject Asset(string name)
		{
			return new GameObject(name, true);
		}
	}

	internal class InvokeEntry
	{
		internal MonoBehaviour owner;
		internal string method;
		internal float time;
	}

	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static event Action onReset;
		internal static bool inFixed;

		internal static List<SceneData> scenes = new List<SceneData>();
		internal static SceneData activeScene;
		internal static SceneData loadingScene;
		internal static SceneData dontDestroyScene;
		internal static List<SceneData> pendingLoads = new List<SceneData>();

		static Engine()
		{
			Reset();
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects = new List<GameObject>();
			coroutines = new List<Coroutine>();
			invokes = new List<InvokeEntry>();
			destroyQueue = new List<KeyValuePair<Object, float>>();
			pendingLoads = new List<SceneData>();
			dontDestroyScene = new SceneData("DontDestroyOnLoad", "", -1) { isLoaded = true };
			activeScene = new SceneData("", "", -1) { isLoaded = true };
			scenes = new List<SceneData> { activeScene };
			loadingScene = null;
			Time.Reset();
			if (onReset != null)
				onReset();
		}

		internal static SceneData CreationScene()
		{
			return loadingScene ?? activeScene;
		}

		internal static SceneData FindScene(int handle)
		{
			if (handle == dontDestroyScene.handle)
				return dontDestroyScene;
			return scenes.FirstOrDefault(s => s.handle == handle);
		}

		internal static IEnumerable<GameObject> Hierarchy(GameObject root)
		{
			yield return root;
			foreach (Transform c in root.transform.children.ToList())
				foreach (GameObject g in Hierarchy(c.gameObject))
					yield return g;
		}

		internal static void MakeAsset(GameObject go)
		{
			foreach (GameObject g in Hierarchy(go))
			{
				g.asset = true;
				objects.Remove(g);
			}
		}

		// Awake and OnEnable for the components of an object that became part of the running game.
		internal static void AwakeAll(GameObject root)
		{
			foreach (GameObject g in Hierarchy(root).ToList())
				foreach (Component c in g.components.ToArray())
					if (g.activeInHierarchy && !c.awoken)
						Activate(c);
		}

		internal static void MakeLive(GameObject go)
		{
			foreach (GameObject g in Hierarchy(go))
			{
				g.asset = false;
				objects.Add(g);
			}
		}

		// Life cycle

		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			string key = type.FullName + ":" + name + ":" + paramCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethod && (paramCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == paramCount));
				if (found != null)
					break;
			}
			methods[key] = found;
			return found;
		}

		internal static bool Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null)
				return false;
			Invoke(c, m, args);
			return true;
		}

		static void Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(c, args);
				IEnumerator routine = r as IEnumerator;
				if (routine != null && c is MonoBehaviour && c.gameObject.activeInHierarchy)
					StartCoroutine((MonoBehaviour)c, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed)
					continue;
				MethodInfo m = FindMethod(c.GetType(), name, -1);
				if (m == null)
					continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				object arg = value;
				if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType)
					arg = Activator.CreateInstance(ps[0].ParameterType);
				Invoke(c, m, ps.Length == 1 ? new[] { arg } : new object[0]);
			}
			return received;
		}

		internal static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null && !c.awoken)
			{
				c.awoken = true;
				c.EngineAwake();
			}
			if (mb == null || c.destroyed)
				return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
				Call(mb, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, List<GameObject> before)
		{
			foreach (GameObject g in Hierarchy(go).ToList())
			{
				bool was = before.Contains(g);
				if (g.activeInHierarchy && !was)
				{
					foreach (Component c in g.components.ToArray())
						if (g.activeInHierarchy)
							Activate(c);
				}
				else if (!g.activeInHierarchy && was)
				{
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb == null || mb.destroyed)
							continue;
						coroutines.ForEach(r => { if (r.owner == mb) r.done = true; });
						if (mb.enabled && mb.awoken)
							Call(mb, "OnDisable");
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy)
				return;
			if (!mb.awoken)
			{
				Activate(mb);
				return;
			}
			Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
		}

		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && mb.awoken && mb.enabled && go.activeInHierarchy)
						yield return mb;
				}
			}
		}

		static void Pass(string message)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (!mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
				if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
					Call(mb, message);
			}
		}

		internal static void Frame()
		{
			Time.BeginFrame();
			// Time moves a fixed 1/60 s (scaled) each frame, so with the 0.02 fixed step
			// FixedUpdate runs five times in six frames: frame 1 leaves 0.0167 in the accumulator,
			// and frames 2 to 6 each reach 0.02 once. In Unity the count follows the real frame
			// time.
			Time.fixedAccumulator += Time.frameStep * Time.timeScale;
			while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.timeScale > 0f)
			{
				Time.fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				inFixed = true;
				Pass("FixedUpdate");
				Physics.Step();
				inFixed = false;
				RunCoroutines(r => r.waitingOn is WaitForFixedUpdate);
			}
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (!mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			Pass("Update");
			RunInvokes();
			RunCoroutines(Ready);
			Pass("LateUpdate");
			RunCoroutines(r => r.waitingOn is WaitForEndOfFrame);
			RunDestroys();
			SceneManager.ProcessLoads();
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.waitingOn;
			if (w == null)
				return Time.frameCount >= c.resumeFrame;
			if (w is WaitForSeconds || w is WaitForSecondsRealtime)
				return (w is WaitForSeconds ? Time.time : Time.realtimeSinceStartup) >= c.resumeTime;
			if (w is Coroutine)
				return ((Coroutine)w).done;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate)
				return false;
			return Time.frameCount >= c.resumeFrame;
		}

		static void RunCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
					c.done = true;
				else if (ready(c))
					Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0)
				{
					c.done = true;
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (c.done)
					return;
				if (!moved)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.waitingOn = y;
				c.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds)
					c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForSecondsRealtime)
					c.resumeTime = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)y).seconds;
				return;
			}
		}

		// Invoke

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.time > Time.time || !invokes.Contains(i))
					continue;
				invokes.Remove(i);
				if (!Call(i.owner, i.method))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// Destroy

		internal static void QueueDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void RunDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				List<KeyValuePair<Object, float>> due = destroyQueue.Where(d => d.Value <= Time.time).ToList();
				if (due.Count == 0)
					return;
				destroyQueue = destroyQueue.Except(due).ToList();
				foreach (KeyValuePair<Object, float> d in due)
					if (!d.Key.destroyed)
						DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> all = Hierarchy(go).ToList();
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && c.awoken && g.activeInHierarchy)
							Call(c, "OnDisable");
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && c.awoken)
							Call(c, "OnDestroy");
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components)
						c.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
					return;
				}
				if (comp is MonoBehaviour && ((MonoBehaviour)comp).enabled && comp.awoken && comp.gameObject.activeInHierarchy)
					Call(comp, "OnDisable");
				if (comp is MonoBehaviour && comp.awoken)
					Call(comp, "OnDestroy");
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
			}
			else
				obj.destroyed = true;
		}
	}

	// Instantiate: copies a whole hierarchy, each component's serialized fields, and points references into the copy at the copies.
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				// Objects that are neither a GameObject nor a Component get a shallow
				// MemberwiseClone here, so lists and other referenced objects stay shared with the
				// original, while Unity's Instantiate copies their serialized data.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneObject(source, map);
			foreach (KeyValuePair<object, object> pair in map.ToList())
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map, 0);
			root.name = source.name + "(Clone)";
			if (parent != null)
			{
				root.transform.parentTransform = parent;
				parent.children.Add(root.transform);
			}
			if (position.HasValue)
			{
				root.transform.position = position.Value;
				root.transform.rotation = rotation.Value;
			}
			if (parent != null && parent.gameObject.asset)
				return (Object)map[original];
			root.sceneHandle = Engine.CreationScene().handle;
			Engine.MakeLive(root);
			if (Engine.loadingScene == null)
				Engine.AwakeAll(root);
			else
				Engine.loadingScene.built.Add(root);
			return (Object)map[original];
		}

		static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.active = source.active;
			if (source.transform is RectTransform)
				copy.transform.ReplaceWith(new RectTransform());
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1))
			{
				if (c.destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.ownerObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject cc = CloneObject(child.gameObject, map);
				cc.transform.parentTransform = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
						continue;
					object value;
					if (TryCopy(f.GetValue(src), map, engine, depth, out value))
						f.SetValue(dst, value);
				}
			}
		}

		static bool TryCopy(object v, Dictionary<object, object> map, bool engine, int depth, out object result)
		{
			result = v;
			// Delegates are carried into the copy and bound to the cloned target when their target
			// was cloned, while Unity does not serialize delegate fields, so its clones keep only
			// the value the field gets on creation.
			Delegate call = v as Delegate;
			object target;
			if (call != null && call.Target is Object && map.TryGetValue(call.Target, out target))
			{
				result = Delegate.CreateDelegate(call.GetType(), target, call.Method);
				return true;
			}
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType)
				return true;
			if (v is Object)
			{
				object mapped;
				if (map.TryGetValue(v, out mapped))
					result = mapped;
				return true;
			}
			if (depth > 7)
				return false;
			Type type = v.GetType();
			if (type.IsArray)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					n.SetValue(TryCopy(a.GetValue(i), map, engine, depth + 1, out e) ? e : a.GetValue(i), i);
				}
				result = n;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v;
				IList n = (IList)Activator.CreateInstance(type);
				foreach (object item in l)
				{
					object e;
					n.Add(TryCopy(item, map, engine, depth + 1, out e) ? e : item);
				}
				result = n;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(v, n, map, depth + 1);
				result = n;
				return true;
			}
			return engine;
		}
	}
}
