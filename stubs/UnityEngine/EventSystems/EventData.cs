// Stand-in for UnityEngine.EventSystems BaseEventData, PointerEventData and RaycastResult (Unity UI): what a pointer event carries.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
		/// <summary>
		/// Nothing here sets used to true, unlike Unity, whose Use() does.
		/// </summary>
		public virtual bool used { get; private set; }

		public virtual void Reset()
		{
			used = false;
		}
	}

	public class BaseEventData : AbstractEventData
	{
		/// <summary>
		/// The event system argument is dropped, unlike Unity, whose BaseEventData keeps it for
		/// currentInputModule and selectedObject.
		/// </summary>
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			eligibleForClick = false;
			pointerId = -1;
			useDragThreshold = true;
		}

		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool useDragThreshold { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }

		public Camera pressEventCamera
		{
			get { return pointerPressRaycast.eventCamera; }
		}

		public bool IsPointerMoving()
		{
			return delta.sqrMagnitude > 0f;
		}

		public override string ToString()
		{
			return "pointer " + pointerId + " at " + position + " delta " + delta + " press " + pointerPress + " drag " + pointerDrag;
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public float index;
		public int depth;
		public int sortingOrder;
		public Vector2 screenPosition;
		/// <summary>Stand-in for module.eventCamera: the camera of the hit's canvas (null for a screen-space canvas).</summary>
		internal Camera eventCamera;

		public override string ToString()
		{
			return gameObject == null ? "" : "Name: " + gameObject.name + "\nscreenPosition: " + screenPosition + "\ndepth: " + depth;
		}
	}
}
