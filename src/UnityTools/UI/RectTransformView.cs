/*
 * Base view that looks up and caches its own RectTransform, its parent's RectTransform and a
 * RectTransformExtension wrapper, each on first access.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityTools.UI {
	public class RectTransformView : UIBehaviour {
		
		private RectTransform rectTransform;
		private RectTransform parentRectTransform;
		private RectTransformExtension rectTransformExtension;
		
		
		#region RectTransformView
		public virtual RectTransform RectTransform {
			get {
				if(rectTransform == null) {
					rectTransform = GetComponent<RectTransform>();
				}
				return rectTransform;
			}
		}

		public virtual RectTransform ParentRectTransform {
			get {
				if (parentRectTransform == null) {
					// Null when the parent is not a RectTransform. Once set, the cached value is
					// kept even after a reparent.
					parentRectTransform = RectTransform.parent as RectTransform;
				}
				return parentRectTransform;
			}
		}

		public virtual RectTransformExtension RectTransformExtension {
			get {
				if(rectTransformExtension == null) {
					// The wrapper is built around RectTransform, so it shares the same cached
					// component.
					rectTransformExtension = new RectTransformExtension(RectTransform);
				}
				return rectTransformExtension;
			}
		}
		#endregion
	}
}
