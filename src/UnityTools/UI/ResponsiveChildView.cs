/*
 * Maps Position and Size straight onto anchoredPosition and sizeDelta. With the container's
 * top-left point anchors, sizeDelta is the actual size.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityTools.UI {
	public class ResponsiveChildView : RectTransformView {

		public virtual Vector2 Position {
			get { 
				return RectTransform.anchoredPosition;
			}
			set {
				RectTransform.anchoredPosition = value;
			}
		}

		public virtual Vector2 Size {
			get { 
				return RectTransform.sizeDelta;
			}
			set {
				RectTransform.sizeDelta = value;
			}
		}

	}
}
