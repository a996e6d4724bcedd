// Stand-in for the canvas-level UnityEngine types (Unity UI): Canvas (a root screen-space canvas keeps its RectTransform
// at the screen's size divided by scaleFactor, scaled by scaleFactor, so that world units are screen pixels),
// RenderMode, CanvasGroup, RectTransformUtility, and DrivenRectTransformTracker/DrivenTransformProperties (no-ops).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		static readonly List<Canvas> enabledCanvases = new List<Canvas>();

		[SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		[SerializeField] Camera m_Camera;
		[SerializeField] float m_ScaleFactor = 1f;
		[SerializeField] float m_ReferencePixelsPerUnit = 100f;
		[SerializeField] int m_SortingOrder;

		static Canvas()
		{
			Engine.EarlyUpdate += () =>
			{
				foreach (Canvas canvas in enabledCanvases.ToArray())
					if (canvas != null)
						canvas.FitToScreen();
			};
		}

		/// <summary>
		/// Read-only in this stub, while Unity's Canvas.renderMode can also be set.
		/// </summary>
		public RenderMode renderMode
		{
			get { return m_RenderMode; }
		}

		/// <summary>Screen Space - Camera canvases are laid out like overlay ones here: world units are screen pixels.</summary>
		public Camera worldCamera
		{
			get { return m_Camera; }
		}

		public float scaleFactor
		{
			get { return isRootCanvas ? m_ScaleFactor : rootCanvas.scaleFactor; }
			set
			{
				m_ScaleFactor = Math.Max(0.0001f, value);
				FitToScreen();
			}
		}

		public float referencePixelsPerUnit
		{
			get { return m_ReferencePixelsPerUnit; }
			set { m_ReferencePixelsPerUnit = value; }
		}

		/// <summary>
		/// Read-only in this stub, while Unity lets sortingOrder be set too.
		/// </summary>
		public int sortingOrder
		{
			get { return m_SortingOrder; }
		}

		public bool isRootCanvas
		{
			get { return ParentCanvas() == null; }
		}

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Canvas parent = ParentCanvas(); parent != null; parent = parent.ParentCanvas())
					root = parent;
				return root;
			}
		}

		Canvas ParentCanvas()
		{
			Transform parent = gameObject != null ? transform.parent : null;
			for (Transform t = parent; t != null; t = t.parent)
				foreach (Canvas canvas in t.GetComponents<Canvas>())
					if (canvas.enabled)
						return canvas;
			return null;
		}

		void Awake()
		{
			FitToScreen();
		}

		void OnEnable()
		{
			enabledCanvases.Add(this);
			FitToScreen();
		}

		void OnDisable()
		{
			enabledCanvases.Remove(this);
		}

		/// <summary>
		/// Sizes a root screen-space canvas to the screen. Only what differs is set, and, as in Unity, the objects below
		/// whose rect size changed with it get OnRectTransformDimensionsChange (parents first).
		/// </summary>
		void FitToScreen()
		{
			RectTransform rect = gameObject != null ? transform as RectTransform : null;
			if (rect == null || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas)
				return;
			float s = m_ScaleFactor;
			Vector2 screen = new Vector2(Screen.width, Screen.height);
			if (rect.localScale == new Vector3(s, s, s) && rect.sizeDelta == screen / s && rect.anchoredPosition == screen * 0.5f
				&& rect.anchorMin == Vector2.zero && rect.anchorMax == Vector2.zero && rect.pivot == new Vector2(0.5f, 0.5f))
				return;
			List<KeyValuePair<RectTransform, Vector2>> sizes = new List<KeyValuePair<RectTransform, Vector2>>();
			foreach (RectTransform child in GetComponentsInChildren<RectTransform>(true))
				if (child != rect)
					sizes.Add(new KeyValuePair<RectTransform, Vector2>(child, child.rect.size));
			if (rect.localScale != new Vector3(s, s, s))
				rect.localScale = new Vector3(s, s, s);
			if (rect.localRotation != Quaternion.identity)
				rect.localRotation = Quaternion.identity;
			if (rect.anchorMin != Vector2.zero)
				rect.anchorMin = Vector2.zero;
			if (rect.anchorMax != Vector2.zero)
				rect.anchorMax = Vector2.zero;
			if (rect.pivot != new Vector2(0.5f, 0.5f))
				rect.pivot = new Vector2(0.5f, 0.5f);
			if (rect.anchoredPosition != screen * 0.5f)
				rect.anchoredPosition = screen * 0.5f;
			if (rect.sizeDelta != screen / s)
				rect.sizeDelta = screen / s;
			foreach (KeyValuePair<RectTransform, Vector2> pair in sizes)
				if (pair.Key != null && pair.Key.rect.size != pair.Value)
					foreach (MonoBehaviour behaviour in pair.Key.GetComponents<MonoBehaviour>())
						if (behaviour.awoken && behaviour.isActiveAndEnabled)
							Engine.Call(behaviour, "OnRectTransformDimensionsChange");
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		/// <summary>
		/// This flag and the two after it have no setters here, unlike Unity's CanvasGroup, where
		/// each can be set.
		/// </summary>
		public bool interactable
		{
			get { return m_Interactable; }
		}

		public bool blocksRaycasts
		{
			get { return m_BlocksRaycasts; }
		}

		public bool ignoreParentGroups
		{
			get { return m_IgnoreParentGroups; }
		}
	}

	public static class RectTransformUtility
	{
		/// <summary>With no camera (a screen-space overlay canvas) world units are screen pixels.</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
				return new Vector2(worldPoint.x, worldPoint.y);
			return cam.WorldToScreenPoint(worldPoint);
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = Vector3.zero;
			Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
			Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
			if (Math.Abs(Vector3.Dot(ray.direction, plane.normal)) < 1e-6f)
				return false;
			float enter;
			plane.Raycast(ray, out enter);
			worldPoint = ray.GetPoint(enter);
			return true;
		}

		/// <summary>The screen point in rect's local space; false when it cannot be mapped (also for a rect scaled to zero).</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 scale = rect.lossyScale;
			Vector3 world;
			if (Math.Abs(scale.x) < 1e-9f || Math.Abs(scale.y) < 1e-9f || !ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
				return false;
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}
	}

	[Flags]
	public enum DrivenTransformProperties
	{
		None = 0,
		All = -1,
		AnchoredPositionX = 1 << 1,
		AnchoredPositionY = 1 << 2,
		AnchoredPositionZ = 1 << 3,
		Rotation = 1 << 4,
		ScaleX = 1 << 5,
		ScaleY = 1 << 6,
		ScaleZ = 1 << 7,
		AnchorMinX = 1 << 8,
		AnchorMinY = 1 << 9,
		AnchorMaxX = 1 << 10,
		AnchorMaxY = 1 << 11,
		SizeDeltaX = 1 << 12,
		SizeDeltaY = 1 << 13,
		PivotX = 1 << 14,
		PivotY = 1 << 15,
		AnchoredPosition = AnchoredPositionX | AnchoredPositionY,
		AnchoredPosition3D = AnchoredPosition | AnchoredPositionZ,
		Scale = ScaleX | ScaleY | ScaleZ,
		AnchorMin = AnchorMinX | AnchorMinY,
		AnchorMax = AnchorMaxX | AnchorMaxY,
		Anchors = AnchorMin | AnchorMax,
		SizeDelta = SizeDeltaX | SizeDeltaY,
		Pivot = PivotX | PivotY
	}

	/// <summary>Marks RectTransform properties as driven in the editor; nothing to do at run time.</summary>
	public struct DrivenRectTransformTracker
	{
		public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
		{
		}

		public void Clear()
		{
		}
	}
}
