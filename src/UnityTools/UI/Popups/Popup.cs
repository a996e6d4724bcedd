/*
 * Base popup driven by PopupManager: Open records the manager, init object and size, and Close or
 * Destroy tears the object down. Destroy clears the manager's current popup only if it still
 * points here, so an older popup being destroyed never clears a newer one.
 */
using UnityEngine;

namespace UnityTools.UI.Popups {
	public class Popup : MonoBehaviour {
		
		protected object initObject;
		protected float width;
		protected float height;
		
		private RectTransform rectTransform;
		protected PopupManager popupManager;
		
		
		#region Popup
		/// <summary>
		/// Looks the component up on first use and caches it.
		/// </summary>
		public RectTransform RectTransform {
			get {
				if(rectTransform == null) {
					rectTransform = GetComponent<RectTransform>();
				}
				return rectTransform;
			}
		}
		
		public object InitObject {
			get {
				return initObject;
			}
		}
		
		public float Width {
			get {
				return width;
			}
		}
		
		public float Height {
			get {
				return height;
			}
		}
		
		/// <summary>
		/// Virtual; here it only records the size, which the manager also calls whenever its own
		/// rect changes.
		/// </summary>
		public virtual void Resize(float width, float height) {
			this.width = width;
			this.height = height;
		}
		
		public virtual void Open(PopupManager popupManager, object initObject, float width, float height){
			this.popupManager = popupManager;
			this.initObject = initObject;
			Resize(width, height);
		}

		public virtual void Close(){
			Destroy();
		}
		
		public virtual void Destroy(){
			ResetPopupManager();
			ResetInitObject();
			Destroy(gameObject);
		}
		
		protected void ResetPopupManager(){
			if(popupManager != null){
				if(popupManager.CurrentPopup == this) {
					popupManager.ResetCurrentPopup();
				}
				popupManager = null;
			}
		}
		
		protected void ResetInitObject(){
			initObject = null;
		}
		
		#endregion
	}
}
