// Stand-in for UnityEngine.RectTransform (Unity engine): anchors, pivot, size and the rect they give inside the parent.
using System;

namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		[SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] Vector2 m_AnchoredPosition;
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { Rect before = rect; m_AnchorMin = value; Changed(before); }
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { Rect before = rect; m_AnchorMax = value; Changed(before); }
		}

		public Vector2 anchoredPosition
		{
			get { return m_AnchoredPosition; }
			set { m_AnchoredPosition = value; hasChanged = true; }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { Rect before = rect; m_SizeDelta = value; Changed(before); }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { Rect before = rect; m_Pivot = value; Changed(before); }
		}

		public Vector2 offsetMin
		{
			get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
			set
			{
				Rect before = rect;
				Vector2 offset = value - offsetMin;
				m_SizeDelta -= offset;
				m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
				Changed(before);
			}
		}

		public Vector2 offsetMax
		{
			get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
			set
			{
				Rect before = rect;
				Vector2 offset = value - offsetMax;
				m_SizeDelta += offset;
				m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
				Changed(before);
			}
		}

		Rect ParentRect
		{
			get
			{
				RectTransform parentRect = parentValue as RectTransform;
				return parentRect != null ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 parentSize = ParentRect.size;
				Vector2 size = Vector2.Scale(parentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		Vector2 AnchorReference
		{
			get
			{
				Rect parentRect = ParentRect;
				Vector2 anchor = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
				return parentRect.min + Vector2.Scale(parentRect.size, anchor);
			}
		}

		public override Vector3 localPosition
		{
			get
			{
				Vector2 reference = AnchorReference;
				return new Vector3(reference.x + m_AnchoredPosition.x, reference.y + m_AnchoredPosition.y, m_LocalPosition.z);
			}
			set
			{
				Vector2 reference = AnchorReference;
				m_AnchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
				m_LocalPosition = new Vector3(0f, 0f, value.z);
				hasChanged = true;
			}
		}

		public void GetLocalCorners(Vector3[] corners)
		{
			// This stub has no length check, so a null or short array throws, while Unity logs an
			// error and returns when the array holds fewer than four.
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin, 0f);
			corners[1] = new Vector3(r.xMin, r.yMax, 0f);
			corners[2] = new Vector3(r.xMax, r.yMax, 0f);
			corners[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] corners)
		{
			GetLocalCorners(corners);
			for (int i = 0; i < 4; i++)
				corners[i] = TransformPoint(corners[i]);
		}

		/// <summary>As in Unity, OnRectTransformDimensionsChange only when the rect really changed.</summary>
		void Changed(Rect before)
		{
			hasChanged = true;
			if (rect != before)
				Engine.RectChanged(this);
		}
	}
}
