// Stand-in for the UnityEngine.EventSystems handler interfaces and ExecuteEvents (Unity UI): sending an event to the
// active and enabled handlers on an object, or bubbling it up the hierarchy to the first object that handles it.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IInitializePotentialDragHandler : IEventSystemHandler
	{
		void OnInitializePotentialDrag(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface IScrollHandler : IEventSystemHandler
	{
		void OnScroll(PointerEventData eventData);
	}

	public interface ISelectHandler : IEventSystemHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler : IEventSystemHandler
	{
		void OnDeselect(BaseEventData eventData);
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		/// <summary>
		/// Each pointer functor casts the event data directly, so this stub throws
		/// InvalidCastException for data of another type and passes null data on to the handler,
		/// while Unity checks the type first and throws ArgumentException; inside Execute either
		/// exception is caught and logged.
		/// </summary>
		static readonly EventFunction<IPointerEnterHandler> s_PointerEnter = (h, e) => h.OnPointerEnter((PointerEventData)e);
		static readonly EventFunction<IPointerExitHandler> s_PointerExit = (h, e) => h.OnPointerExit((PointerEventData)e);
		static readonly EventFunction<IPointerDownHandler> s_PointerDown = (h, e) => h.OnPointerDown((PointerEventData)e);
		static readonly EventFunction<IPointerUpHandler> s_PointerUp = (h, e) => h.OnPointerUp((PointerEventData)e);
		static readonly EventFunction<IPointerClickHandler> s_PointerClick = (h, e) => h.OnPointerClick((PointerEventData)e);
		static readonly EventFunction<IInitializePotentialDragHandler> s_InitializePotentialDrag = (h, e) => h.OnInitializePotentialDrag((PointerEventData)e);
		static readonly EventFunction<IBeginDragHandler> s_BeginDrag = (h, e) => h.OnBeginDrag((PointerEventData)e);
		static readonly EventFunction<IDragHandler> s_Drag = (h, e) => h.OnDrag((PointerEventData)e);
		static readonly EventFunction<IEndDragHandler> s_EndDrag = (h, e) => h.OnEndDrag((PointerEventData)e);
		static readonly EventFunction<IScrollHandler> s_Scroll = (h, e) => h.OnScroll((PointerEventData)e);
		static readonly EventFunction<ISelectHandler> s_Select = (h, e) => h.OnSelect(e);
		static readonly EventFunction<IDeselectHandler> s_Deselect = (h, e) => h.OnDeselect(e);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return s_PointerEnter; } }
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return s_PointerExit; } }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return s_PointerDown; } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return s_PointerUp; } }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_PointerClick; } }
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return s_InitializePotentialDrag; } }
		public static EventFunction<IBeginDragHandler> beginDragHandler { get { return s_BeginDrag; } }
		public static EventFunction<IDragHandler> dragHandler { get { return s_Drag; } }
		public static EventFunction<IEndDragHandler> endDragHandler { get { return s_EndDrag; } }
		public static EventFunction<IScrollHandler> scrollHandler { get { return s_Scroll; } }
		public static EventFunction<ISelectHandler> selectHandler { get { return s_Select; } }
		public static EventFunction<IDeselectHandler> deselectHandler { get { return s_Deselect; } }

		static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
		{
			List<T> result = new List<T>();
			if (target == null || !target.activeInHierarchy)
				return result;
			foreach (Component c in target.GetComponents<Component>())
			{
				Behaviour behaviour = c as Behaviour;
				if (c is T && (behaviour == null || behaviour.isActiveAndEnabled))
					result.Add((T)(object)c);
			}
			return result;
		}

		/// <summary>Sends the event to every handler on target; true when there was one. A handler's exception is logged, as in Unity.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (Exception e)
				{
					// This stub also records the exception in Engine.Errors and logs it through
					// Debug.LogError, with its type, message and stack trace, where Unity passes
					// it to Debug.LogException; the loop then goes on to the next handler.
					Engine.Errors.Add(e);
					Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				}
			}
			return handlers.Count > 0;
		}

		/// <summary>Sends the event to the first object from root upwards that handles it, and returns that object.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction))
					return t.gameObject;
			return null;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return Handlers<T>(go).Count > 0;
		}

		/// <summary>The first object from root upwards that can handle the event.</summary>
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
			return null;
		}
	}
}
