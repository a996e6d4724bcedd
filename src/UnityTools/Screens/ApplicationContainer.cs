/*
 * Moves this UI container up so that a selected text input is not hidden by the on-screen
 * keyboard. Each frame it reads the selected object that carries a TouchScreenKeyboardInput. While
 * no mouse button or touch is held and the keyboard is visible, it works out how far the container
 * must rise for the input's bottom edge to clear the keyboard's top. It then eases the container's
 * anchored Y toward that target, converting offsets between pixels and the chosen unit through
 * ScreenUtils.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityTools.Utils;

namespace UnityTools.Screens
{
	public class ApplicationContainer : MonoBehaviour
	{
		public enum UnitType
		{
			Pixels,
			Centimeters,
			Millimeters,
			Inches,
			Points,
			Picas
		}

		/// <summary>
		/// Unit in which anchoredPosition.y and targetY are expressed; both conversion methods
		/// switch on it.
		/// </summary>
		public UnitType unitType;
		/// <summary>
		/// Fraction of the screen height, counted from the bottom, that is taken as the keyboard's
		/// top edge; 0.6 on a 1920-pixel-high screen gives 1152 pixels.
		/// </summary>
		public float keyboardScreenCoverage = 0.6f;

		private EventSystem eventSystem;
		private RectTransform rectTransform;
		private RectTransform currentInputRectTransform;
		/// <summary>
		/// Input that the current targetY was computed for; the target is only recomputed when a
		/// different input becomes selected.
		/// </summary>
		private RectTransform validInputRectTransform;
		/// <summary>
		/// Anchored Y, in unitType units, that the container eases toward; 0 is the resting
		/// position.
		/// </summary>
		private float targetY;

		private void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			eventSystem = EventSystem.current;
		}

		private void Update()
		{
			// Order matters: the selection is read first so validation sees this frame's input,
			// and the move then uses the target that was just settled.
			UpdateCurrentInputRectTransform();
			ValidateInputRectTransform();
			UpdateContainerPosition();
		}

		private void UpdateCurrentInputRectTransform()
		{
			bool isUnityUiInput = false;

			if (eventSystem != null && eventSystem.currentSelectedGameObject != null)
			{
				TouchScreenKeyboardInput touchScreenKeyboardInput = eventSystem.currentSelectedGameObject.GetComponent<TouchScreenKeyboardInput>();
				if (touchScreenKeyboardInput != null)
				{
					isUnityUiInput = true;
				}
			}

			if (isUnityUiInput)
			{
				currentInputRectTransform = eventSystem.currentSelectedGameObject.GetComponent<RectTransform>();
			}
			else
			{
				currentInputRectTransform = null;
			}
		}

		private void ValidateInputRectTransform()
		{
			// While a pointer is held nothing changes, so the container does not shift under a
			// press or drag in progress.
			if (!InputActive)
			{
				// If the keyboard is visible but nothing valid is selected, the previous target is
				// kept.
				if (TouchScreenKeyboardVisible && currentInputRectTransform != null)
				{
					if (validInputRectTransform != currentInputRectTransform)
					{
						validInputRectTransform = currentInputRectTransform;
						RecalcutaleTargetY(currentInputRectTransform);
					}
				}
				else if (!TouchScreenKeyboardVisible)
				{
					// Forgetting the input here makes reopening the keyboard on the same field
					// compute its target again.
					targetY = 0.0f;
					validInputRectTransform = null;
				}
			}
		}

		private bool TouchScreenKeyboardVisible
		{
			get
			{
				return TouchScreenKeyboard.visible;
			}
		}

		private bool InputActive
		{
			get
			{
				return Input.GetMouseButton(0) || (Input.touchCount > 0);
			}
		}

		/// <summary>
		/// corners[0] is the bottom-left corner. Subtracting the current offset in pixels gives
		/// where the input's bottom would sit with the container at rest, so the result does not
		/// depend on how far it has already moved. Example: bottom at 400, keyboard top at 1152,
		/// move 752; with the bottom at 1300 the move is negative and is clamped to 0.
		/// </summary>
		private void RecalcutaleTargetY(RectTransform inputRectTransform)
		{
			Vector3[] corners = new Vector3[4];
			inputRectTransform.GetWorldCorners(corners);

			float currentY = rectTransform.anchoredPosition.y;
			float inputBottomY = corners[0].y - ConvertUsedUnitsToPixels(currentY);
			float keyboardTopY = ScreenUtils.HeightPixels * keyboardScreenCoverage;
			float keyboardMoveY = keyboardTopY - inputBottomY;

			if (keyboardMoveY < 0)
			{
				keyboardMoveY = 0;
			}

			// The cast drops fractional pixels before conversion.
			targetY = ConvertPixelsToUsedUnits((int)keyboardMoveY);
		}

		/// <summary>
		/// Converts through inches from ScreenUtils, then scales by units per inch: 2.54 cm, 25.4
		/// mm, 72 points or 6 picas. For example, 2 inches in Centimeters returns 5.08.
		/// </summary>
		private float ConvertPixelsToUsedUnits(int pixels)
		{
			switch (unitType)
			{
				case UnitType.Pixels:
					return pixels;

				case UnitType.Centimeters:
					return (ScreenUtils.PixelsToInches(pixels) * 2.54f);

				case UnitType.Millimeters:
					return (ScreenUtils.PixelsToInches(pixels) * 25.4f);

				case UnitType.Inches:
					return (ScreenUtils.PixelsToInches(pixels));

				case UnitType.Points:
					return (ScreenUtils.PixelsToInches(pixels) * 72.0f);

				case UnitType.Picas:
					return (ScreenUtils.PixelsToInches(pixels) * 6.0f);
			}

			return pixels;
		}

		/// <summary>
		/// Inverse of ConvertPixelsToUsedUnits: divides by units per inch, then converts inches to
		/// pixels.
		/// </summary>
		private float ConvertUsedUnitsToPixels(float units)
		{
			switch (unitType)
			{
				case UnitType.Pixels:
					return units;

				case UnitType.Centimeters:
					return ScreenUtils.InchesToPixels(units * (1.0f / 2.54f));

				case UnitType.Millimeters:
					return ScreenUtils.InchesToPixels(units * (1.0f / 25.4f));

				case UnitType.Inches:
					return ScreenUtils.InchesToPixels(units);

				case UnitType.Points:
					return ScreenUtils.InchesToPixels(units * (1.0f / 72.0f));

				case UnitType.Picas:
					return ScreenUtils.InchesToPixels(units * (1.0f / 6.0f));
			}

			return units;
		}

		private void UpdateContainerPosition()
		{
			// The exact comparison works because the snap below sets y to exactly targetY.
			if (rectTransform.anchoredPosition.y != targetY)
			{
				Vector2 targetPosition = rectTransform.anchoredPosition;
				targetPosition.y = targetY;

				// Covers about a sixth of the remaining distance per frame at 60 fps (0.0167 ×
				// 10). A factor above 1 is clamped by Vector2.Lerp and lands on the target.
				Vector2 position = Vector2.Lerp(rectTransform.anchoredPosition, targetPosition, Time.deltaTime * 10.0f);

				// Snaps the last hundredth so easing ends instead of approaching the target
				// forever.
				if (Mathf.Abs(position.y - targetY) < 0.01f)
				{
					position.y = targetY;
				}

				rectTransform.anchoredPosition = position;
			}
		}
	}
}
