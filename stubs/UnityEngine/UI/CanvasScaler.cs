// Stand-in for UnityEngine.UI.CanvasScaler (Unity UI): each frame sets its root Canvas's scaleFactor from the scale mode
// (constant pixel size, scale with screen size, constant physical size from Screen.dpi) with Unity's formulas.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize,
			ScaleWithScreenSize,
			ConstantPhysicalSize
		}

		public enum ScreenMatchMode
		{
			MatchWidthOrHeight = 0,
			Expand = 1,
			Shrink = 2
		}

		public enum Unit
		{
			Centimeters,
			Millimeters,
			Inches,
			Points,
			Picas
		}

		[SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
		[SerializeField] protected float m_ScaleFactor = 1f;
		[SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField] protected float m_MatchWidthOrHeight;
		[SerializeField] protected Unit m_PhysicalUnit = Unit.Points;
		[SerializeField] protected float m_FallbackScreenDPI = 96f;
		[SerializeField] protected float m_DefaultSpriteDPI = 96f;
		[SerializeField] protected float m_DynamicPixelsPerUnit = 1f;

		[NonSerialized] Canvas m_Canvas;
		[NonSerialized] float m_PrevScaleFactor = 1f;
		[NonSerialized] float m_PrevReferencePixelsPerUnit = 100f;

		/// <summary>
		/// Only uiScaleMode and scaleFactor are public here, unlike Unity, which also exposes
		/// referenceResolution, screenMatchMode, matchWidthOrHeight, physicalUnit and the other
		/// settings; in this stub they keep their defaults unless a subclass sets them.
		/// </summary>
		public ScaleMode uiScaleMode
		{
			get { return m_UiScaleMode; }
			set { m_UiScaleMode = value; }
		}

		public float scaleFactor
		{
			get { return m_ScaleFactor; }
			set { m_ScaleFactor = Mathf.Max(0.01f, value); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_Canvas = GetComponent<Canvas>();
			Handle();
		}

		protected override void OnDisable()
		{
			SetScaleFactor(1f);
			SetReferencePixelsPerUnit(100f);
			base.OnDisable();
		}

		protected virtual void Update()
		{
			Handle();
		}

		protected virtual void Handle()
		{
			if (m_Canvas == null || !m_Canvas.isRootCanvas)
				return;
			if (m_Canvas.renderMode == RenderMode.WorldSpace)
			{
				HandleWorldCanvas();
				return;
			}
			switch (m_UiScaleMode)
			{
				case ScaleMode.ConstantPixelSize: HandleConstantPixelSize(); break;
				case ScaleMode.ScaleWithScreenSize: HandleScaleWithScreenSize(); break;
				case ScaleMode.ConstantPhysicalSize: HandleConstantPhysicalSize(); break;
			}
		}

		protected virtual void HandleWorldCanvas()
		{
			SetScaleFactor(m_DynamicPixelsPerUnit);
			SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
		}

		protected virtual void HandleConstantPixelSize()
		{
			SetScaleFactor(m_ScaleFactor);
			SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
		}

		/// <summary>Matching blends the width and height ratios logarithmically; Expand takes the smaller, Shrink the larger.</summary>
		protected virtual void HandleScaleWithScreenSize()
		{
			// This stub always uses Screen.width and Screen.height, unlike Unity, which uses the
			// target display's rendering size for an overlay canvas on a secondary display.
			float widthRatio = Screen.width / m_ReferenceResolution.x;
			float heightRatio = Screen.height / m_ReferenceResolution.y;
			float scale = 1f;
			switch (m_ScreenMatchMode)
			{
				case ScreenMatchMode.MatchWidthOrHeight:
					float logWidth = (float)Math.Log(widthRatio, 2);
					float logHeight = (float)Math.Log(heightRatio, 2);
					scale = (float)Math.Pow(2, Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight));
					break;
				case ScreenMatchMode.Expand:
					scale = Mathf.Min(widthRatio, heightRatio);
					break;
				case ScreenMatchMode.Shrink:
					scale = Mathf.Max(widthRatio, heightRatio);
					break;
			}
			SetScaleFactor(scale);
			SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
		}

		protected virtual void HandleConstantPhysicalSize()
		{
			float dpi = Screen.dpi == 0f ? m_FallbackScreenDPI : Screen.dpi;
			float targetDpi = 1f;
			switch (m_PhysicalUnit)
			{
				case Unit.Centimeters: targetDpi = 2.54f; break;
				case Unit.Millimeters: targetDpi = 25.4f; break;
				case Unit.Inches: targetDpi = 1f; break;
				case Unit.Points: targetDpi = 72f; break;
				case Unit.Picas: targetDpi = 6f; break;
			}
			SetScaleFactor(dpi / targetDpi);
			SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit * targetDpi / m_DefaultSpriteDPI);
		}

		protected void SetScaleFactor(float scaleFactor)
		{
			if (scaleFactor == m_PrevScaleFactor || m_Canvas == null)
				return;
			m_Canvas.scaleFactor = scaleFactor;
			m_PrevScaleFactor = scaleFactor;
		}

		protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit)
		{
			if (referencePixelsPerUnit == m_PrevReferencePixelsPerUnit || m_Canvas == null)
				return;
			m_Canvas.referencePixelsPerUnit = referencePixelsPerUnit;
			m_PrevReferencePixelsPerUnit = referencePixelsPerUnit;
		}
	}
}
