/*
 * Keeps an ordered list of ResponsiveChildView children. It parents each one under itself and pins
 * its anchors and pivot to the top-left corner, so a subclass's UpdateLayout can place children
 * with x growing right and y negative downward. Children from initChilds are registered in Awake
 * without layout; ResponsiveContent.Start then runs the first layout.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityTools.UI {
	public class ResponsiveChildControlContent : ResponsiveContent {

		public ResponsiveChildView[] initChilds;

		protected List<ResponsiveChildView> childs;

		public virtual void AddChild(ResponsiveChildView child, bool updateLayout = true){
			if(childs == null) {
				childs = new List<ResponsiveChildView>();
			}
			// SetParent with worldPositionStays false keeps the child's local values and does not
			// preserve its world position.
			if(child.RectTransform.parent != transform) {
				child.RectTransform.SetParent(transform, false);
			}
			child.RectTransform.anchorMax = new Vector2(0f, 1f);
			child.RectTransform.anchorMin = new Vector2(0f, 1f);
			child.RectTransform.pivot = new Vector2(0.0f, 1f);
			// Duplicates are not checked, so adding the same child twice lists it twice.
			childs.Add(child);
			if(updateLayout) {
				UpdateLayout();
			}
		}

		public virtual void RemoveChild(ResponsiveChildView child){
			if(childs != null) {
				// The child is only removed from the list; it stays parented here.
				childs.Remove(child);
				UpdateLayout();
			}
		}
		
		/// <summary>
		/// Drops the list without running UpdateLayout or detaching the children.
		/// </summary>
		public virtual void RemoveAllChilds() {
			childs = null;
		}
		
		protected override void Awake() {
			base.Awake();
			if(initChilds != null && initChilds.Length > 0) {
				for(int i = 0; i < initChilds.Length; i++) {
					AddChild(initChilds[i], false);
				}
			}
		}
	}
}
