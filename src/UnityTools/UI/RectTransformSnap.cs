/*
 * Snaps this RectTransform to an edge or the centre of a target RectTransform, with each axis
 * handled on its own. For each axis it copies the target's matching anchor onto both of its own
 * anchors, picks a pivot, and works out anchoredPosition from the target's position, pivot and
 * sizeDelta. Property setters, OnEnable, Snap and Update (while the target reports hasChanged) all
 * go through SetDirty to UpdateRect. Dimension changes go straight to UpdateRect. UpdateRect first
 * releases every driven property and then re-drives only the axes that are not None, so an axis
 * set to None can be edited again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace UnityTools.UI {
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	[AddComponentMenu("Layout/Rect Transform Snap", 200)]
	public class RectTransformSnap : UIBehaviour, ILayoutSelfController, ILayoutController {
		public enum HorizontalSnap {
			None,
			Center,
			LeftIn,
			LeftOut,
			RightIn,
			RightOut
		}

		public enum VerticalSnap {
			None,
			Center,
			TopIn,
			TopOut,
			BottomIn,
			BottomOut
		}
		
		/// <summary>
		/// Without a target, UpdateRect only clears the tracker and leaves the rect where it is.
		/// </summary>
		[SerializeField] private RectTransform m_target;
		public RectTransform target {
			get { 
				return m_target; 
			}
			set {
				m_target = value;
				SetDirty();
			}
		}

		[SerializeField] private VerticalSnap m_verticalSnap;
		public VerticalSnap verticalSnap {
			get { 
				return m_verticalSnap;
			}
			set {
				m_verticalSnap = value;
				SetDirty();
			}
		}

		[SerializeField] private HorizontalSnap m_horizontalSnap;
		public HorizontalSnap horizontalSnap {
			get { 
				return m_horizontalSnap; 
			}
			set {
				m_horizontalSnap = value;
				SetDirty();
			}
		}

		/// <summary>
		/// Out modes move the rect by this amount away from the target. In modes move it inward.
		/// Center adds it as is.
		/// </summary>
		[SerializeField] private Vector2 m_deltaShift = Vector2.zero;

		public Vector2 deltaShift {
			get {
				return m_deltaShift;
			}
			set {
				m_deltaShift = value;
				SetDirty();
			}
		}

		[NonSerialized]
		private RectTransform m_Rect;
		/// <summary>
		/// Records which pivot, anchor and position components are controlled here, so the
		/// Inspector locks them.
		/// </summary>
		private DrivenRectTransformTracker m_Tracker;

		protected RectTransformSnap() {

		}

		/// <summary>
		/// Empty because placement happens in UpdateRect, not in the layout pass.
		/// </summary>
		public virtual void SetLayoutHorizontal() {
			
		}

		public virtual void SetLayoutVertical() {

		}

		/// <summary>
		/// Public way to force a recompute, for example after the target moved.
		/// </summary>
		public void Snap(){
			SetDirty();
		}

		protected override void OnEnable() {
			base.OnEnable();
			SetDirty();
		}

		/// <summary>
		/// Releases the driven properties and asks for a layout rebuild so the rect can be placed
		/// by other means.
		/// </summary>
		protected override void OnDisable() {
			m_Tracker.Clear();
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
			base.OnDisable();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			UpdateRect();
		}

		/// <summary>
		/// An inactive component does nothing, so it does not re-drive properties after OnDisable
		/// has cleared them.
		/// </summary>
		protected void SetDirty() {
			if(!IsActive()) {
				return;
			}
			UpdateRect();
		}

		private RectTransform rectTransform {
			get {
				if(m_Rect == null) {
					m_Rect = GetComponent<RectTransform>();
				}
				return m_Rect;
			}
		}

		/// <summary>
		/// Runs SetDirty on every frame in which the target's hasChanged flag is true.
		/// </summary>
		private void Update() {
			if(m_target != null 
			   && m_target.hasChanged) {
				SetDirty();
			}
		}

		/// <summary>
		/// Clearing once here and then adding per axis leaves exactly the enabled axes driven.
		/// </summary>
		private void UpdateRect() {
			m_Tracker.Clear();
			if(m_target != null) {
				if(m_verticalSnap != VerticalSnap.None) {
					UpdateVerticalSnap();
				}
				if(m_horizontalSnap != HorizontalSnap.None) {
					UpdateHorizontalSnap();
				}
			}
		}

		/// <summary>
		/// Reads the current values first so the X components, which this method does not touch,
		/// are written back unchanged.
		/// </summary>
		private void UpdateVerticalSnap(){
			Vector2 anchorMin = rectTransform.anchorMin;
			Vector2 anchorMax = rectTransform.anchorMax;
			Vector2 anchoredPosition = rectTransform.anchoredPosition;
			Vector2 pivot = rectTransform.pivot;

			// The target's sizeDelta is used as its size, which holds when its anchors coincide.
			// The copied anchor and position act in this object's parent, so they match the target
			// when both share a parent.
			if(m_verticalSnap == VerticalSnap.Center) {
				anchorMin.y = (m_target.anchorMin.y + m_target.anchorMax.y) / 2f;
				anchorMax.y = anchorMin.y;
				// Target centre. Example: position 100, pivot 0, height 40 gives 100 + 0.5 * 40 =
				// 120.
				anchoredPosition.y = m_target.anchoredPosition.y
					+ (0.5f - m_target.pivot.y) * m_target.sizeDelta.y;
				anchoredPosition.y += m_deltaShift.y;
				pivot.y = 0.5f;
			} else if(m_verticalSnap == VerticalSnap.BottomIn 
			    || m_verticalSnap == VerticalSnap.BottomOut) {
				anchorMin.y = m_target.anchorMin.y;
				anchorMax.y = anchorMin.y;
				// Reduces to target position minus pivot times height. Example: position 100,
				// pivot 0.5, height 40 gives 80, the target's bottom edge.
				anchoredPosition.y = m_target.anchoredPosition.y 
					- m_target.sizeDelta.y + (1f - m_target.pivot.y) * m_target.sizeDelta.y;
				// Pivot 1 puts this rect's top on the target's bottom, so the rect sits outside,
				// below it. BottomIn's pivot 0 puts the bottom edges together.
				if(m_verticalSnap == VerticalSnap.BottomOut) {
					pivot.y = 1f;
					anchoredPosition.y -= m_deltaShift.y;
				}
				else {
					pivot.y = 0f;
					anchoredPosition.y += m_deltaShift.y;
				}
			} else if(m_verticalSnap == VerticalSnap.TopIn
			          || m_verticalSnap == VerticalSnap.TopOut){
				anchorMin.y = m_target.anchorMax.y;
				anchorMax.y = anchorMin.y;
				// Target's top edge. Example: position 100, pivot 0.5, height 40 gives 120.
				anchoredPosition.y = m_target.anchoredPosition.y 
					+ (1f - m_target.pivot.y) * m_target.sizeDelta.y;
				// Pivot 0 puts this rect's bottom on the target's top, so it sits above it.
				// TopIn's pivot 1 puts the top edges together.
				if(m_verticalSnap == VerticalSnap.TopOut) {
					pivot.y = 0f;
					anchoredPosition.y += m_deltaShift.y;
				}
				else {
					pivot.y = 1f;
					anchoredPosition.y -= m_deltaShift.y;
				}
			}
			
			rectTransform.anchorMin = anchorMin;
			rectTransform.anchorMax = anchorMax;
			rectTransform.anchoredPosition = anchoredPosition;
			rectTransform.pivot = pivot;
			// Only the Y components are driven, so the X axis stays editable unless
			// UpdateHorizontalSnap also drives it.
			m_Tracker.Add(this, rectTransform, DrivenTransformProperties.PivotY 
			              | DrivenTransformProperties.AnchoredPositionY 
			              | DrivenTransformProperties.AnchorMinY 
			              | DrivenTransformProperties.AnchorMaxY);
		}

		/// <summary>
		/// Mirrors UpdateVerticalSnap on X: the right edge uses anchorMax, the left edge uses
		/// anchorMin.
		/// </summary>
		private void UpdateHorizontalSnap(){
			Vector2 anchorMin = rectTransform.anchorMin;
			Vector2 anchorMax = rectTransform.anchorMax;
			Vector2 anchoredPosition = rectTransform.anchoredPosition;
			Vector2 pivot = rectTransform.pivot;
			
			if(m_horizontalSnap == HorizontalSnap.Center) {
				anchorMin.x = (m_target.anchorMin.x + m_target.anchorMax.x) / 2f;
				anchorMax.x = anchorMin.x;
				anchoredPosition.x = m_target.anchoredPosition.x
					+ (0.5f - m_target.pivot.x) * m_target.sizeDelta.x;
				anchoredPosition.x += m_deltaShift.x;
				pivot.x = 0.5f;
			} else if(m_horizontalSnap == HorizontalSnap.RightIn 
			          || m_horizontalSnap == HorizontalSnap.RightOut) {
				anchorMin.x = m_target.anchorMax.x;
				anchorMax.x = anchorMin.x;
				// Target's right edge, position plus (1 - pivot) times width. Example: 50 + 0.5 *
				// 80 = 90.
				anchoredPosition.x = m_target.anchoredPosition.x 
					+ m_target.sizeDelta.x - m_target.pivot.x * m_target.sizeDelta.x;
				// Pivot 0 puts this rect's left edge on the target's right, outside it. RightIn's
				// pivot 1 puts the right edges together.
				if(m_horizontalSnap == HorizontalSnap.RightOut) {
					pivot.x = 0f;
					anchoredPosition.x += m_deltaShift.x;
				}
				else {
					pivot.x = 1f;
					anchoredPosition.x -= m_deltaShift.x;
				}
			} else if(m_horizontalSnap == HorizontalSnap.LeftIn
			          || m_horizontalSnap == HorizontalSnap.LeftOut){
				anchorMin.x = m_target.anchorMin.x;
				anchorMax.x = anchorMin.x;
				// Target's left edge. Example: 50 - 0.5 * 80 = 10.
				anchoredPosition.x = m_target.anchoredPosition.x 
					- m_target.pivot.x * m_target.sizeDelta.x;
				// Pivot 1 puts this rect's right edge on the target's left, outside it. LeftIn's
				// pivot 0 puts the left edges together.
				if(m_horizontalSnap == HorizontalSnap.LeftOut) {
					pivot.x = 1f;
					anchoredPosition.x -= m_deltaShift.x;
				}
				else {
					pivot.x = 0f;
					anchoredPosition.x += m_deltaShift.x;
				}
			}
			
			rectTransform.anchorMin = anchorMin;
			rectTransform.anchorMax = anchorMax;
			rectTransform.anchoredPosition = anchoredPosition;
			rectTransform.pivot = pivot;
			m_Tracker.Add(this, rectTransform, DrivenTransformProperties.PivotX 
			              | DrivenTransformProperties.AnchoredPositionX 
			              | DrivenTransformProperties.AnchorMinX 
			              | DrivenTransformProperties.AnchorMaxX);
		}
	}
}
