/*
 * Base for a UI element that carries an index and a visible index, with empty virtual hooks for
 * subclasses to fill. Setting either index stores it and, only on a change, calls that index's
 * hook and then IndexPositionChanged. Width and height are read from a lazily cached
 * RectTransform. ICanvasElement is implemented with empty callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityTools.UI
{
	[SelectionBase]
	[RequireComponent(typeof(RectTransform))]
	public class SwipeFrame : UIBehaviour, ICanvasElement
	{
		protected RectTransform rectTransform;
		/// <summary>
		/// -1 means unassigned, so setting -1 on a fresh instance fires no hooks.
		/// </summary>
		protected int index = -1;
		protected int visibleIndex = -1;

		#region ICanvasElement

		public virtual void Rebuild(CanvasUpdate executing)
		{

		}

		public virtual void LayoutComplete()
		{

		}

		public virtual void GraphicUpdateComplete()
		{

		}
		#endregion

		#region Properties

		public virtual int Index
		{
			get
			{
				return index;
			}
			set
			{
				// On a fresh instance, Index = 0 calls IndexChanged(0) then IndexPositionChanged;
				// a second Index = 0 does nothing.
				if (index != value)
				{
					index = value;
					IndexChanged(value);
					IndexPositionChanged();
				}
			}
		}

		public virtual int VisibleIndex
		{
			get
			{
				return visibleIndex;
			}
			set
			{
				if (visibleIndex != value)
				{
					visibleIndex = value;
					VisibleIndexChanged(value);
					// Both setters finish here, so this hook sees the current values of both
					// indices.
					IndexPositionChanged();
				}
			}
		}

		public virtual float FrameWidth
		{
			get
			{
				return RectTransform.rect.width;
			}
		}

		public virtual float FrameHeight
		{
			get
			{
				return RectTransform.rect.height;
			}
		}

		public virtual RectTransform RectTransform
		{
			get
			{
				// Fetched on first use and cached; RequireComponent guarantees the component
				// exists.
				if (rectTransform == null)
					rectTransform = GetComponent<RectTransform>();

				return rectTransform;
			}
		}
		#endregion

		#region Methods

		public virtual void Resized(float width, float height)
		{

		}

		public virtual void BeginSwipe(int index)
		{

		}

		public virtual void Release()
		{

		}
		#endregion

		#region Protected

		protected virtual void IndexChanged(int index)
		{

		}

		protected virtual void VisibleIndexChanged(int visibleIndex)
		{

		}

		protected virtual void IndexPositionChanged()
		{

		}
		#endregion

		Transform ICanvasElement.transform
		{
			get
			{
				return transform;
			}
		}

		/// <summary>
		/// Forwards to UIBehaviour.IsDestroyed to satisfy the interface.
		/// </summary>
		bool ICanvasElement.IsDestroyed()
		{
			return IsDestroyed();
		}
	}
}
