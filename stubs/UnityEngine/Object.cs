// Stand-in for the Unity engine: Object, with Unity's null, Instantiate, Destroy and the Find queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null)
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Clone(original, position, rotation, parent);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, null, null, parent);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, position, rotation, parent);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, null, null, parent);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			// For a child object this marks its whole root hierarchy, whereas Unity acts only on
			// root objects and warns for any other.
			if (go != null)
				go.transform.root.gameObject.sceneHandle = Engine.dontDestroyScene.handle;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c))
						found.Add(c);
			}
			// As in Unity, the array's element type is the type asked for, so (T[])FindObjectsOfType(typeof(T)) casts.
			Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(result);
			return result;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class SelectionBaseAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
