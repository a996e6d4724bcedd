// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): dragging moves the content inside the viewport (elastic, clamped or
// unrestricted), with inertia after release, the scroll wheel and normalized positions. No scrollbars.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Imitates Unity's ScrollRect. Bounds come from the scroll rect's own RectTransform, and a
	/// change of position raises no event.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_Elasticity = 0.1f;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] float m_ScrollSensitivity = 1f;

		[NonSerialized] Vector2 m_PointerStartLocalCursor;
		[NonSerialized] Vector2 m_ContentStartPosition;
		[NonSerialized] Vector2 m_Velocity;
		[NonSerialized] bool m_Dragging;
		[NonSerialized] Vector2 m_PrevPosition;
		[NonSerialized] Vector2 m_ViewMin, m_ViewMax, m_ContentMin, m_ContentMax;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public bool inertia { get { return m_Inertia; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		/// <summary>The viewport, or the scroll rect's own RectTransform when none is set.</summary>
		protected RectTransform viewRect
		{
			// Always returns the scroll rect's own RectTransform, because this stub has no
			// viewport field; Unity uses the assigned viewport when there is one.
			get { return (RectTransform)transform; }
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
		}

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		public override bool IsActive()
		{
			return base.IsActive() && m_Content != null;
		}

		public virtual void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				m_Velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
				return;
			UpdateBounds();
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			Vector2 localCursor;
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()
				|| !RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor))
				return;
			UpdateBounds();
			Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
			Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
			position += offset;
			if (m_MovementType == MovementType.Elastic)
			{
				if (offset.x != 0f)
					position.x -= RubberDelta(offset.x, m_ViewMax.x - m_ViewMin.x);
				if (offset.y != 0f)
					position.y -= RubberDelta(offset.y, m_ViewMax.y - m_ViewMin.y);
			}
			SetContentAnchoredPosition(position);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				m_Dragging = false;
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive())
				return;
			UpdateBounds();
			Vector2 delta = data.scrollDelta;
			delta.y *= -1f;
			if (m_Vertical && !m_Horizontal)
			{
				if (Math.Abs(delta.x) > Math.Abs(delta.y))
					delta.y = delta.x;
				delta.x = 0f;
			}
			if (m_Horizontal && !m_Vertical)
			{
				if (Math.Abs(delta.y) > Math.Abs(delta.x))
					delta.x = delta.y;
				delta.y = 0f;
			}
			Vector2 position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
			if (m_MovementType == MovementType.Clamped)
				position += CalculateOffset(position - m_Content.anchoredPosition);
			SetContentAnchoredPosition(position);
			UpdateBounds();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Content != null)
				m_PrevPosition = m_Content.anchoredPosition;
		}

		protected override void OnDisable()
		{
			m_Velocity = Vector2.zero;
			base.OnDisable();
		}

		/// <summary>Springs back (elastic), glides on with decaying velocity (inertia), and reports a change of position.</summary>
		protected virtual void LateUpdate()
		{
			if (m_Content == null)
				return;
			UpdateBounds();
			// Uses Time.deltaTime in this stub, so spring-back and inertia follow the example's
			// fixed frame step. Unity's ScrollRect uses unscaled delta time, so the time scale
			// does not change scrolling there.
			float deltaTime = Time.deltaTime;
			Vector2 offset = CalculateOffset(Vector2.zero);
			if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
			{
				Vector2 position = m_Content.anchoredPosition;
				for (int axis = 0; axis < 2; axis++)
				{
					float speed = Axis(m_Velocity, axis);
					float value = Axis(position, axis);
					if (m_MovementType == MovementType.Elastic && Axis(offset, axis) != 0f)
					{
						value = SmoothDamp(value, value + Axis(offset, axis), ref speed, m_Elasticity, deltaTime);
						if (Math.Abs(speed) < 1f)
							speed = 0f;
					}
					else if (m_Inertia)
					{
						speed *= (float)Math.Pow(m_DecelerationRate, deltaTime);
						if (Math.Abs(speed) < 1f)
							speed = 0f;
						value += speed * deltaTime;
					}
					else
						speed = 0f;
					m_Velocity = WithAxis(m_Velocity, axis, speed);
					position = WithAxis(position, axis, value);
				}
				if (m_MovementType == MovementType.Clamped)
					position += CalculateOffset(position - m_Content.anchoredPosition);
				SetContentAnchoredPosition(position);
			}
			if (m_Dragging && m_Inertia && deltaTime > 0f)
			{
				Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
				m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10f);
			}
			// Nothing is invoked when the content has moved, unlike Unity's ScrollRect, whose
			// onValueChanged fires with the new normalized position whenever the content moves.
			m_PrevPosition = m_Content.anchoredPosition;
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!m_Horizontal)
				position.x = m_Content.anchoredPosition.x;
			if (!m_Vertical)
				position.y = m_Content.anchoredPosition.y;
			if (position != m_Content.anchoredPosition)
			{
				m_Content.anchoredPosition = position;
				UpdateBounds();
			}
		}

		float GetNormalizedPosition(int axis)
		{
			if (m_Content == null)
				return 0f;
			UpdateBounds();
			float contentSize = Axis(m_ContentMax - m_ContentMin, axis);
			float viewSize = Axis(m_ViewMax - m_ViewMin, axis);
			if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
				return Axis(m_ViewMin, axis) > Axis(m_ContentMin, axis) ? 1f : 0f;
			return (Axis(m_ViewMin, axis) - Axis(m_ContentMin, axis)) / (contentSize - viewSize);
		}

		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null)
				return;
			UpdateBounds();
			float hiddenLength = Axis(m_ContentMax - m_ContentMin, axis) - Axis(m_ViewMax - m_ViewMin, axis);
			float contentMinPosition = Axis(m_ViewMin, axis) - value * hiddenLength;
			Vector2 anchored = m_Content.anchoredPosition;
			float newPosition = Axis(anchored, axis) + contentMinPosition - Axis(m_ContentMin, axis);
			if (Math.Abs(Axis(anchored, axis) - newPosition) > 0.01f)
			{
				m_Content.anchoredPosition = WithAxis(anchored, axis, newPosition);
				m_Velocity = WithAxis(m_Velocity, axis, 0f);
				UpdateBounds();
			}
		}

		/// <summary>View and content bounds in the view's space; content smaller than the view counts as the view's size.</summary>
		protected void UpdateBounds()
		{
			Rect view = viewRect.rect;
			m_ViewMin = view.min;
			m_ViewMax = view.max;
			if (m_Content == null)
			{
				m_ContentMin = m_ContentMax = Vector2.zero;
				return;
			}
			Vector3[] corners = new Vector3[4];
			m_Content.GetWorldCorners(corners);
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
			Vector2 max = new Vector2(float.MinValue, float.MinValue);
			foreach (Vector3 corner in corners)
			{
				Vector3 local = viewRect.InverseTransformPoint(corner);
				min = new Vector2(Math.Min(min.x, local.x), Math.Min(min.y, local.y));
				max = new Vector2(Math.Max(max.x, local.x), Math.Max(max.y, local.y));
			}
			Vector2 size = max - min;
			Vector2 center = (min + max) * 0.5f;
			Vector2 viewSize = m_ViewMax - m_ViewMin;
			Vector2 pivot = m_Content.pivot;
			for (int axis = 0; axis < 2; axis++)
			{
				float excess = Axis(viewSize, axis) - Axis(size, axis);
				if (excess > 0f)
				{
					center = WithAxis(center, axis, Axis(center, axis) - excess * (Axis(pivot, axis) - 0.5f));
					size = WithAxis(size, axis, Axis(viewSize, axis));
				}
			}
			m_ContentMin = center - size * 0.5f;
			m_ContentMax = center + size * 0.5f;
		}

		/// <summary>How far the content must move (after moving by delta) so that it covers the view again.</summary>
		Vector2 CalculateOffset(Vector2 delta)
		{
			Vector2 offset = Vector2.zero;
			if (m_MovementType == MovementType.Unrestricted)
				return offset;
			Vector2 min = m_ContentMin + delta;
			Vector2 max = m_ContentMax + delta;
			if (m_Horizontal)
			{
				if (min.x > m_ViewMin.x)
					offset.x = m_ViewMin.x - min.x;
				else if (max.x < m_ViewMax.x)
					offset.x = m_ViewMax.x - max.x;
			}
			if (m_Vertical)
			{
				if (max.y < m_ViewMax.y)
					offset.y = m_ViewMax.y - max.y;
				else if (min.y > m_ViewMin.y)
					offset.y = m_ViewMin.y - min.y;
			}
			return offset;
		}

		/// <summary>Dragging past the edge moves the content less and less, up to the view's size.</summary>
		static float RubberDelta(float overStretching, float viewSize)
		{
			return (1f - 1f / (Math.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * Math.Sign(overStretching);
		}

		/// <summary>A critically damped spring towards target that settles in about smoothTime seconds.</summary>
		static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float deltaTime)
		{
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (velocity + omega * change) * deltaTime;
			velocity = (velocity - omega * temp) * decay;
			float output = target + (change + temp) * decay;
			if (target - current > 0f == output > target)
			{
				output = target;
				velocity = deltaTime > 0f ? (output - target) / deltaTime : 0f;
			}
			return output;
		}

		static float Axis(Vector2 v, int axis)
		{
			return axis == 0 ? v.x : v.y;
		}

		static Vector2 WithAxis(Vector2 v, int axis, float value)
		{
			if (axis == 0)
				v.x = value;
			else
				v.y = value;
			return v;
		}
	}
}
