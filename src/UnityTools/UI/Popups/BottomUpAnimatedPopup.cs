/*
 * Slides the popup up from one popup height below into place over 0.3 seconds, and back down on
 * close, applying the Vector2Easing value each Update. The opening flag picks which finish
 * callback runs once the easing ends, and closing ends in Destroy.
 */
using UnityEngine;
using UnityTools.Easing;

namespace UnityTools.UI.Popups {
	public abstract class BottomUpAnimatedPopup : AnimatedPopup {
		
		protected Vector2Easing easing;
		protected bool opening;
		
		public override void StartOpenAnimation () {
			RectTransform.anchoredPosition = new Vector2(0f, -Height);
			opening = true;
			easing = new Vector2Easing(RectTransform.anchoredPosition,
				new Vector2(0f, 0f), 0.3f, EasingType.OutCubic);
		}

		public override void StartCloseAnimation () {
			opening = false;
			easing = new Vector2Easing(RectTransform.anchoredPosition,
				new Vector2(0f, -Height), 0.3f, EasingType.OutCubic);
		}

		public override void OpenAnimationFinished () {
			
		}

		public override void CloseAnimationFinished () {
			Destroy();
		}

		protected virtual void Update() {
			if(easing != null) {
				// Once Update reports false the easing is dropped, so the finish callback runs
				// exactly once.
				if(easing.Update()) {
					RectTransform.anchoredPosition = easing.Value;
				}
				else {
					easing = null;
					if(opening) {
						OpenAnimationFinished();
					}
					else {
						CloseAnimationFinished();
					}
				}
			}
		}
	}
}
