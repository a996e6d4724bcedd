// Stand-in for the UnityEngine.UI layout types that src/ uses (Unity UI): the layout interfaces, LayoutRebuilder (no
// rebuild loop here), ContentSizeFitter (fits its RectTransform to the Text's estimated preferred size), AspectRatioFitter
// (keeps the aspect ratio as Unity does) and GridLayoutGroup (settings only; it does not move its children).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public enum CanvasUpdate
	{
		Prelayout = 0,
		Layout = 1,
		PostLayout = 2,
		PreRender = 3,
		LatePreRender = 4,
		MaxUpdateValue = 5
	}

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		Transform transform { get; }
		void LayoutComplete();
		void GraphicUpdateComplete();
		bool IsDestroyed();
	}

	public interface ILayoutController
	{
		void SetLayoutHorizontal();
		void SetLayoutVertical();
	}

	public interface ILayoutSelfController : ILayoutController
	{
	}

	/// <summary>Unity rebuilds marked layouts before the canvas renders; here nothing is queued (fitters apply when called).</summary>
	public class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
		}
	}

	static class LayoutSizes
	{
		/// <summary>Sets the size along an axis (0 = horizontal) without moving the anchors, like RectTransform.SetSizeWithCurrentAnchors.</summary>
		public static void SetSize(RectTransform rect, int axis, float size)
		{
			Vector2 sizeDelta = rect.sizeDelta;
			if (axis == 0)
				sizeDelta.x = size - (rect.rect.width - sizeDelta.x);
			else
				sizeDelta.y = size - (rect.rect.height - sizeDelta.y);
			if (sizeDelta != rect.sizeDelta)
				rect.sizeDelta = sizeDelta;
		}

		public static Vector2 ParentSize(RectTransform rect)
		{
			RectTransform parent = rect.parent as RectTransform;
			return parent != null ? parent.rect.size : Vector2.zero;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
	{
		public enum FitMode
		{
			Unconstrained,
			MinSize,
			PreferredSize
		}

		[SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
		[SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

		public FitMode horizontalFit
		{
			get { return m_HorizontalFit; }
			set { m_HorizontalFit = value; }
		}

		public virtual void SetLayoutHorizontal()
		{
			Fit(0, m_HorizontalFit);
		}

		public virtual void SetLayoutVertical()
		{
			Fit(1, m_VerticalFit);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetLayoutHorizontal();
			SetLayoutVertical();
		}

		/// <summary>The minimum size of a Text is 0; its preferred size is the estimate from Text.</summary>
		void Fit(int axis, FitMode mode)
		{
			RectTransform rect = transform as RectTransform;
			if (mode == FitMode.Unconstrained || rect == null)
				return;
			Text text = GetComponent<Text>();
			float size = 0f;
			if (mode == FitMode.PreferredSize && text != null && text.isActiveAndEnabled)
				size = axis == 0 ? text.preferredWidth : text.preferredHeight;
			LayoutSizes.SetSize(rect, axis, size);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
	{
		public enum AspectMode
		{
			None,
			WidthControlsHeight,
			HeightControlsWidth,
			FitInParent,
			EnvelopeParent
		}

		[SerializeField] AspectMode m_AspectMode = AspectMode.None;
		[SerializeField] float m_AspectRatio = 1f;
		[NonSerialized] bool m_Updating;

		/// <summary>Unity applies the ratio when something changes; calling these applies it again (same result).</summary>
		public virtual void SetLayoutHorizontal()
		{
			UpdateRect();
		}

		public virtual void SetLayoutVertical()
		{
			UpdateRect();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateRect();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			UpdateRect();
		}

		protected override void OnTransformParentChanged()
		{
			UpdateRect();
		}

		void UpdateRect()
		{
			RectTransform rect = transform as RectTransform;
			if (m_Updating || !IsActive() || rect == null || m_AspectRatio <= 0f)
				return;
			m_Updating = true;
			try
			{
				switch (m_AspectMode)
				{
					case AspectMode.HeightControlsWidth:
						LayoutSizes.SetSize(rect, 0, rect.rect.height * m_AspectRatio);
						break;
					case AspectMode.WidthControlsHeight:
						LayoutSizes.SetSize(rect, 1, rect.rect.width / m_AspectRatio);
						break;
					case AspectMode.FitInParent:
					case AspectMode.EnvelopeParent:
						Vector2 parentSize = LayoutSizes.ParentSize(rect);
						Vector2 sizeDelta = Vector2.zero;
						if ((parentSize.y * m_AspectRatio < parentSize.x) ^ (m_AspectMode == AspectMode.FitInParent))
							sizeDelta.y = parentSize.x / m_AspectRatio - parentSize.y;
						else
							sizeDelta.x = parentSize.y * m_AspectRatio - parentSize.x;
						if (rect.anchorMin != Vector2.zero)
							rect.anchorMin = Vector2.zero;
						if (rect.anchorMax != Vector2.one)
							rect.anchorMax = Vector2.one;
						if (rect.anchoredPosition != Vector2.zero)
							rect.anchoredPosition = Vector2.zero;
						if (rect.sizeDelta != sizeDelta)
							rect.sizeDelta = sizeDelta;
						break;
				}
			}
			finally
			{
				m_Updating = false;
			}
		}
	}

	public class GridLayoutGroup : UIBehaviour, ILayoutController
	{
		[SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] protected int m_ConstraintCount = 2;

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}

		public int constraintCount
		{
			get { return m_ConstraintCount; }
			set { m_ConstraintCount = Math.Max(1, value); }
		}

		public virtual void SetLayoutHorizontal()
		{
		}

		public virtual void SetLayoutVertical()
		{
		}
	}
}
