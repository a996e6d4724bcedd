using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityTools.UI
{
	/// <summary>
	/// Align children in the horizontal line.
	/// Perform alignment of object's children in the horizontal line.
	/// It is possible to set up distance between object's borders and children, also align children in different ways and set up minimal width of object.
	/// </summary>
	[AddComponentMenu("Layout/Horizontal Layout Align", 202)]
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	public class HorizontalLayoutAlign : UIBehaviour, ILayoutSelfController
	{
		// =============================================================================
		// SERIALIZE FIELD
		// =============================================================================
		/// <summary>
		/// Alignment mode of Layout.
		/// </summary>
		public enum HorizontalAlignMode
		{
            /// <summary>
            /// Do nothing.
            /// </summary>
            None,

            /// <summary>
            /// Align children.
            /// </summary>
            Simple,

            /// <summary>
            /// Align children and resize layout by total width of children.
            /// </summary>
			ResizeToFit,

            /// <summary>
            /// Align children with fill all layout's width and not align borders' children.
            /// </summary>
			Cover,

            /// <summary>
            /// Align children with fill all layout's width and align borders' children.
            /// </summary>
			CoverWithBorders
		}


		/// <summary>
		/// Horizontal layout options.
		/// </summary>
		public enum HorizontalDirection
		{ 
			/// <summary>
			/// Align children from left to right.
			/// </summary>
			LeftToRight,

			/// <summary>
			/// Align children from right to left.
			/// </summary>
			RightToLeft 
		}

		/// <summary>
		/// Each property setter realigns immediately through SetDirty.
		/// </summary>
		[SerializeField]
		private HorizontalAlignMode m_horizontalAlignMode = HorizontalAlignMode.Simple;
		/// <summary>
		/// Alignment mode of Layout.
		/// </summary>
		public HorizontalAlignMode horizontalAlignMode
		{
			get
			{
				return m_horizontalAlignMode;
			}
			set
			{
				m_horizontalAlignMode = value;
				SetDirty();
			}
		}

		[SerializeField]
		private HorizontalDirection m_horizontalDirection;
		/// <summary>
		/// Horizontal layout options.
		/// </summary>
		public HorizontalDirection horizontalDirection
		{
			get
			{
				return m_horizontalDirection;			
			}
			set
			{
				m_horizontalDirection = value;
				SetDirty();
			}
		}

		[SerializeField]
		private float m_minWidth;
		/// <summary>
		/// Minimal width of layout.
		/// </summary>
		public float minWidth
		{
			get
			{
				return m_minWidth;
			}
			set
			{
				m_minWidth = value;
				SetDirty();
			}
		}

		[SerializeField]
		private float m_marginLeft;
		/// <summary>
		/// Margin from left border.
		/// </summary>
		public float marginLeft
		{
			get
			{
				return m_marginLeft;
			}
			set
			{
				m_marginLeft = value;
				SetDirty();
			}
		}

		[SerializeField]
		private float m_marginRight;
		/// <summary>
		/// Margin from right border.
		/// </summary>
		public float marginRight
		{
			get
			{
				return m_marginRight;
			}
			set
			{
				m_marginRight = value;
				SetDirty();
			}
		}


		// =============================================================================
		// VARIABLES
		// =============================================================================
		[System.NonSerialized]
		private RectTransform m_Rect;					// Object's RectTransform

		/// <summary>
		/// Holds the child properties this component drives. It is cleared on every realign and on
		/// disable, so children no longer placed here become editable again.
		/// </summary>
		private DrivenRectTransformTracker m_Tracker;	// Driven RectTransform

		/// <summary>
		/// Last seen width per child instance ID. Entries for removed children are kept.
		/// </summary>
		private Dictionary<int, float> childWidths;	// Child widths


		// =============================================================================
		// CONSTRUCTOR
		// =============================================================================
		protected HorizontalLayoutAlign()
		{}


		// =============================================================================
		// PROPERTIES
		// =============================================================================
		private RectTransform rectTransform
		{
			get
			{
				if (m_Rect == null)
				{
					m_Rect = GetComponent<RectTransform>();
				}

				return m_Rect;	
			}
		}


		// =============================================================================
		// INTERFACE
		// =============================================================================
		/// <summary>
		/// Set layout horizontal.
		/// </summary>
		/// <remarks>
		/// p.s. Not used.
		/// </remarks>
		public virtual void SetLayoutHorizontal()
		{}


		/// <summary>
		/// Set layout vertical.
		/// </summary>
		/// <remarks>
		/// p.s. Not used.
		/// </remarks>
		public virtual void SetLayoutVertical()
		{}


		/// <summary>
		/// Update layout with current parameters.
		/// </summary>
		public void UpdateLayout()
		{
			SetDirty();
		}


		// =============================================================================
		// MONOBEHAVIOUR
		// =============================================================================
		protected override void OnEnable()
		{
			base.OnEnable();

			SetDirty();
		}


		/// <summary>
		/// Releases the driven properties and asks the layout system to rebuild now that children
		/// are no longer positioned here.
		/// </summary>
		protected override void OnDisable()
		{
			m_Tracker.Clear();

			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);

			base.OnDisable();
		}


		protected override void OnRectTransformDimensionsChange()
		{
			// Realigns directly, without the IsActive check that SetDirty makes.
			AlignLayout();
		}


		// =============================================================================
		// INTERNAL METHODS
		// =============================================================================
		/// <summary>
		/// Set layout dirty flag.
		/// </summary>
		protected void SetDirty()
		{
			// Alignment runs immediately rather than waiting for a layout rebuild. Nothing happens
			// while the component is inactive.
			if (!IsActive())
			{
				return;
			}

			AlignLayout();
		}


		// =============================================================================
		// METHODS
		// =============================================================================
		/// <summary>
		/// Align Layout by current parameters.
		/// </summary>
		private void AlignLayout()
		{
			// Cleared first so children that were removed, deactivated or marked ignored stop
			// being driven. PreprocessChild re-adds the rest.
			m_Tracker.Clear();

			if (m_horizontalAlignMode == HorizontalAlignMode.None)
			{
				return;
			}

			float totalChildrenWidth = 0;
			int childrenCount = 0;

			// The first pass sets anchors and pivot and sums widths, because the Cover gaps need
			// the total before any child is placed. Only activeSelf is checked, and children with
			// IgnoreHorizontalLayout still count in childrenCount.
			for (int i = 0; i < rectTransform.childCount; i++)
			{
				if (transform.GetChild(i).gameObject.activeSelf)
				{
					totalChildrenWidth += PreprocessChild(transform.GetChild(i) as RectTransform);
					childrenCount++;
				}
			}


			float position = 0;
			float positionCorrector = 0;

			// Right to left, children are anchored at the right edge and positions grow negative,
			// so positionCorrector flips every step.
			if (m_horizontalDirection == HorizontalDirection.RightToLeft)
			{
				position = -marginRight;
				positionCorrector = -1;
			}
			else
			{
				position = marginLeft;
				positionCorrector = 1;
			}
				
			float inbetween = 0;

			// Cover spreads the free width between children. Width 500, margins 10 and 10, and
			// three children totalling 300 give (500-20-300)/2 = 90. A single child is centred
			// instead. Gaps turn negative and children overlap when they exceed the width.
			if (m_horizontalAlignMode == HorizontalAlignMode.Cover)
			{
				if (childrenCount > 1)
				{
					inbetween = (rectTransform.rect.width - marginLeft - marginRight - totalChildrenWidth) / (childrenCount - 1);
				}
				else if (childrenCount == 1)
				{
					inbetween = (rectTransform.rect.width - marginLeft - marginRight - totalChildrenWidth) / (childrenCount + 1);
					position += positionCorrector * inbetween;
				}
			}
			else if (m_horizontalAlignMode == HorizontalAlignMode.CoverWithBorders)
			{
				// Gaps also go before the first child and after the last: the same numbers give
				// 180/4 = 45. With no children, the divisor is 1.
				inbetween = (rectTransform.rect.width - marginLeft - marginRight - totalChildrenWidth) / (childrenCount + 1);
				position += positionCorrector * inbetween;
			}


			for (int i = 0; i < rectTransform.childCount; i++)
			{
				if (transform.GetChild(i).gameObject.activeSelf)
				{
					position += positionCorrector * ProcessChild(transform.GetChild(i) as RectTransform, position);

					// A gap follows every counted child, including the last one and ignored ones.
					position += positionCorrector * inbetween;
				}
			}

			// This is the distance from the start edge plus the far margin, and it is applied only
			// in ResizeToFit, where the gap is zero. Margins 10 and 10 with children 100 and 50
			// give 170, and minWidth 200 raises it to 220.
			float totalWidth = positionCorrector * position + (positionCorrector > 0 ? marginRight : marginLeft);

			if (minWidth > 0)
			{
				float currentWidthWithoutBorders = totalWidth - marginLeft - marginRight;
				if (currentWidthWithoutBorders < minWidth)
				{
					totalWidth = minWidth + marginLeft + marginRight;
				}
			}

			if (m_horizontalAlignMode == HorizontalAlignMode.ResizeToFit)
			{
				// Only the x of sizeDelta changes. It equals the width when the x anchors
				// coincide, which PreprocessChild ensures for children but not for this rect.
				rectTransform.sizeDelta = new Vector2(totalWidth, rectTransform.sizeDelta.y);
			}
		}


		/// <summary>
		/// Process layout child.
		/// </summary>
		/// <param name="childTransform">Child RectTransform.</param>
		/// <param name="position">Position where to align new child.</param>
		/// <returns>Size of child.</returns>
		private float ProcessChild(RectTransform childTransform, float position)
		{
			IgnoreHorizontalLayout ignoreInLayoutController = childTransform.gameObject.GetComponent<IgnoreHorizontalLayout>();

			// Ignored children are neither moved nor measured.
			if (ignoreInLayoutController != null)
			{
				return 0;
			}

			Vector2 targetPosition = childTransform.anchoredPosition;

			float paddingLeft = 0;
			float totalPadding = 0;

			LayoutElementPadding childPadding = childTransform.gameObject.GetComponent<LayoutElementPadding>();

			if (childPadding != null)
			{
				// The leading padding is the right one when laying out right to left, and it is
				// subtracted there because positions run negative.
				if (m_horizontalDirection == HorizontalDirection.RightToLeft)
				{
					paddingLeft = childPadding.paddingRight;
				}
				else
				{
					paddingLeft = childPadding.paddingLeft;
				}

				totalPadding = childPadding.paddingLeft + childPadding.paddingRight;
			}

			if (m_horizontalDirection == HorizontalDirection.LeftToRight)
			{
				targetPosition.x = position + paddingLeft;
			}
			else
			{
				targetPosition.x = position - paddingLeft;
			}

			childTransform.anchoredPosition = targetPosition;

			// The returned width includes both paddings so the next child starts after them.
			return childTransform.sizeDelta.x + totalPadding;
		}


		/// <summary>
		/// Preprocess child.
		/// </summary>
		/// <param name="childTransform">Child RectTransform.</param>
		/// <returns>Size of child.</returns>
		private float PreprocessChild(RectTransform childTransform)
		{
			IgnoreHorizontalLayout ignoreInLayoutController = childTransform.gameObject.GetComponent<IgnoreHorizontalLayout>();

			if (ignoreInLayoutController != null)
			{
				return 0;
			}

			// Marks x position, anchors and pivot as driven, which locks them in the Inspector
			// while this layout controls them.
			m_Tracker.Add(this, childTransform, DrivenTransformProperties.AnchoredPositionX | DrivenTransformProperties.AnchorMinX | DrivenTransformProperties.AnchorMaxX | DrivenTransformProperties.PivotX);

			Vector2 targetAnchorMin = childTransform.anchorMin;
			Vector2 targetAnchorMax = childTransform.anchorMax;
			Vector2 targetPivot = childTransform.pivot;

			if (m_horizontalDirection == HorizontalDirection.RightToLeft)
			{
				targetAnchorMin.x = 1;
				targetAnchorMax.x = 1;

				targetPivot.x = 1;
			}
			else
			{
				targetAnchorMin.x = 0;
				targetAnchorMax.x = 0;

				targetPivot.x = 0;
			}

			childTransform.anchorMin = targetAnchorMin;
			childTransform.anchorMax = targetAnchorMax;
			childTransform.pivot = targetPivot;

			// Nested layouts and fitters are updated before sizeDelta is read, so the measured
			// width reflects them.
			UpdateChild(childTransform);

			float totalPadding = 0;

			LayoutElementPadding childPadding = childTransform.gameObject.GetComponent<LayoutElementPadding>();

			if (childPadding != null)
			{
				totalPadding = childPadding.paddingLeft + childPadding.paddingRight;
			}

			return childTransform.sizeDelta.x + totalPadding;
		}


		/// <summary>
		/// Update child layout.
		/// </summary>
		/// <param name="childTransform">Child RectTransform.</param>
		private void UpdateChild(RectTransform childTransform)
		{
			HorizontalLayoutAlign horizontalLayoutAlign = childTransform.gameObject.GetComponent<HorizontalLayoutAlign>();

			if (horizontalLayoutAlign != null)
			{
				// This realigns only if that component is active.
				horizontalLayoutAlign.UpdateLayout();
			}

			ContentSizeFitter contentSizeFitter = childTransform.gameObject.GetComponent<ContentSizeFitter>();

			if (contentSizeFitter != null)
			{
				contentSizeFitter.SetLayoutHorizontal();
				contentSizeFitter.SetLayoutVertical();
			}

			AspectRatioFitter aspectRatioFitter = childTransform.gameObject.GetComponent<AspectRatioFitter>();

			if (aspectRatioFitter != null)
			{
				aspectRatioFitter.SetLayoutHorizontal();
				aspectRatioFitter.SetLayoutVertical();
			}
		}


		/// <summary>
		/// Unity Update callback.
		/// </summary>
		private void Update()
		{
			// Polls every child's width each frame, inactive ones included, and realigns when any
			// width differs from the last seen value or a child is new. The first frame therefore
			// always realigns.
			if (childWidths == null)
			{
				childWidths = new Dictionary<int, float>();
			}

			var hasChanges = false;

			for (int i = 0; i < rectTransform.childCount; i++)
			{
				var childId = transform.GetChild(i).gameObject.GetInstanceID();
				var childWidth = (transform.GetChild(i) as RectTransform).rect.width;

				float currentWidth;

				if (childWidths.TryGetValue(childId, out currentWidth))
				{
					if (currentWidth != childWidth)
					{
						childWidths[childId] = childWidth;

						hasChanges = true;
					}
				}
				else
				{
					childWidths[childId] = childWidth;

					hasChanges = true;
				}
			}

			if (hasChanges)
			{
				SetDirty();
			}
		}
	}
}
