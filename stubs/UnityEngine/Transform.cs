// Stand-in for the Unity engine: Transform, its hierarchy and the local/world conversions as Unity composes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation; }
			set { m_LocalRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// This stub multiplies the scales down the parent chain component by component and ignores
		/// rotation, so a rotated parent with non-uniform scale gives a different result than
		/// Unity, whose lossyScale is taken from the rotated world matrix.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return parentTransform == null ? m_LocalScale : Vector3.Scale(parentTransform.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		/// <summary>
		/// Any parent is accepted here, including this transform itself or one of its own
		/// descendants, which would make the parent chain loop; Unity refuses such a parent and
		/// leaves the hierarchy unchanged.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTransform)
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			List<GameObject> before = Engine.Hierarchy(gameObject).Where(g => g.activeInHierarchy).ToList();
			if (parentTransform != null)
			{
				gameObject.sceneHandle = gameObject.scene.handle;
				parentTransform.children.Remove(this);
			}
			parentTransform = p;
			if (p != null)
				p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (p != null && p.gameObject.asset)
				Engine.MakeAsset(gameObject);
			Engine.ActivationChanged(gameObject, before);
		}

		// A UI object's RectTransform takes the place of its Transform, keeping its place in the hierarchy.
		internal Transform ReplaceWith(Transform t)
		{
			t.ownerObject = ownerObject;
			t.m_LocalPosition = m_LocalPosition;
			t.m_LocalRotation = m_LocalRotation;
			t.m_LocalScale = m_LocalScale;
			t.parentTransform = parentTransform;
			if (parentTransform != null)
				parentTransform.children[parentTransform.children.IndexOf(this)] = t;
			foreach (Transform c in children)
			{
				c.parentTransform = t;
				t.children.Add(c);
			}
			children.Clear();
			ownerObject.components[0] = t;
			return t;
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public Vector3 InverseTransformDirection(Vector3 d)
		{
			return Quaternion.Inverse(rotation) * d;
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z), Space.Self);
		}

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z), Space.Self);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
