// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject ownerObject;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public GameObject gameObject
		{
			get { return ownerObject; }
		}

		// Engine components that act when their object first becomes active (playOnAwake).
		internal virtual void EngineAwake() { }

		public Transform transform
		{
			get { return ownerObject.transform; }
		}

		public override string name
		{
			get { return ownerObject.name; }
			set { ownerObject.name = value; }
		}

		public string tag
		{
			get { return ownerObject.tag; }
			set { ownerObject.tag = value; }
		}

		/// <summary>
		/// A tag that is not defined just gives false in this stub, while Unity reports an error
		/// for it.
		/// </summary>
		public bool CompareTag(string t)
		{
			return ownerObject.tag == t;
		}

		public T GetComponent<T>()
		{
			return ownerObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return ownerObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return ownerObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return ownerObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return ownerObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return ownerObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return ownerObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return ownerObject.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName)
		{
			ownerObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			ownerObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			ownerObject.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value == m_Enabled)
					return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			// An unknown method name leaves m null and throws here, while Unity logs that the
			// coroutine couldn't be started and goes on.
			return StartCoroutine((IEnumerator)m.Invoke(this, value != null ? new[] { value } : null));
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal bool done;
		internal object waitingOn;
		internal float resumeTime;
		internal int resumeFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal float seconds;

		public WaitForSecondsRealtime(float time)
		{
			seconds = time;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
