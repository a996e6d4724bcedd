/*
 * Lays out the TabBarButton children of this RectTransform in one row centred on x = 0 and selects
 * them by id. Enabling, child changes and size changes compute one shared button size and each
 * button's x position, then call Align on every button. ButtonClickedHandler selects the clicked
 * id before it raises ButtonClicked. Awake turns off allowSwitchOff on the ToggleGroup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityTools.UI.Navigation
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(ToggleGroup))]
	public class TabBar : UIBehaviour
	{
		public event TabBarButtonClickedDelegate ButtonClicked;
		
		private RectTransform rectTransform;
		
		public float maxButtonWidth = 20;
		public float minBorder = 10;

		public RectTransform RectTransform
		{
			get
			{
				if (rectTransform == null)
				{
					rectTransform = GetComponent<RectTransform>();
				}

				return rectTransform;
			}
		}

		public virtual void ButtonClickedHandler(string buttonId)
		{
			SetSelectedButton(buttonId);

			// Selection is updated first, so listeners already see the clicked button on.
			if (ButtonClicked != null) { ButtonClicked(buttonId); }
		}

		public virtual void SetSelectedButton(string buttonId)
		{
			var buttons = transform.GetComponentsInChildren<TabBarButton>();

			if (buttons != null && buttons.Length > 0)
			{
				for (int i = 0; i < buttons.Length; i++)
				{
					// A button with a null or empty buttonId is never selected, so passing null or
					// "" turns every button off.
					if (string.IsNullOrEmpty(buttons[i].buttonId) == false && buttons[i].buttonId == buttonId)
					{
						buttons[i].SetOn(true);
					}
					else
					{
						buttons[i].SetOn(false);
					}
				}
			}
		}

		protected override void OnEnable() 
		{
			base.OnEnable();

			SetDirty();
		}

		protected override void OnDisable()
		{
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);

			base.OnDisable();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			// Unlike SetDirty, this path runs without checking IsActive.
			UpdateChildButtons();
		}

		protected virtual void OnTransformChildrenChanged()
		{
			SetDirty();
		}

		protected void SetDirty()
		{
			if (!IsActive())
			{
				return;
			}

			UpdateChildButtons();
		}

		protected override void Awake()
		{
			base.Awake();

			var toggleGroup = GetComponent<ToggleGroup>();

			if (toggleGroup != null)
			{
				toggleGroup.allowSwitchOff = false;
			}
		}
	
		private void UpdateChildButtons()
		{
			// GetComponentsInChildren also returns deeper descendants, so any nested TabBarButton
			// is aligned as well.
			var buttons = transform.GetComponentsInChildren<TabBarButton>();

			if (buttons != null && buttons.Length > 0)
			{
				var buttonSize = CalculateButtonSize(buttons.Length);

				for (int i = 0; i < buttons.Length; i++)
				{
					var buttonPosition = CalculateButtonPosition(i, buttons.Length, buttonSize);

					buttons[i].Align(buttonPosition, buttonSize);
				}
			}
		}

		private Vector2 CalculateButtonPosition(int index, int buttonsCount, Vector2 buttonSize)
		{
			var position = new Vector2(0, 0);

			var stepX = buttonSize.x;
			var positionX = 0f; 

			if (buttonsCount == 0)
			{
			}
			else if (buttonsCount % 2 == 0)
			{
				// Example with width 20: four buttons start at -40 + 10 = -30, giving -30, -10,
				// 10, 30; three start at -20, giving -20, 0, 20.
				positionX = -(buttonsCount / 2) * stepX + (stepX/2);
			}
			else
			{
				positionX = -((buttonsCount - 1) / 2) * stepX;
			}

			position.x = positionX + stepX * index;

			return position;
		}

		private Vector2 CalculateButtonSize(int buttonsCount)
		{
			var buttonSize = new Vector2(0, RectTransform.rect.height);
			var totalWidth = RectTransform.rect.width;

			var isBigMode = false;

			// When maxButtonWidth per button plus minBorder on both sides reaches the bar width,
			// for example 5 × 20 + 20 = 120 ≥ 100, isBigMode splits the width evenly (100 / 5 =
			// 20). Otherwise each button gets maxButtonWidth, and the height always matches the
			// bar.
			if (maxButtonWidth * buttonsCount + 2 * minBorder >= totalWidth)
			{
				isBigMode = true;
			}

			if (isBigMode)
			{
				if (buttonsCount != 0)
				{
					buttonSize.x = totalWidth / buttonsCount;
				}
			}
			else
			{
				buttonSize.x = maxButtonWidth;
			}
			 
			return buttonSize;
		}
	}
}
