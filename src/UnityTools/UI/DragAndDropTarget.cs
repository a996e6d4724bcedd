/*
 * Marks a UI area as a drop target. Callers report a DragAndDropObject dragged over, dragged out
 * or dropped through the virtual On methods, which raise the matching event with this target as
 * the sender; subclasses can override them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityTools.UI
{
	public class DragAndDropTarget : MonoBehaviour
	{
		public event DragAndDropDelegate DragOver;
		public event DragAndDropDelegate DragOut;
		public event DragAndDropDelegate Drop;

		public RectTransform dragAndDropTargetRect;

		private RectTransform targetRectTransform;

		/// <summary>
		/// The rect that stands for this target: dragAndDropTargetRect when assigned, otherwise
		/// this object's own RectTransform, looked up once and cached.
		/// </summary>
		public virtual RectTransform TargetRectTransform
		{
			get
			{
				if (dragAndDropTargetRect != null)
				{
					return dragAndDropTargetRect;
				}

				if (targetRectTransform == null)
				{
					targetRectTransform = GetComponent<RectTransform>();
				}

				return targetRectTransform;
			}
		}

		public virtual void OnDragOver(DragAndDropObject dragAndDropObject)
		{
			if (DragOver != null) { DragOver(this, dragAndDropObject); }
		}

		public virtual void OnDragOut(DragAndDropObject dragAndDropObject)
		{
			if (DragOut != null) { DragOut(this, dragAndDropObject); }
		}

		public virtual void OnDrop(DragAndDropObject dragAndDropObject)
		{
			if (Drop != null) { Drop(this, dragAndDropObject); }
		}
	}
}
