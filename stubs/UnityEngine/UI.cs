// Stand-in for the engine's UI: canvases, graphics, buttons, input fields, events and the event system.
// They hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public void SetAlpha(float a) => alpha = a;
		public float GetAlpha() => alpha;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		class PersistentCall { public Object target; public string method; }
		readonly List<UnityAction> calls = new List<UnityAction>();
		List<PersistentCall> persistent = new List<PersistentCall>();

		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();
		/// <summary>Host: a handler joined in the scene, as the editor does: the method is called by name on the target.</summary>
		public void AddPersistentListener(Object target, string method) => persistent.Add(new PersistentCall { target = target, method = method });
		public void Invoke()
		{
			foreach (var p in persistent.ToArray())
				if (p.target is Behaviour b && b) Engine.Call(b, p.method);
			foreach (var c in calls.ToArray()) c();
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		/// <summary>
		/// The alpha is set at once here and duration is ignored; Unity fades it over the duration.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
		public TextAnchor alignment;
		public int fontSize = 30;
		/// <summary>
		/// A guess from the line count here (two lines at size 30 give 72), while Unity measures
		/// the laid-out text.
		/// </summary>
		public float preferredHeight => (string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length) * fontSize * 1.2f;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public Image image => GetComponent<Image>();
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(1080, 1920);
	}

	public class GraphicRaycaster : Behaviour
	{
		public enum BlockingObjects { None, TwoD, ThreeD, All }
		public BlockingObjects blockingObjects;
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class EventSystem : Behaviour
	{
		public static EventSystem current => Object.FindObjectOfType<EventSystem>();
		public GameObject currentSelectedGameObject;
		/// <summary>
		/// Always false here, and RaycastAll finds nothing, while Unity raycasts the pointer
		/// against the UI.
		/// </summary>
		public bool IsPointerOverGameObject() => false;
		public bool IsPointerOverGameObject(int pointerId) => false;
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
	}
}
