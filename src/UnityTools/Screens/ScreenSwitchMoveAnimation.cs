/*
 * Slides the new screen in from one edge to the origin while the old screen slides out toward the
 * opposite edge, each moved by its own Vector2Easing. Init places both screens and builds the
 * easings; Update is then called with elapsed time, moves both screens, and returns true when both
 * are done.
 */
using UnityEngine;
using UnityTools.Easing;

namespace UnityTools.Screens
{
	public class ScreenSwitchMoveAnimation : ScreenSwitchAnimation
	{
		protected Vector2Easing newScreenEasing;
		protected Vector2Easing oldScreenEasing;
		protected AnimationDirection direction;
		protected EasingType easingType;
		protected float newScreenDuration;
		protected float oldScreenDuration;

		public ScreenSwitchMoveAnimation(AnimationDirection direction)
		{
			this.direction = direction;
			// Defaults: a cubic in-out curve, 0.3 seconds for the new screen and 0.5 for the old.
			easingType = EasingType.InOutCubic;
			newScreenDuration = 0.3f;
			oldScreenDuration = 0.5f;
		}

		public ScreenSwitchMoveAnimation(AnimationDirection direction, EasingType easingType, float newScreenDuration, float oldScreenDuration)
		{
			this.direction = direction;
			this.easingType = easingType;
			this.newScreenDuration = newScreenDuration;
			this.oldScreenDuration = oldScreenDuration;
		}

		public override void Init(Screen newScreen, Screen oldScreen, float screenWidth, float screenHeight)
		{
			base.Init(newScreen, oldScreen, screenWidth, screenHeight);

			Vector2 newStartPosition = Vector2.zero;
			Vector2 newEndPosition = Vector2.zero;
			Vector2 oldStartPosition = Vector2.zero;
			Vector2 oldEndPosition = Vector2.zero;

			// With RightToLeft and a width of 800, the new screen goes from (800,0) to (0,0) and
			// the old one from (0,0) to (-800,0). Any other direction value leaves all four
			// positions at zero.
			switch (direction)
			{
				case AnimationDirection.RightToLeft:
					newStartPosition = new Vector2(screenWidth, 0.0f);
					oldEndPosition = new Vector2(-screenWidth, 0.0f);
					break;

				case AnimationDirection.LeftToRight:
					newStartPosition = new Vector2(-screenWidth, 0.0f);
					oldEndPosition = new Vector2(screenWidth, 0.0f);
					break;

				case AnimationDirection.TopDown:
					newStartPosition = new Vector2(0.0f, screenHeight);
					oldEndPosition = new Vector2(0.0f, -screenHeight);
					break;

				case AnimationDirection.BottomUp:
					newStartPosition = new Vector2(0.0f, -screenHeight);
					oldEndPosition = new Vector2(0.0f, screenHeight);
					break;
			}

			newScreen.RectTransform.anchoredPosition = newStartPosition;
			oldScreen.RectTransform.anchoredPosition = oldStartPosition;

			newScreenEasing = new Vector2Easing(newStartPosition, newEndPosition, newScreenDuration, easingType);
			oldScreenEasing = new Vector2Easing(oldStartPosition, oldEndPosition, oldScreenDuration, easingType);
		}

		public override bool Update(float deltaTime)
		{
			if (newScreenEasing != null)
			{
				// A true result applies the eased position; false clears that easing.
				if (newScreenEasing.Update(deltaTime))
				{
					newScreen.RectTransform.anchoredPosition = newScreenEasing.Value;
				}
				else
				{
					newScreenEasing = null;

					// If the new screen's duration is shorter, the old screen's easing is dropped
					// when the new one ends. With the defaults (0.3 against 0.5), the old screen
					// stops partway.
					if (newScreenDuration < oldScreenDuration && oldScreenEasing != null)
					{
						oldScreenEasing = null;
					}
				}
			}

			if (oldScreenEasing != null)
			{
				if (oldScreenEasing.Update(deltaTime))
				{
					oldScreen.RectTransform.anchoredPosition = oldScreenEasing.Value;
				}
				else
				{
					oldScreenEasing = null;
				}
			}

			// True only once both easings have been cleared.
			return (newScreenEasing == null && oldScreenEasing == null);
		}
	}
}
