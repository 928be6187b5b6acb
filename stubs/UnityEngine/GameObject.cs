// Stand-in for the Unity engine: GameObject, its components, activation and the Find queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;
		internal int sceneHandle;
		internal bool active = true;
		/// <summary>
		/// Any string can be set as a tag here, while Unity throws for a tag that is not defined in
		/// its tag list.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted here, while Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool asAsset)
		{
			this.name = name;
			asset = asAsset;
			sceneHandle = Engine.CreationScene().handle;
			components.Add(new Transform { ownerObject = this });
			if (!asset)
				Engine.objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!active || asset || destroyed)
					return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public Scene scene
		{
			get { return new Scene(transform.root.gameObject.sceneHandle); }
		}

		public void SetActive(bool value)
		{
			if (value == active)
				return;
			List<GameObject> before = Engine.Hierarchy(this).Where(g => g.activeInHierarchy).ToList();
			active = value;
			Engine.ActivationChanged(this, before);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
					if (req != null && GetComponent(req) == null)
						AddComponent(req);
			if (type == typeof(RectTransform) && !(transform is RectTransform))
				return transform.ReplaceWith(new RectTransform());
			Component c = (Component)Activator.CreateInstance(type, true);
			c.ownerObject = this;
			components.Add(c);
			if (Engine.loadingScene != null)
				Engine.loadingScene.built.Add(this);
			else if (activeInHierarchy)
				Engine.Activate(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			foreach (GameObject g in Engine.Hierarchy(this))
				if (includeInactive || g.activeInHierarchy || (asset && g.activeSelf))
					found.AddRange(g.GetComponents<T>());
			return found.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1])
					continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == path[i];
				}
				if (match && (!name.StartsWith("/") || t.parent == null))
					return go;
			}
			return null;
		}
	}
}
