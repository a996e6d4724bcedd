// Stand-in for UnityEngine.UI.Slider (Unity UI): a value kept within minValue..maxValue, with
// onValueChanged when it changes; the fill and handle are not drawn or dragged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; Set(m_Value, true); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; Set(m_Value, true); }
		}

		public virtual float value
		{
			get { return m_Value; }
			set { Set(value, true); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		protected virtual void Set(float input, bool sendCallback)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			if (sendCallback)
				m_OnValueChanged.Invoke(newValue);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Set(m_Value, false);
		}
	}
}
