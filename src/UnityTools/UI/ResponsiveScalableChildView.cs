/*
 * Keeps sizeDelta at least width by height and shrinks through localScale instead. Example: width
 * 200 and a requested 100 give sizeDelta.x 200 and scale 0.5.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityTools.UI {
	public class ResponsiveScalableChildView : ResponsiveChildView {
		
		public float width;
		public float height;
		
		public override Vector2 Size {
			get {
				// Returns the unscaled sizeDelta, so after shrinking it differs from the requested
				// size.
				return RectTransform.sizeDelta;
			}
			set {
				float w = value.x;
				float h = value.y;
				float scaleW = 1f;
				float scaleH = 1f;
				if(w < width) {
					scaleW = w / width;
					w = width;
				}
				if(h < height) {
					scaleH = h / height;
					h = height;
				}
				RectTransform.sizeDelta = new Vector2(w, h);
				RectTransform.localScale = new Vector3(scaleW, scaleH, 1f);
			}
		}
	}
}
