/*
 * Moves a UI element with the pointer between pointer-down and pointer-up, and reports which of
 * the listed targets it hovers over and is dropped on. OnPointerDown records the element's
 * starting anchored position and the scale-adjusted pointer position, sets isDown and raises
 * DragStart. While isDown is set, Update offsets the element by how far the pointer has travelled,
 * and ProcessTargets picks the current target, firing DragOut on the old target and DragOver on
 * the new one when it changes. OnPointerUp raises DragEnd, then Drop with the last target
 * (possibly null), and clears that target. Setting Locked stops new drags from starting.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityTools.UI
{
	public class DragAndDropObject : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		/// <summary>
		/// Cover picks the first target whose rect contains the pointer, and Nearest picks the
		/// target whose screen position is closest to the pointer.
		/// </summary>
		public enum SelectionType { Cover, Nearest }

		public SelectionType selectionType;

		/// <summary>
		/// Optional area that clears the selection: in Cover mode when the pointer is inside it,
		/// and in Nearest mode when it is closer than the best target.
		/// </summary>
		public RectTransform cancelRectTransform;
		public DragAndDropTarget[] dragAndDropTargets;

		public event DragAndDropDelegate DragOver;
		public event DragAndDropDelegate DragOut;
		public event DragAndDropDelegate Drop;

		public event DragStartEndDelegate DragStart;
		public event DragStartEndDelegate DragEnd;

		protected RectTransform rectTransform;

		protected Vector2 downPointerPosition;
		/// <summary>
		/// Dragging sets anchoredPosition to this value plus the pointer's travel since
		/// pointer-down.
		/// </summary>
		protected Vector2 downTransformPosition;
		protected bool isDown;
		/// <summary>
		/// Used by PointerPosition to find the touch that started this drag.
		/// </summary>
		protected int pointerId;

		protected DragAndDropTarget currentDragAndDropTarget;

		protected bool locked;

		public RectTransform RectTransform
		{
			get
			{
				if (rectTransform == null)
				{
					rectTransform = GetComponent<RectTransform>();
				}

				return rectTransform;
			}
		}

		public bool Locked
		{
			get
			{
				return locked;
			}
			set
			{
				locked = value;
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (Locked == true)
			{ 
				return; 
			}

			downTransformPosition = RectTransform.anchoredPosition;
			// Dividing by lossy scale converts screen pixels into anchored units, so with
			// lossyScale 2 a 100 px pointer move shifts the element by 50.
			downPointerPosition = TransformPointerPositionByScale(eventData.position);
			pointerId = eventData.pointerId;
			currentDragAndDropTarget = null;
			isDown = true;

			OnDragStart();
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			// A drag that is already under way still finishes if Locked is set during it.
			if (Locked == true && isDown == false) { return; }

			isDown = false;

			OnDragEnd();
			OnDrop(currentDragAndDropTarget);

			currentDragAndDropTarget = null;
		}

		public virtual void OnDragStart()
		{
			if (DragStart != null) { DragStart(this); }
		}

		public virtual void OnDragEnd()
		{
			if (DragEnd != null) { DragEnd(this); }
		}

		public virtual void OnDragOver(DragAndDropTarget dragAndDropTarget)
		{
			if (DragOver != null) { DragOver(dragAndDropTarget, this); }
			dragAndDropTarget.OnDragOver(this);
		}

		public virtual void OnDragOut(DragAndDropTarget dragAndDropTarget)
		{
			if (DragOut != null) { DragOut(dragAndDropTarget, this); }
			dragAndDropTarget.OnDragOut(this);
		}

		public virtual void OnDrop(DragAndDropTarget dragAndDropTarget)
		{
			// Drop listeners are raised even with a null target, and only the target's own
			// callback is skipped.
			if (Drop != null) { Drop(dragAndDropTarget, this); }

			if (dragAndDropTarget != null)
			{
				dragAndDropTarget.OnDrop(this);
			}
		}

		protected virtual void Update()
		{
			if (isDown == true)
			{
				var deltaPosition = TransformPointerPositionByScale(PointerPosition) - downPointerPosition;
				RectTransform.anchoredPosition = downTransformPosition + deltaPosition;

				ProcessTargets();
			}
		}

		protected virtual void ProcessTargets()
		{
			if (dragAndDropTargets == null)
			{ 
				return;
			}

			var pointerPosition = PointerPosition;

			DragAndDropTarget target = null;

			// Starts at float.MaxValue so the first target in Nearest mode always becomes the best
			// candidate.
			var minSqrDistance = float.MaxValue;

			for (int i = 0; i < dragAndDropTargets.Length; i++)

			{
				if (selectionType == SelectionType.Cover)
				{
					Vector2 localPosition;
					// A null camera is the form Unity expects for rects on a Screen Space Overlay
					// canvas.
					if (RectTransformUtility.ScreenPointToLocalPointInRectangle(dragAndDropTargets[i].TargetRectTransform, pointerPosition, null, out localPosition))
					{
						if (dragAndDropTargets[i].TargetRectTransform.rect.Contains(localPosition) == true)
						{
							target = dragAndDropTargets[i];
							break;
						}
					}
				}
				else if (selectionType == SelectionType.Nearest)
				{
					var targetPosition = RectTransformUtility.WorldToScreenPoint(null, dragAndDropTargets[i].TargetRectTransform.position);

					var deltaFromTarget = pointerPosition - targetPosition;

					if (deltaFromTarget.sqrMagnitude < minSqrDistance)
					{
						minSqrDistance = deltaFromTarget.sqrMagnitude;
						target = dragAndDropTargets[i];
					}
				}
			}

			if (cancelRectTransform != null)
			{
				if (selectionType == SelectionType.Nearest)
				{ 
					var cancelRectPosition = RectTransformUtility.WorldToScreenPoint(null, cancelRectTransform.position);

					var deltaFromCancel = pointerPosition - cancelRectPosition;

					if (deltaFromCancel.sqrMagnitude < minSqrDistance)
					{
						target = null;
					}
				}
				else if (selectionType == SelectionType.Cover)
				{
					Vector2 localPosition;
					if (RectTransformUtility.ScreenPointToLocalPointInRectangle(cancelRectTransform, pointerPosition, null, out localPosition))
					{
						if (cancelRectTransform.rect.Contains(localPosition) == true)
						{
							target = null;
						}
					}
				}
			}

			// Events fire only when the selection changes, so moving from A to B gives DragOut(A)
			// and then DragOver(B), while staying on A fires nothing.
			if (currentDragAndDropTarget != target)
			{
				if (currentDragAndDropTarget != null)
				{
					OnDragOut(currentDragAndDropTarget);
				}

				currentDragAndDropTarget = target;

				if (currentDragAndDropTarget != null)
				{
					OnDragOver(currentDragAndDropTarget);
				}
			}
		}

		protected virtual Vector2 PointerPosition
		{
			get
			{
				if (isDown == false)
				{
					return Vector2.zero;
				}
				else if (Input.touches == null || Input.touches.Length == 0)
				{
					return Input.mousePosition;
				}

				// Finds the touch whose fingerId matches the pointer that started the drag, and
				// falls back to the mouse position if none matches.
				for (int i = 0; i < Input.touches.Length; i++)
				{
					if (Input.touches[i].fingerId == pointerId)
					{
						return Input.touches[i].position;
					}
				}

				return Input.mousePosition;
			}
		}

		protected virtual Vector2 TransformPointerPositionByScale(Vector2 pointerPosition)
		{
			return new Vector2(pointerPosition.x / RectTransform.lossyScale.x, pointerPosition.y / RectTransform.lossyScale.y);
		}
	}
}
