using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityTools.UI
{
	/// <summary>
	/// Align children in the vertical line (the vertical twin of HorizontalLayoutAlign).
	/// Active children are stacked from top to bottom; in ResizeToFit mode the object's height is set to the total height of children.
	/// Children with IgnoreVerticalLayout are skipped, LayoutElementPadding adds space above and below a child.
	/// </summary>
	[AddComponentMenu("Layout/Vertical Layout Align", 203)]
	[RequireComponent(typeof(RectTransform))]
	public class VerticalLayoutAlign : UIBehaviour, ILayoutSelfController
	{
		/// <summary>
		/// Alignment mode of Layout.
		/// </summary>
		public enum VerticalAlignMode
		{
			/// <summary>
			/// Align children.
			/// </summary>
			Simple,

			/// <summary>
			/// Align children and resize layout by total height of children.
			/// </summary>
			ResizeToFit
		}

		/// <summary>
		/// Alignment mode of Layout.
		/// </summary>
		public VerticalAlignMode verticalAlignMode = VerticalAlignMode.ResizeToFit;

		/// <summary>
		/// Margin from top border.
		/// </summary>
		public float marginTop;

		/// <summary>
		/// Margin from bottom border.
		/// </summary>
		public float marginBottom;


		public virtual void SetLayoutHorizontal()
		{}


		public virtual void SetLayoutVertical()
		{
			UpdateLayout();
		}


		/// <summary>
		/// Align children and resize the layout (in ResizeToFit mode).
		/// </summary>
		public void UpdateLayout()
		{
			RectTransform rectTransform = (RectTransform)transform;

			float position = marginTop;

			for (int i = 0; i < rectTransform.childCount; i++)
			{
				RectTransform childTransform = rectTransform.GetChild(i) as RectTransform;

				if (childTransform == null || !childTransform.gameObject.activeSelf || childTransform.GetComponent<IgnoreVerticalLayout>() != null)
				{
					continue;
				}

				// Text with ContentSizeFitter gets its new size first
				ContentSizeFitter contentSizeFitter = childTransform.GetComponent<ContentSizeFitter>();

				if (contentSizeFitter != null)
				{
					contentSizeFitter.SetLayoutHorizontal();
					contentSizeFitter.SetLayoutVertical();
				}

				float paddingTop = 0;
				float paddingBottom = 0;

				LayoutElementPadding childPadding = childTransform.GetComponent<LayoutElementPadding>();

				if (childPadding != null)
				{
					paddingTop = childPadding.paddingTop;
					paddingBottom = childPadding.paddingBottom;
				}

				// Anchor the child to the top border, keep its height
				float height = childTransform.rect.height;

				childTransform.anchorMin = new Vector2(childTransform.anchorMin.x, 1);
				childTransform.anchorMax = new Vector2(childTransform.anchorMax.x, 1);
				childTransform.pivot = new Vector2(childTransform.pivot.x, 1);
				childTransform.sizeDelta = new Vector2(childTransform.sizeDelta.x, height);
				childTransform.anchoredPosition = new Vector2(childTransform.anchoredPosition.x, -(position + paddingTop));

				position += paddingTop + height + paddingBottom;
			}

			if (verticalAlignMode == VerticalAlignMode.ResizeToFit)
			{
				rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, position + marginBottom);
			}
		}
	}
}
