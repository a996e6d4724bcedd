/*
 * Extends Unity's ScrollRect so that scrolling settles on whole viewport-sized pages, called
 * indices, on each axis that has snapping turned on. An index times the viewport size gives a
 * pixel offset into the content, and that offset is converted to and from the ScrollRect's
 * normalized position; the last index clamps to the far end. When a drag ends, OnEndDrag picks a
 * neighbouring page in the drag direction. SnapToHorizontalIndex and SnapToVerticalIndex then
 * store a target and set a moving flag, and LateUpdate eases toward that target each frame before
 * raising the index-changed event. Setting an index property jumps at once with no animation, and
 * starting a drag cancels any snap in progress.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityTools.UI
{
	[SelectionBase]
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	public class SnapScrollRect : ScrollRect
	{
		/// <summary>
		/// Set while LateUpdate is easing toward the matching target below. Cleared on arrival, by
		/// a new drag, or when the index is set directly.
		/// </summary>
		private bool horizontalSnapMoving = false;
		private bool verticalSnapMoving = false;
		/// <summary>
		/// Normalized positions (0 to 1) that LateUpdate eases toward. They only matter while the
		/// matching moving flag is set.
		/// </summary>
		private float horizontalSnapTargetNormalizedPosition = 0;
		private float verticalSnapTargetNormalizedPosition = 0;

		#region ScrollRect

		[SerializeField]
		private bool m_HorizontalSnap = true;
		[SerializeField]
		private bool m_VerticalSnap = true;

		/// <summary>
		/// Index-changed events carry the index reached; begin-drag events carry the index current
		/// when the drag starts.
		/// </summary>
		[SerializeField]
		private SnapScrollRectEvent m_OnHorizontalIndexChanged = new SnapScrollRectEvent();

		[SerializeField]
		private SnapScrollRectEvent m_OnVerticalIndexChanged = new SnapScrollRectEvent();

		[SerializeField]
		private SnapScrollRectEvent m_OnBeginHorizontalDrag = new SnapScrollRectEvent();

		[SerializeField]
		private SnapScrollRectEvent m_OnBeginVerticalDrag = new SnapScrollRectEvent();

		public bool horizontalSnap
		{
			get { return m_HorizontalSnap; }
			set { m_HorizontalSnap = value; }
		}

		public bool verticalSnap
		{
			get { return m_VerticalSnap; }
			set { m_VerticalSnap = value; }
		}

		public SnapScrollRectEvent onHorizontalIndexChanged
		{
			get { return m_OnHorizontalIndexChanged; }
			set { m_OnHorizontalIndexChanged = value; }
		}

		public SnapScrollRectEvent onVerticalIndexChanged
		{
			get { return m_OnVerticalIndexChanged; }
			set { m_OnVerticalIndexChanged = value; }
		}

		public SnapScrollRectEvent onBeginHorizontalDrag
		{
			get { return m_OnBeginHorizontalDrag; }
			set { m_OnBeginHorizontalDrag = value; }
		}

		public SnapScrollRectEvent onBeginVerticalDrag
		{
			get { return m_OnBeginVerticalDrag; }
			set { m_OnBeginVerticalDrag = value; }
		}

		public virtual int horizontalIndex
		{
			get
			{
				return HorizontalNormalizedPositionToIndex(horizontalNormalizedPosition);
			}
			// Stops any snap animation and the horizontal velocity so inertia cannot carry the
			// view off the page, then jumps to the clamped index. It raises
			// onHorizontalIndexChanged even when the index is unchanged.
			set
			{
				horizontalSnapMoving = false;
				velocity = new Vector2(0, velocity.y);
				int newIndex = value;

				if (newIndex < 0)
					newIndex = 0;

				if (newIndex > maxHorizontalIndex)
					newIndex = maxHorizontalIndex;

				horizontalNormalizedPosition = HorizontalIndexToNormalizedPosition(newIndex);
				onHorizontalIndexChanged.Invoke(newIndex);
			}
		}

		public virtual int verticalIndex
		{
			get
			{
				return VerticalNormalizedPositionToIndex(verticalNormalizedPosition);
			}
			// Vertical counterpart of the horizontalIndex setter, clearing only the y velocity.
			set
			{
				verticalSnapMoving = false;
				velocity = new Vector2(velocity.x, 0);
				int newIndex = value;

				if (newIndex < 0)
					newIndex = 0;

				if (newIndex > maxVerticalIndex)
					newIndex = maxVerticalIndex;

				verticalNormalizedPosition = VerticalIndexToNormalizedPosition(newIndex);
				onVerticalIndexChanged.Invoke(newIndex);
			}
		}

		public virtual int maxHorizontalIndex
		{
			get
			{
				float viewPortWidth = viewRect.rect.width;
				float contentWidth = content.rect.width;
				// Counts the pages beyond the first, rounding up so a partial last page still
				// counts; the 0.001 stops float noise from adding a page. Example: with content
				// 1000 and viewport 300, ceil(700/300 - 0.001) = 3; with content 900, ceil(2 -
				// 0.001) = 2. Content smaller than the viewport gives a negative value, which is
				// clamped to 0.
				int maxIndex = (int)Mathf.Ceil((contentWidth - viewPortWidth) / viewPortWidth - 0.001f);

				if (maxIndex < 0)
					maxIndex = 0;

				return maxIndex;
			}
		}

		public virtual int maxVerticalIndex
		{
			get
			{
				float viewPortHeight = viewRect.rect.height;
				float contentHeight = content.rect.height;
				int maxIndex = (int)Mathf.Ceil((contentHeight - viewPortHeight) / viewPortHeight - 0.001f);

				if (maxIndex < 0)
					maxIndex = 0;

				return maxIndex;
			}
		}

		/// <summary>
		/// Clamps the index and only records the target; the position itself moves later, in
		/// LateUpdate.
		/// </summary>
		public virtual void SnapToHorizontalIndex(int index)
		{
			if (index < 0)
				index = 0;

			if (index > maxHorizontalIndex)
				index = maxHorizontalIndex;

			horizontalSnapTargetNormalizedPosition = HorizontalIndexToNormalizedPosition(index);
			horizontalSnapMoving = true;
		}

		public virtual void SnapToVerticalIndex(int index)
		{
			if (index < 0)
				index = 0;

			if (index > maxVerticalIndex)
				index = maxVerticalIndex;

			verticalSnapTargetNormalizedPosition = VerticalIndexToNormalizedPosition(index);
			verticalSnapMoving = true;
		}

		/// <summary>
		/// Base handling always runs first. Only a left-button drag on an active component cancels
		/// a running snap and reports the current index.
		/// </summary>
		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);

			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			if (!IsActive())
				return;

			if (m_HorizontalSnap)
			{
				horizontalSnapMoving = false;
				m_OnBeginHorizontalDrag.Invoke(horizontalIndex);
			}

			if (m_VerticalSnap)
			{
				verticalSnapMoving = false;
				m_OnBeginVerticalDrag.Invoke(verticalIndex);
			}
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);

			if (m_HorizontalSnap)
			{
				float viewPortWidth = viewRect.rect.width;
				float contentWidth = content.rect.width;
				// scrollOffset is the scroll distance in pixels; floor and ceil give the pages on
				// either side of it. Example: with viewport 300 and offset 450, the left page is 1
				// and the right page is 2.
				float scrollOffset = (contentWidth - viewPortWidth) * horizontalNormalizedPosition;
				int leftIndex = (int)Mathf.Floor(scrollOffset / viewPortWidth);
				int rightIndex = (int)Mathf.Ceil(scrollOffset / viewPortWidth);

				// The last pointer delta decides the target. A negative x advances to the
				// right-hand page, a positive x goes back, and zero rounds to the nearest page
				// through horizontalIndex.
				if (eventData.delta.x < 0)
				{
					SnapToHorizontalIndex(rightIndex);
				}
				else if (eventData.delta.x > 0)
				{
					SnapToHorizontalIndex(leftIndex);
				}
				else
				{
					SnapToHorizontalIndex(horizontalIndex);
				}

				// Clears velocity so the base ScrollRect's inertia does not pull against the snap
				// animation.
				velocity = new Vector2(0, velocity.y);
			}

			if (m_VerticalSnap)
			{
				float viewPortHeight = viewRect.rect.height;
				float contentHeight = content.rect.height;
				float scrollOffset = (contentHeight - viewPortHeight) * verticalNormalizedPosition;
				int topIndex = (int)Mathf.Floor(scrollOffset / viewPortHeight);
				int bottomIndex = (int)Mathf.Ceil(scrollOffset / viewPortHeight);

				if (eventData.delta.y < 0)
				{
					SnapToVerticalIndex(bottomIndex);
				}
				else if (eventData.delta.y > 0)
				{
					SnapToVerticalIndex(topIndex);
				}
				else
				{
					SnapToVerticalIndex(verticalIndex);
				}

				velocity = new Vector2(velocity.x, 0);
			}
		}

		/// <summary>
		/// Multiplies the index by the viewport width to get an offset, then divides by the
		/// scrollable range and caps the result at 1 so a partial last page lands on the end.
		/// Example: content 1000, viewport 300, index 3 gives 900/700, capped to 1. Content no
		/// wider than the viewport returns 0, which avoids a zero or negative divisor.
		/// </summary>
		public virtual float HorizontalIndexToNormalizedPosition(int index)
		{
			float viewPortWidth = viewRect.rect.width;
			float contentWidth = content.rect.width;

			if (contentWidth <= viewPortWidth)
				return 0;

			float scrollOffset = index * viewPortWidth;

			return Mathf.Min(scrollOffset / (contentWidth - viewPortWidth), 1);
		}

		public virtual float VerticalIndexToNormalizedPosition(int index)
		{
			float viewPortHeight = viewRect.rect.height;
			float contentHeight = content.rect.height;

			if (contentHeight <= viewPortHeight)
				return 0;

			float scrollOffset = index * viewPortHeight;

			return Mathf.Min(scrollOffset / (contentHeight - viewPortHeight), 1);
		}

		/// <summary>
		/// Rounds to the nearest page. A position of 1 maps to maxHorizontalIndex because rounding
		/// can fall short when the last page is partial. Example: content 1000, viewport 300,
		/// position 1 gives offset 700, and 700/300 rounds to 2 while the last index is 3. A
		/// zero-width viewport returns 0.
		/// </summary>
		public virtual int HorizontalNormalizedPositionToIndex(float normalizedPosition)
		{
			float viewPortWidth = viewRect.rect.width;
			float contentWidth = content.rect.width;

			if (viewPortWidth == 0)
				return 0;

			float scrollOffset = (contentWidth - viewPortWidth) * normalizedPosition;

			return Mathf.Approximately(normalizedPosition, 1) ? maxHorizontalIndex : (int)Mathf.Round(scrollOffset / viewPortWidth);
		}

		public virtual int VerticalNormalizedPositionToIndex(float normalizedPosition)
		{
			float viewPortHeight = viewRect.rect.height;
			float contentHeight = content.rect.height;

			if (viewPortHeight == 0)
				return 0;

			float scrollOffset = (contentHeight - viewPortHeight) * normalizedPosition;

			return Mathf.Approximately(normalizedPosition, 1) ? maxVerticalIndex : (int)Mathf.Round(scrollOffset / viewPortHeight);
		}
		#endregion

		/// <summary>
		/// Runs after the base update and moves Time.deltaTime * 10 of the remaining distance each
		/// frame, about 1/6 at 60 fps. Once within 0.001 it lands exactly on the target, clears the
		/// flag and reports the index reached.
		/// </summary>
		protected override void LateUpdate()
		{
			base.LateUpdate();

			if (horizontalSnapMoving)
			{
				horizontalNormalizedPosition = Mathf.Lerp(horizontalNormalizedPosition, horizontalSnapTargetNormalizedPosition, Time.deltaTime * 10);

				if (Mathf.Abs(horizontalNormalizedPosition - horizontalSnapTargetNormalizedPosition) < 0.001f)
				{
					horizontalNormalizedPosition = horizontalSnapTargetNormalizedPosition;
					horizontalSnapMoving = false;
					onHorizontalIndexChanged.Invoke(horizontalIndex);
				}
			}

			if (verticalSnapMoving)
			{
				verticalNormalizedPosition = Mathf.Lerp(verticalNormalizedPosition, verticalSnapTargetNormalizedPosition, Time.deltaTime * 10);

				if (Mathf.Abs(verticalNormalizedPosition - verticalSnapTargetNormalizedPosition) < 0.001f)
				{
					verticalNormalizedPosition = verticalSnapTargetNormalizedPosition;
					verticalSnapMoving = false;
					onVerticalIndexChanged.Invoke(verticalIndex);
				}
			}
		}

		/// <summary>
		/// Assigning each index to itself recomputes the normalized position for the new sizes, so
		/// the view stays on the same page, and it also raises the index-changed events. Nothing
		/// happens until content is assigned.
		/// </summary>
		protected override void OnRectTransformDimensionsChange()
		{
			base.OnRectTransformDimensionsChange();

			if (content == null)
				return;

			if (verticalSnap)
				verticalIndex = verticalIndex;

			if (horizontalSnap)
				horizontalIndex = horizontalIndex;
		}

		/// <summary>
		/// Serializable so listeners taking the int index can be wired in the Inspector.
		/// </summary>
		[System.Serializable]
		public class SnapScrollRectEvent : UnityEvent<int>
		{

		}
	}
}
