/*
 * Animates a panel open and closed inside its parent by easing its size and vertical position each
 * frame. Open places a zero-width strip at a point and, after a delay, widens it to the parent's
 * right edge, then grows its height to the parent's height while moving its y to zero. Close runs
 * the reverse: it starts at full size with y at zero, shrinks the height back to the icon height
 * while moving y to the given value, then shrinks the width to zero and hides the object. The four
 * nullable easings hold the phase state, Update advances whichever is set, and each finished phase
 * starts the next.
 */
using UnityEngine;
using UnityTools.Easing;

namespace Game
{
	public class MenuAnimatedContent : MonoBehaviour
	{
		public const float OpenTime  = 0.8f;
		public const float CloseTime = 0.8f;

		private RectTransform rectTransform;
		private RectTransform parentRectTransform;
		private FloatEasing   openWidthEasing;
		private FloatEasing   openHeightEasing;
		private FloatEasing   closeWidthEasing;
		private FloatEasing   closeHeightEasing;
		/// <summary>
		/// Height added above the icon height at full extent, and the y the panel moves from when
		/// opening or to when closing; both are set when a height phase starts.
		/// </summary>
		private float         targetHeight;
		private float         targetYPosition;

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

		public RectTransform ParentRectTransform
		{
			get
			{
				if (parentRectTransform == null)
				{
					parentRectTransform = this.transform.parent as RectTransform;
				}
				return parentRectTransform;
			}
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Open(Vector2 position, float delay)
		{
			ResetEasingAndShow();
			RectTransform.anchoredPosition = position;
			RectTransform.sizeDelta = new Vector2(0, MenuButton.IconSize);
			// Invoke finds the method by name at runtime, so renaming StartOpenWidthAnimation
			// breaks the delayed start without a compile error.
			Invoke("StartOpenWidthAnimation", delay);
		}

		public void Close(Vector2 position)
		{
			ResetEasingAndShow();
			targetHeight = ParentRectTransform.rect.height - MenuButton.IconSize;
			targetYPosition = position.y;
			RectTransform.anchoredPosition = new Vector2(position.x, 0);
			// Starts at full extent: the width reaches the parent's right edge from x and the
			// height equals the parent's, which is the state Open ends in.
			RectTransform.sizeDelta = new Vector2(ParentRectTransform.rect.width - RectTransform.anchoredPosition.x, ParentRectTransform.rect.height);
			StartCloseHeightAnimation();
		}

		private void ResetEasingAndShow()
		{
			// Cancels a pending delayed StartOpenWidthAnimation so that a Close issued during the
			// Open delay is not overridden later by a width phase; clearing the easings stops any
			// phase already running.
			CancelInvoke();
			openWidthEasing     = null;
			openHeightEasing    = null;
			closeWidthEasing    = null;
			closeHeightEasing   = null;
			Show();
		}

		private void StartOpenWidthAnimation()
		{
			// With a parent 400 wide and x at 100, the strip widens from 0 to 300 over 0.5
			// seconds.
			float targetWidth = ParentRectTransform.rect.width - RectTransform.anchoredPosition.x;
			openWidthEasing = new FloatEasing(0, targetWidth, 0.5f, EasingType.OutCubic);
		}

		private void StartOpenHeightAnimation()
		{
			targetHeight = ParentRectTransform.rect.height - MenuButton.IconSize;
			targetYPosition = RectTransform.anchoredPosition.y;
			openHeightEasing = new FloatEasing(0, 1, 0.3f, EasingType.OutCubic);
		}

		private void StartCloseHeightAnimation()
		{
			closeHeightEasing = new FloatEasing(1, 0, 0.3f, EasingType.OutCubic);
		}

		private void StartCloseWidthAnimation()
		{
			closeWidthEasing = new FloatEasing(RectTransform.sizeDelta.x, 0, 0.5f, EasingType.OutCubic);
		}

		private void Update()
		{
			if (openWidthEasing != null)
			{
				// While Update reports the easing as running, its value is applied; once it
				// reports done, the next phase starts and the block below advances it in this same
				// frame.
				if (openWidthEasing.Update())
				{
					RectTransform.sizeDelta = new Vector2(openWidthEasing.Value, MenuButton.IconSize);
				}
				else
				{
					openWidthEasing = null;
					StartOpenHeightAnimation();
				}
			}

			if (openHeightEasing != null)
			{
				if (openHeightEasing.Update())
				{
					// Value rises from 0 to 1, so the height goes from the icon height to the icon
					// height plus targetHeight while y scales from targetYPosition down to 0; at
					// Value 0.5, y is half of targetYPosition.
					RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, MenuButton.IconSize + targetHeight * openHeightEasing.Value);
					RectTransform.anchoredPosition = new Vector2(RectTransform.anchoredPosition.x, targetYPosition * (1 - openHeightEasing.Value));
				}
				else
				{
					openHeightEasing = null;
					Hide();
				}
			}

			if (closeHeightEasing != null)
			{
				if (closeHeightEasing.Update())
				{
					// Same formulas as opening, but Value falls from 1 to 0, so the height shrinks
					// to the icon height and y moves out to targetYPosition.
					RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, MenuButton.IconSize + targetHeight * closeHeightEasing.Value);
					RectTransform.anchoredPosition = new Vector2(RectTransform.anchoredPosition.x, targetYPosition * (1 - closeHeightEasing.Value));
				}
				else
				{
					closeHeightEasing = null;
					StartCloseWidthAnimation();
				}
			}

			if (closeWidthEasing != null)
			{
				if (closeWidthEasing.Update())
				{
					RectTransform.sizeDelta = new Vector2(closeWidthEasing.Value, MenuButton.IconSize);
				}
				else
				{
					closeWidthEasing = null;
					Hide();
				}
			}
		}
	}
}
