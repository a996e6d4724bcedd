/*
 * Runs the overridable UpdateLayout once in Start and again in Update whenever the rect's width or
 * height differs from rtSize, which then takes the new size.
 */
using UnityEngine;

namespace UnityTools.UI {
	public class ResponsiveContent : RectTransformView {
		
		protected Vector2 rtSize;
		
		public virtual void UpdateLayout() {
			
		}
		
		protected override void Start() {
			base.Start();
			UpdateLayout();
		}
		
		protected virtual void Update() {
			if(rtSize.x != RectTransform.rect.width
			   || rtSize.y != RectTransform.rect.height) {
				rtSize = new Vector2(RectTransform.rect.width, RectTransform.rect.height);
				UpdateLayout();
			}
		}
	}
}
