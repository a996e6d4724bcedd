/*
 * Wraps a RectTransform with edge, size and position properties that follow the Inspector's
 * stretch fields. Left and Bottom read offsetMin directly. Right and Top negate offsetMax, so a
 * positive value moves that edge inward. Width and Height read the computed rect but write
 * sizeDelta. X and Y map to anchoredPosition. Every setter rebuilds one Vector2 and keeps its
 * other component.
 */
using UnityEngine;

namespace UnityTools.UI {
	public class RectTransformExtension {

		private RectTransform rectTransform;

		public RectTransformExtension(RectTransform rectTransform) {
			this.rectTransform = rectTransform;
		}

		public virtual RectTransform RectTransform {
			get { 
				return rectTransform; 
			}
		}

		public virtual float Left {
			get {
				return RectTransform.offsetMin.x;
			}
			set {
				RectTransform.offsetMin = new Vector2(value, RectTransform.offsetMin.y);
			}
		}

		public virtual float Right {
			get { 
				// Example: offsetMax.x of -20 reads as Right 20, meaning the right edge sits 20
				// units inside the right anchor.
				return -RectTransform.offsetMax.x;
			}
			set { 
				RectTransform.offsetMax = new Vector2(-value, RectTransform.offsetMax.y);
			}
		}

		public virtual float Top {
			get { 
				// Example: offsetMax.y of -10 reads as Top 10.
				return -RectTransform.offsetMax.y; 
			}
			set { 
				RectTransform.offsetMax = new Vector2(RectTransform.offsetMax.x, -value);
			}
		}

		public virtual float Bottom {
			get {
				return RectTransform.offsetMin.y;
			}
			set {
				RectTransform.offsetMin = new Vector2(RectTransform.offsetMin.x, value);
			}
		}

		public virtual float Width {
			get { 
				// Reads and writes differ: when the anchors coincide, setting 100 reads back as
				// 100, but when they are stretched the rect width is the anchor span plus
				// sizeDelta.x.
				return RectTransform.rect.width; 
			}
			set {
				RectTransform.sizeDelta = new Vector2(value, RectTransform.sizeDelta.y);
			}
		}

		public virtual float Height {
			get { 
				return RectTransform.rect.height;
			}
			set { 
				RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, value);
			}
		}

		public virtual float X {
			get { 
				return RectTransform.anchoredPosition.x;
			}
			set {
				RectTransform.anchoredPosition = new Vector2(value, RectTransform.anchoredPosition.y);
			}
		}

		public virtual float Y {
			get {
				return RectTransform.anchoredPosition.y;
			}
			set {
				RectTransform.anchoredPosition = new Vector2(RectTransform.anchoredPosition.x, value);
			}
		}

	}
}
