// Stand-in for the Unity engine: RectTransform, Canvas, UnityEngine.UI (Graphic, Text, Image, Selectable, Button with its
// onClick listeners) and UnityEngine.EventSystems. They keep the values the code writes; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction a in listeners.ToArray())
				a();
		}
	}
}

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		Vector2 AnchorPoint
		{
			get
			{
				RectTransform p = parent as RectTransform;
				if (p == null)
					return Vector2.zero;
				Rect r = p.rect;
				return new Vector2(r.x + r.width * anchorMin.x, r.y + r.height * anchorMin.y);
			}
		}

		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorPoint; }
			set
			{
				Vector2 a = AnchorPoint;
				localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z);
			}
		}

		public Rect rect
		{
			// The size comes from sizeDelta alone, which matches Unity only when the anchors meet
			// at one point; Unity adds the parent's size times the anchor spread.
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public class Canvas : Behaviour
	{
		public float referencePixelsPerUnit = 100f;
		public RenderMode renderMode;
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
			if (cam != null)
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
				float enter;
				if (!plane.Raycast(ray, out enter))
					return false;
				world = ray.GetPoint(enter);
			}
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : Behaviour
	{
		public void Select()
		{
			EventSystems.EventSystem es = EventSystems.EventSystem.current;
			if (es != null)
				es.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Camera pressEventCamera { get; set; }
	}

	public interface IEventSystemHandler { }

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }

		void OnEnable()
		{
			current = this;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}

		// Over an active UI graphic of a screen-space-overlay canvas, where UI units are pixels.
		public bool IsPointerOverGameObject()
		{
			Vector3 mouse = Input.mousePosition;
			foreach (UI.Graphic g in FindObjectsOfType<UI.Graphic>())
			{
				RectTransform rt = g.rectTransform;
				Canvas canvas = g.GetComponentInParent<Canvas>();
				if (!g.enabled || !g.raycastTarget || rt == null || canvas == null || canvas.renderMode != RenderMode.ScreenSpaceOverlay)
					continue;
				Vector2 local;
				if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, mouse, null, out local) && rt.rect.Contains(local))
					return true;
			}
			return false;
		}
	}
}
