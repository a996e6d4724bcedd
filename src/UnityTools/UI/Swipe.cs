/*
 * Builds a paged swipe view at runtime. On first use it creates a Content child, adds a
 * SnapScrollRect that scrolls it along one axis, and adds a DragForwarding component set to the
 * other axis. SwipeFrame children are laid out one frame-size apart, and each public add or remove
 * method initializes lazily and lays the content out again. Index-changed and begin-drag events
 * from the scroll rect are converted to frame indices and passed to every frame. Vertical scroll
 * indices run opposite to frame order, so they are mirrored in both directions by TransformIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityTools.UI
{
	[SelectionBase]
	[RequireComponent(typeof(RectTransform))]
	public class Swipe : UIBehaviour, ICanvasElement
	{
		public enum SwipeDirection
		{
			Horizontal,
			Vertical
		}

		[SerializeField]
		private SwipeDirection m_swipeDirection = SwipeDirection.Horizontal;

		/// <summary>
		/// Created by Init on first use and null until then, which VisibleIndex checks before
		/// reading it.
		/// </summary>
		protected SnapScrollRect snapScrollRect;
		protected RectTransform rectTransform;
		protected RectTransform content;
		/// <summary>
		/// Frames in display order; each frame's Index equals its position in this list.
		/// </summary>
		protected List<SwipeFrame> swipeFrames;
		protected bool initialized = false;
		protected DragForwarding dragForwarding;

		#region Properties

		public SwipeDirection swipeDirection
		{
			get
			{
				return m_swipeDirection;
			}
			// Reads the visible index before the direction changes, because VisibleIndex depends
			// on the direction, so the same frame can be restored afterwards.
			set
			{
				if (m_swipeDirection != value)
				{
					int lastVisibleIndex = VisibleIndex;
					m_swipeDirection = value;
					OnSwipeDirectionChanged(lastVisibleIndex);
				}
			}
		}
		#endregion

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

		#region Utility

		/// <summary>
		/// A frame is the size of this component's own rect. The scroll rect has no viewport
		/// assigned, so it uses this same rect, and one page therefore equals one frame.
		/// </summary>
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

		/// <summary>
		/// Converts the scroll rect's index on the active axis into a frame index; it is 0 before
		/// initialization.
		/// </summary>
		public virtual int VisibleIndex
		{
			get
			{
				if (snapScrollRect == null)
					return 0;

				if (swipeDirection == SwipeDirection.Horizontal)
					return snapScrollRect.horizontalIndex;

				return TransformIndex(snapScrollRect.verticalIndex);
			}
			set
			{
				if (snapScrollRect == null)
					return;

				if (swipeDirection == SwipeDirection.Horizontal)
					snapScrollRect.horizontalIndex = value;
				else
					snapScrollRect.verticalIndex = TransformIndex(value);
			}
		}

		public virtual RectTransform RectTransform
		{
			get
			{
				if (rectTransform == null)
					rectTransform = GetComponent<RectTransform>();

				return rectTransform;
			}
		}
		#endregion

		#region Public

		public virtual T AddFrame<T>() where T : SwipeFrame
		{
			if (!initialized)
				Init();

			// Creates the frame under the content, anchored and pivoted at the top-left and sized
			// to one frame.
			GameObject frameObject = new GameObject("Frame", typeof(RectTransform), typeof(T));

			RectTransform frameRectTransform = frameObject.GetComponent<RectTransform>();
			frameRectTransform.SetParent(content, false);
			frameRectTransform.anchorMin = new Vector2(0, 1);
			frameRectTransform.anchorMax = new Vector2(0, 1);
			frameRectTransform.pivot = new Vector2(0, 1);
			frameRectTransform.sizeDelta = new Vector2(FrameWidth, FrameHeight);

			T frame = frameObject.GetComponent<T>();
			frame.Index = swipeFrames.Count;
			swipeFrames.Add(frame);

			// AlignContent runs first so the content size, and the frame count that TransformIndex
			// uses in vertical mode, already include the new frame.
			AlignContent();
			frame.VisibleIndex = VisibleIndex;

			return frame;
		}

		public virtual void RemoveFrame(SwipeFrame frame)
		{
			if (!initialized)
				Init();

			swipeFrames.Remove(frame);

			// Renumbers the remaining frames so each Index again matches its list position.
			for (int i = 0; i < swipeFrames.Count; i++)
				swipeFrames[i].Index = i;

			// Release is called on the frame before its GameObject is destroyed.
			frame.Release();
			Destroy(frame.gameObject);
			AlignContent();
		}

		public virtual void RemoveFrameAt(int index)
		{
			if (!initialized)
				Init();

			// An index outside the list is ignored.
			if (index < 0 || index >= swipeFrames.Count)
				return;

			RemoveFrame(swipeFrames[index]);
		}

		public virtual void RemoveAllFrames()
		{
			if (!initialized)
				Init();

			for (int i = 0; i < swipeFrames.Count; i++)
			{
				swipeFrames[i].Release();
				Destroy(swipeFrames[i].gameObject);
			}

			// A new empty list replaces the old one once every frame has been released and
			// destroyed.
			swipeFrames = new List<SwipeFrame>();
			AlignContent();
		}
		#endregion

		#region Methods Life Cycle

		protected override void OnRectTransformDimensionsChange()
		{
			base.OnRectTransformDimensionsChange();

			if (initialized)
				AlignContent();
		}
		#endregion

		#region Protected

		/// <summary>
		/// Order matters: the content must exist before the scroll rect points at it, and
		/// AlignContent needs both the list and the content. The initialized flag is set last.
		/// </summary>
		protected virtual void Init()
		{
			swipeFrames = new List<SwipeFrame>();

			InitContent();
			InitSnapScrollRect();
			InitDragForwarding();
			AlignContent();

			initialized = true;
		}

		protected virtual void InitContent()
		{
			GameObject contentObject = new GameObject("Content", typeof(RectTransform));
			content = contentObject.GetComponent<RectTransform>();
			content.SetParent(transform, false);
			content.anchorMin = new Vector2(0, 1);
			content.anchorMax = new Vector2(0, 1);
			content.pivot = new Vector2(0, 1);
			content.sizeDelta = new Vector2(FrameWidth, FrameHeight);
		}

		protected virtual void InitSnapScrollRect()
		{
			snapScrollRect = gameObject.AddComponent<SnapScrollRect>();

			snapScrollRect.content = content;
			// A scrollSensitivity of 0 turns off wheel scrolling, so pages change only by dragging
			// or by setting the index.
			snapScrollRect.scrollSensitivity = 0;

			if (swipeDirection == SwipeDirection.Horizontal)
			{
				snapScrollRect.vertical = false;
				snapScrollRect.verticalSnap = false;

				snapScrollRect.horizontal = true;
				snapScrollRect.horizontalSnap = true;
			}
			else
			{
				snapScrollRect.vertical = true;
				snapScrollRect.verticalSnap = true;

				snapScrollRect.horizontal = false;
				snapScrollRect.horizontalSnap = false;
			}

			// Both axes are wired, so a later direction change needs no new listeners.
			snapScrollRect.onHorizontalIndexChanged.AddListener(IndexChanged);
			snapScrollRect.onBeginHorizontalDrag.AddListener(BeginSwipe);

			snapScrollRect.onVerticalIndexChanged.AddListener(IndexChanged);
			snapScrollRect.onBeginVerticalDrag.AddListener(BeginSwipe);
		}

		protected virtual void InitDragForwarding()
		{
			dragForwarding = gameObject.AddComponent<DragForwarding>();

			if (swipeDirection == SwipeDirection.Horizontal)
				dragForwarding.forwardDirection = ScrollDirection.Vertical;
			else
				dragForwarding.forwardDirection = ScrollDirection.Horizontal;
		}

		/// <summary>
		/// Sizes the content to the frame count along the swipe axis, at least one frame so an
		/// empty swipe still fills the view, and resets the cross-axis offset to 0. Frame i goes at
		/// i*FrameWidth to the right or i*FrameHeight downward. Example: 3 frames of width 400 give
		/// a content 1200 wide, with frames at 0, 400 and 800.
		/// </summary>
		protected virtual void AlignContent()
		{
			if (swipeDirection == SwipeDirection.Horizontal)
			{
				float width = swipeFrames.Count * FrameWidth;

				if (width < FrameWidth)
					width = FrameWidth;

				content.sizeDelta = new Vector2(width, FrameHeight);
				content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0);

				for (int i = 0; i < swipeFrames.Count; i++)
				{
					swipeFrames[i].RectTransform.sizeDelta = new Vector2(FrameWidth, FrameHeight);
					swipeFrames[i].RectTransform.anchoredPosition = new Vector2(i * FrameWidth, 0);
					swipeFrames[i].Resized(FrameWidth, FrameHeight);
				}
			}
			else
			{
				float height = swipeFrames.Count * FrameHeight;

				if (height < FrameHeight)
					height = FrameHeight;

				content.sizeDelta = new Vector2(FrameWidth, height);
				content.anchoredPosition = new Vector2(0, content.anchoredPosition.y);

				for (int i = 0; i < swipeFrames.Count; i++)
				{
					swipeFrames[i].RectTransform.sizeDelta = new Vector2(FrameWidth, FrameHeight);
					swipeFrames[i].RectTransform.anchoredPosition = new Vector2(0, -i * FrameHeight);
					swipeFrames[i].Resized(FrameWidth, FrameHeight);
				}
			}
		}

		protected virtual void IndexChanged(int frameIndex)
		{
			frameIndex = TransformIndex(frameIndex);

			for (int i = 0; i < swipeFrames.Count; i++)
				swipeFrames[i].VisibleIndex = frameIndex;
		}

		/// <summary>
		/// Vertical scroll index 0 is the bottom, but frames stack down from the top, so the index
		/// is mirrored. Example: with 4 frames, scroll index 0 maps to frame 3 and 3 maps to frame
		/// 0. The mapping is its own inverse, so it serves both directions.
		/// </summary>
		protected virtual int TransformIndex(int index)
		{
			if (swipeDirection == SwipeDirection.Vertical)
				if (swipeFrames != null)
					return swipeFrames.Count - 1 - index;

			return index;
		}

		protected virtual void BeginSwipe(int frameIndex)
		{
			frameIndex = TransformIndex(frameIndex);

			for (int i = 0; i < swipeFrames.Count; i++)
				swipeFrames[i].BeginSwipe(frameIndex);
		}

		/// <summary>
		/// Applies the axis settings again to the existing components, lays the frames out along
		/// the new axis and restores the frame that was visible before.
		/// </summary>
		protected virtual void OnSwipeDirectionChanged(int lastVisibleIndex)
		{
			if (!initialized)
				Init();

			if (dragForwarding != null)
			{
				if (swipeDirection == SwipeDirection.Horizontal)
					dragForwarding.forwardDirection = ScrollDirection.Vertical;
				else
					dragForwarding.forwardDirection = ScrollDirection.Horizontal;
			}

			if (snapScrollRect != null)
			{
				if (swipeDirection == SwipeDirection.Horizontal)
				{
					snapScrollRect.vertical = false;
					snapScrollRect.verticalSnap = false;

					snapScrollRect.horizontal = true;
					snapScrollRect.horizontalSnap = true;
				}
				else
				{
					snapScrollRect.vertical = true;
					snapScrollRect.verticalSnap = true;

					snapScrollRect.horizontal = false;
					snapScrollRect.horizontalSnap = false;
				}
			}

			if (content != null)
			{
				AlignContent();
				VisibleIndex = lastVisibleIndex;
			}
		}

		Transform ICanvasElement.transform
		{
			get
			{
				return transform;
			}
		}

		bool ICanvasElement.IsDestroyed()
		{
			return IsDestroyed();
		}
		#endregion
	}
}
