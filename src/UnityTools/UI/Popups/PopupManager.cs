/*
 * Opens popups by name from the popups array, placing a copy under its own RectTransform, centred
 * and filling it, and tracks one current popup. Opening always destroys any current popup first
 * without its close animation. Size changes of the manager are forwarded to the current popup.
 */
using UnityEngine;

namespace UnityTools.UI.Popups {
	public class PopupManager : MonoBehaviour {
		
		public Popup[] popups;
		
		private RectTransform rectTransform;
		private Popup currentPopup;
		
		
		#region PopupManager
		public RectTransform RectTransform {
			get {
				if(rectTransform == null) {
					rectTransform = GetComponent<RectTransform>();
				}
				return rectTransform;
			}
		}
		
		public Popup CurrentPopup {
			get {
				return currentPopup;
			}
		}
		
		public bool PopupOpened {
			get {
				return CurrentPopup != null;
			}
		}
		
		public Popup OpenPopup(string popupName, object initObject = null) {
			CloseCurrentPopup(true);
			
			// Set even when no match is found, leaving no current popup.
			currentPopup = InstantiatePopup(popupName);
			
			if(currentPopup == null){
				return null;
			}
			
			currentPopup.RectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			currentPopup.RectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			currentPopup.RectTransform.pivot = new Vector2(0.5f, 0.5f);
			// With centred anchors and pivot, a sizeDelta equal to the manager's rect makes the
			// popup cover it exactly.
			currentPopup.RectTransform.sizeDelta = new Vector2(RectTransform.rect.width, RectTransform.rect.height);
			currentPopup.RectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);
			currentPopup.Open(this, initObject, RectTransform.rect.width, RectTransform.rect.height);
			return currentPopup;
		}
		
		public void CloseCurrentPopup(bool immediate = false){
			if(PopupOpened){
				if(immediate){
					currentPopup.Destroy();
				}
				else {
					currentPopup.Close();
				}
				// Cleared after Close, so an animating popup no longer counts as current and
				// PopupOpened turns false at once.
				ResetCurrentPopup();
			}
		}
		
		public void ResetCurrentPopup() {
			currentPopup = null;
		}
		
		private Popup InstantiatePopup(string popupName) {
			if(popups == null) {
				return null;
			}
			Popup popup = null; 
			// The loop does not stop at a match, so if several entries share a name the last one
			// wins.
			for(int i = 0; i < popups.Length; i++) {
				if(popups[i].name == popupName) {
					popup = popups[i];
				}
			}
			if(popup == null) {
				return null;
			}
			Popup popupInstance = Instantiate(popup);
			// Restores the prefab's name, replacing the "(Clone)" suffix Unity adds on
			// Instantiate.
			popupInstance.gameObject.name = popup.gameObject.name;
			popupInstance.transform.SetParent(RectTransform, false);
			return popupInstance;
		}
		
		/// <summary>
		/// Unity calls this when the manager's rect changes size; both the layout and the popup's
		/// stored size are updated.
		/// </summary>
		private void OnRectTransformDimensionsChange() {
			if(CurrentPopup != null) {
				CurrentPopup.RectTransform.sizeDelta = new Vector2(RectTransform.rect.width, RectTransform.rect.height);
				CurrentPopup.Resize(RectTransform.rect.width, RectTransform.rect.height);
			}
		}
		#endregion
	}
}
