/*
 * Connects this object's Toggle to the nearest parent ToggleGroup and passes each switch to on up
 * to the nearest parent TabBar, identified by buttonId. The parent places the button through
 * Align, which then takes control of its anchors, pivot, size and position so the Inspector cannot
 * edit them. SetOn changes the toggle without telling the TabBar: it sets handlerLocked around the
 * isOn assignment.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityTools.UI.Navigation {
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(Toggle))]
	public class TabBarButton : UIBehaviour {
		
		public string buttonId;
		
		private RectTransform rectTransform;
		private DrivenRectTransformTracker tracker;
		/// <summary>
		/// True only while SetOn assigns isOn, so the value-changed callback that this assignment
		/// raises returns early.
		/// </summary>
		private bool handlerLocked;
		
		
		#region UIBehaviour
		
		protected override void Awake() {
			base.Awake();
			ToggleGroup toggleGroup = GetComponentInParent<ToggleGroup>();
			Toggle toggle = GetComponent<Toggle>();
			if(toggleGroup != null && toggle != null) {
				toggle.group = toggleGroup;
			}
			if(toggle != null) {
				// Awake runs once per instance, so the listener is added once.
				toggle.onValueChanged.AddListener(ValueChangedHadler);
			}
		}
		protected override void OnDisable() {
			// Clearing the tracker gives anchors, pivot, size and position back to the Inspector,
			// and the rebuild lets the parent layout take effect.
			tracker.Clear();
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
			base.OnDisable();
		}
		#endregion
		
		
		#region TabBarButton
		
		public RectTransform RectTransform {
			get {
				if(rectTransform == null) {
					rectTransform = GetComponent<RectTransform>();
				}
				return rectTransform;
			}
		}
		
		public virtual void Align(Vector2 position, Vector2 size){
			RectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			RectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			RectTransform.pivot = new Vector2(0.5f, 0.5f);
			RectTransform.sizeDelta = size;
			RectTransform.anchoredPosition = position;
			
			// Clear before Add so the driven set is replaced rather than added to on each Align.
			tracker.Clear();
			tracker.Add(this, rectTransform, DrivenTransformProperties.AnchoredPosition
			            | DrivenTransformProperties.Anchors
			            | DrivenTransformProperties.SizeDelta
			            | DrivenTransformProperties.Pivot);
		}
		
		public virtual void SetOn(bool on) {
			Toggle toggle = GetComponent<Toggle>();
			if(toggle != null) {
				handlerLocked = true;
				toggle.isOn = on;
				handlerLocked = false;
			}
		}
		
		protected virtual void ValueChangedHadler(bool isOn){
			if(handlerLocked) {
				return;
			}
			// The TabBar only hears about switches to on. A switch to off, such as the group
			// turning this tab off when another is chosen, is ignored.
			if(isOn) {
				TabBar tabBar = GetComponentInParent<TabBar>();
				if(tabBar != null) {
					tabBar.ButtonClickedHandler(buttonId);
				}
			}
		}
		
		#endregion
	}
}
