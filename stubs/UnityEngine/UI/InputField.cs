// Stand-in for UnityEngine.UI.InputField (Unity UI): text (shown in textComponent); a click or selection focuses it.
// No keyboard here: the example sets text while the field is focused, then deactivates it. On Android and iOS a
// focused field shows the on-screen keyboard (TouchScreenKeyboard.visible) and losing focus hides it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler
	{
		[SerializeField] Text m_TextComponent;
		[SerializeField] string m_Text = "";
		[NonSerialized] bool m_AllowInput;

		public Text textComponent
		{
			get { return m_TextComponent; }
			set { m_TextComponent = value; UpdateLabel(); }
		}

		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? "";
				UpdateLabel();
			}
		}

		void UpdateLabel()
		{
			if (m_TextComponent != null)
				m_TextComponent.text = m_Text;
		}

		public void ActivateInputField()
		{
			if (!IsActive() || !IsInteractable())
				return;
			m_AllowInput = true;
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				TouchScreenKeyboard.visible = true;
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject && !EventSystem.current.alreadySelecting)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public void DeactivateInputField()
		{
			if (!m_AllowInput)
				return;
			m_AllowInput = false;
			TouchScreenKeyboard.visible = false;
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				ActivateInputField();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateLabel();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}
	}
}
