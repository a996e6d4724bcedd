/*
 * On open, runs the base Popup open and then starts the open animation. Close only starts the
 * close animation and never calls base Close. Subclasses supply the four animation hooks.
 */
using UnityEngine;

namespace UnityTools.UI.Popups {
	public abstract class AnimatedPopup : Popup {
		
		public override void Open (PopupManager popupManager, object initObject, float width, float height) {
			base.Open (popupManager, initObject, width, height);
			StartOpenAnimation();
		}
		
		public override void Close ()
		{
			StartCloseAnimation();
		}
		
		public abstract void StartOpenAnimation();
		
		public abstract void StartCloseAnimation();
		
		public abstract void OpenAnimationFinished();
		
		public abstract void CloseAnimationFinished();
		
	}
}
