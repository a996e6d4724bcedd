// Stand-in for UnityEngine.EventSystems.EventSystem with the work of Unity's StandaloneInputModule (Unity UI): each
// frame it reads Input (touches, else the mouse's left button and scroll wheel), raycasts the UI graphics under each
// pointer and sends enter/exit, down/up/click, potential/begin/drag/end-drag and scroll events to the handlers.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		const int MouseId = -1;

		static readonly List<EventSystem> systems = new List<EventSystem>();

		[SerializeField] int m_DragThreshold = 10;
		[NonSerialized] GameObject m_CurrentSelected;
		[NonSerialized] bool m_SelectionGuard;
		[NonSerialized] readonly Dictionary<int, PointerEventData> m_Pointers = new Dictionary<int, PointerEventData>();
		[NonSerialized] readonly List<RaycastResult> m_RaycastCache = new List<RaycastResult>();

		/// <summary>The first enabled event system; null while it is disabled (ScreenManager disables it during transitions).</summary>
		public static EventSystem current
		{
			get { return systems.Count > 0 ? systems[0] : null; }
		}

		public int pixelDragThreshold
		{
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		public bool alreadySelecting
		{
			get { return m_SelectionGuard; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			// Pointers are dropped with no pointer-exit events and the selection is kept, unlike
			// Unity, whose pointer input module sends exits and clears the selection when it is
			// deactivated.
			m_Pointers.Clear();
			base.OnDisable();
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			if (selected == m_CurrentSelected)
				return;
			m_SelectionGuard = true;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		/// <summary>
		/// The UI graphics under eventData.position, topmost first: by the root canvas's sortingOrder, then root canvas
		/// order (index; a later root draws on top), then depth (hierarchy order inside the canvas; later draws on top).
		/// Only active, enabled graphics with raycastTarget count, and not below an enabled CanvasGroup that blocks nothing.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			List<Canvas> roots = new List<Canvas>();
			// Canvases are found directly, whether or not they carry a GraphicRaycaster, unlike
			// Unity, which raycasts only through enabled raycaster components.
			foreach (Canvas canvas in FindObjectsOfType<Canvas>())
				if (canvas.isActiveAndEnabled && canvas.isRootCanvas)
					roots.Add(canvas);
			int depth = 0;
			for (int i = 0; i < roots.Count; i++)
			{
				Camera camera = EventCamera(roots[i]);
				if (roots[i].renderMode == RenderMode.WorldSpace && camera == null)
					continue;
				CollectHits(roots[i].transform, true, eventData.position, camera, roots[i].sortingOrder, i, ref depth, raycastResults);
			}
			raycastResults.Sort((a, b) => a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder)
				: a.index != b.index ? b.index.CompareTo(a.index) : b.depth.CompareTo(a.depth));
		}

		/// <summary>Null for a screen-space canvas, whose world units are screen pixels; the world camera for a world-space one.</summary>
		static Camera EventCamera(Canvas root)
		{
			// A screen-space-camera canvas also gets null here even with a world camera set,
			// unlike Unity's GraphicRaycaster, which uses that camera.
			if (root.renderMode != RenderMode.WorldSpace)
				return null;
			return root.worldCamera != null ? root.worldCamera : Camera.main;
		}

		static void CollectHits(Transform t, bool hittable, Vector2 position, Camera camera, int sortingOrder, int canvasIndex, ref int depth, List<RaycastResult> results)
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				if (group.enabled)
					hittable = (hittable || group.ignoreParentGroups) && group.blocksRaycasts;
			foreach (Graphic graphic in t.GetComponents<Graphic>())
			{
				if (!graphic.isActiveAndEnabled)
					continue;
				int graphicDepth = depth++;
				// Only the graphic's rectangle is tested: masks, clipping and other raycast
				// filters such as alpha hit testing are not applied, unlike Unity.
				if (!hittable || !graphic.raycastTarget || !RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, position, camera))
					continue;
				results.Add(new RaycastResult
				{
					gameObject = graphic.gameObject,
					depth = graphicDepth,
					sortingOrder = sortingOrder,
					index = canvasIndex,
					screenPosition = position,
					eventCamera = camera
				});
			}
			for (int i = 0; i < t.childCount; i++)
				CollectHits(t.GetChild(i), hittable, position, camera, sortingOrder, canvasIndex, ref depth, results);
		}

		protected virtual void Update()
		{
			// Only pointer input is handled: no move, submit or cancel navigation events are sent,
			// unlike Unity's StandaloneInputModule.
			if (current != this)
				return;
			bool touched = false;
			for (int i = 0; i < Input.touchCount; i++)
			{
				ProcessTouch(Input.GetTouch(i));
				touched = true;
			}
			if (!touched)
				ProcessMouse();
		}

		PointerEventData GetPointer(int id, out bool created)
		{
			PointerEventData data;
			created = !m_Pointers.TryGetValue(id, out data);
			if (created)
			{
				data = new PointerEventData(this) { pointerId = id };
				m_Pointers[id] = data;
			}
			data.Reset();
			return data;
		}

		void UpdatePointer(PointerEventData data, Vector2 position, bool created, bool pressed)
		{
			if (created)
				data.position = position;
			data.delta = pressed ? Vector2.zero : position - data.position;
			data.position = position;
			data.button = PointerEventData.InputButton.Left;
			RaycastAll(data, m_RaycastCache);
			data.pointerCurrentRaycast = m_RaycastCache.Count > 0 ? m_RaycastCache[0] : new RaycastResult();
			m_RaycastCache.Clear();
		}

		void ProcessTouch(Touch touch)
		{
			bool created;
			PointerEventData data = GetPointer(touch.fingerId, out created);
			bool pressed = created || touch.phase == TouchPhase.Began;
			bool released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			UpdatePointer(data, touch.position, created, pressed);
			if (touch.phase == TouchPhase.Canceled)
				data.pointerCurrentRaycast = new RaycastResult();
			ProcessPress(data, pressed, released, true);
			if (!released)
			{
				ProcessMove(data);
				ProcessDrag(data);
			}
			else
				m_Pointers.Remove(touch.fingerId);
		}

		void ProcessMouse()
		{
			bool created;
			PointerEventData data = GetPointer(MouseId, out created);
			UpdatePointer(data, Input.mousePosition, created, false);
			data.scrollDelta = Input.mouseScrollDelta;
			// Only the left button is processed; Unity's module also sends events for the right
			// and middle buttons.
			ProcessPress(data, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0), false);
			ProcessMove(data);
			ProcessDrag(data);
			if (!Mathf.Approximately(data.scrollDelta.sqrMagnitude, 0f))
			{
				GameObject scrollHandler = ExecuteEvents.GetEventHandler<IScrollHandler>(data.pointerCurrentRaycast.gameObject);
				ExecuteEvents.ExecuteHierarchy(scrollHandler, data, ExecuteEvents.scrollHandler);
			}
		}

		void ProcessPress(PointerEventData data, bool pressed, bool released, bool touch)
		{
			GameObject over = data.pointerCurrentRaycast.gameObject;
			if (pressed)
			{
				data.eligibleForClick = true;
				data.delta = Vector2.zero;
				data.dragging = false;
				data.useDragThreshold = true;
				data.pressPosition = data.position;
				data.pointerPressRaycast = data.pointerCurrentRaycast;
				DeselectIfSelectionChanged(over, data);
				if (touch && data.pointerEnter != over)
					HandlePointerExitAndEnter(data, over);
				GameObject newPressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler)
					?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
				data.pointerPress = newPressed;
				data.rawPointerPress = over;
				data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
				if (data.pointerDrag != null)
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
			}
			if (released)
			{
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
				GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
				// Click count and time are not tracked, and no drop event is sent on a release
				// after a drag, unlike Unity, which sends drop up the hierarchy under the pointer.
				if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
					ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
				data.eligibleForClick = false;
				data.pointerPress = null;
				data.rawPointerPress = null;
				if (data.pointerDrag != null && data.dragging)
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
				data.dragging = false;
				data.pointerDrag = null;
				if (touch)
				{
					HandlePointerExitAndEnter(data, null);
				}
				else if (over != data.pointerEnter)
				{
					HandlePointerExitAndEnter(data, null);
					HandlePointerExitAndEnter(data, over);
				}
			}
		}

		void ProcessMove(PointerEventData data)
		{
			HandlePointerExitAndEnter(data, data.pointerCurrentRaycast.gameObject);
		}

		void ProcessDrag(PointerEventData data)
		{
			if (!data.IsPointerMoving() || data.pointerDrag == null)
				return;
			if (!data.dragging && (!data.useDragThreshold
				|| (data.pressPosition - data.position).sqrMagnitude >= (float)m_DragThreshold * m_DragThreshold))
			{
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
				data.dragging = true;
			}
			if (!data.dragging)
				return;
			if (data.pointerPress != data.pointerDrag)
			{
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
				data.eligibleForClick = false;
				data.pointerPress = null;
				data.rawPointerPress = null;
			}
			ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
		}

		/// <summary>Exit to the objects the pointer left and enter to those it came into, below their common parent.</summary>
		static void HandlePointerExitAndEnter(PointerEventData data, GameObject target)
		{
			if (target == null || data.pointerEnter == null)
			{
				foreach (GameObject go in data.hovered.ToArray())
					ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
				data.hovered.Clear();
				if (target == null)
				{
					data.pointerEnter = null;
					return;
				}
			}
			if (data.pointerEnter == target)
				return;
			Transform common = null;
			for (Transform a = data.pointerEnter != null ? data.pointerEnter.transform : null; a != null && common == null; a = a.parent)
				if (target.transform.IsChildOf(a))
					common = a;
			if (data.pointerEnter != null)
				for (Transform t = data.pointerEnter.transform; t != null && t != common; t = t.parent)
				{
					ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
					data.hovered.Remove(t.gameObject);
				}
			data.pointerEnter = target;
			for (Transform t = target.transform; t != null && t != common; t = t.parent)
			{
				ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
				data.hovered.Add(t.gameObject);
			}
		}

		void DeselectIfSelectionChanged(GameObject over, BaseEventData data)
		{
			if (ExecuteEvents.GetEventHandler<ISelectHandler>(over) != m_CurrentSelected)
				SetSelectedGameObject(null, data);
		}

		/// <summary>
		/// Stand-in only: a left click on target as if the pointer were at its centre: pointer down (bubbling up from
		/// target), pointer up, and a click when the object that took the down also handles clicks, as in Unity.
		/// Returns whether a click was delivered. Works with or without an enabled EventSystem.
		/// </summary>
		public static bool Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy)
				return false;
			EventSystem system = current;
			Canvas canvas = target.GetComponentInParent<Canvas>();
			Camera camera = canvas != null ? EventCamera(canvas.rootCanvas) : null;
			RectTransform rect = target.transform as RectTransform;
			Vector2 centre = rect != null ? RectTransformUtility.WorldToScreenPoint(camera, rect.TransformPoint(rect.rect.center)) : Vector2.zero;
			RaycastResult hit = new RaycastResult { gameObject = target, screenPosition = centre, eventCamera = camera };
			PointerEventData data = new PointerEventData(system)
			{
				pointerId = MouseId,
				button = PointerEventData.InputButton.Left,
				position = centre,
				pressPosition = centre,
				pointerCurrentRaycast = hit,
				pointerPressRaycast = hit,
				eligibleForClick = true
			};
			if (system != null)
				system.DeselectIfSelectionChanged(target, data);
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler)
				?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			data.pointerPress = pressed;
			data.rawPointerPress = target;
			ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
			bool clicked = pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			if (clicked)
				ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
			return clicked;
		}
	}
}
