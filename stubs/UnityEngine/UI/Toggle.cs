// Stand-in for UnityEngine.UI Toggle and ToggleGroup (Unity UI): isOn with onValueChanged, a click toggles it, and a group
// keeps at most one of its active toggles on (exactly one unless allowSwitchOff).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Imitates Unity's Toggle and ToggleGroup; the group accepts any toggle it is given.
	/// </summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		public ToggleGroup group
		{
			get { return m_Group; }
			set { SetToggleGroup(value, true); }
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		/// <summary>Sets isOn without calling onValueChanged (the group still switches the others off).</summary>
		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
				return;
			m_IsOn = value;
			if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			if (sendCallback)
				m_OnValueChanged.Invoke(m_IsOn);
		}

		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null)
				m_Group.UnregisterToggle(this);
			if (setMemberValue)
				m_Group = newGroup;
			if (newGroup != null && IsActive())
			{
				newGroup.RegisterToggle(this);
				if (m_IsOn)
					newGroup.NotifyToggleOn(this);
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
				isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		[NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		/// <summary>
		/// Switches off every registered toggle except the one passed in, without checking that
		/// toggle belongs to this group. Unity throws an ArgumentException for a toggle that is
		/// null or not in the group.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle other in m_Toggles.ToArray())
			{
				if (other == toggle)
					continue;
				if (sendCallback)
					other.isOn = false;
				else
					other.SetIsOnWithoutNotify(false);
			}
		}

		public bool AnyTogglesOn()
		{
			return m_Toggles.Exists(t => t.isOn);
		}
	}
}
