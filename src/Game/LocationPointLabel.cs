/*
 * Projects one LocationPoint into a screen-space container and decides whether its label should
 * show. UpdateLabel takes the camera and container, places the label from viewport coordinates,
 * stores viewport y as a sort key, and calls Show or Hide when visibility changes. Show grows the
 * leader line and slides the panel out over ShowInterval while fading in. Hide fades out over
 * HideInterval, and Update advances both easings before deactivating the object. Init must run
 * first, because most paths either return early or dereference sourcePoint.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityTools.Easing;

namespace Game
{
	public class LocationPointLabel : MonoBehaviour
	{
		public static float ShowInterval = 0.5f;
		public static float HideInterval = 0.3f;

		
		public RectTransform labelPanelRt;
		public RectTransform lineRt;
		
		public LocationPointLabelPanel labelPanel;
		public Image gameIcon;
		public Image anchorImage;
		public Image lineImage;
		public Image panelImage;

		
		private LocationPoint sourcePoint;
		private RectTransform rectTransform;
		private CanvasGroup canvasGroup;
		
		private bool visible;

		/// <summary>
		/// Viewport y from the last UpdateLabel: 0 at the bottom of the view and 1 at the top.
		/// </summary>
		private float zIndex;

		/// <summary>
		/// When set, the next UpdateLabel hides the label whatever its position.
		/// </summary>
		private bool hideRequest;
		
		
		#region Public API
		
		public void Init(LocationPoint sourcePoint)
		{
			this.sourcePoint = sourcePoint;
			this.visible = false;
			InitColors();
			this.labelPanel.Init(sourcePoint.title);
			gameObject.SetActive(false);
		}
		
		public void Release()
		{
			this.sourcePoint = null;
		}

		public float ZIndex
		{
			get { return zIndex; }
		}

		public RectTransform RectTransform
		{
			get
			{
				if (rectTransform == null)
				{
					rectTransform = GetComponent<RectTransform>();
				}
				return rectTransform;
			}
		}

		public CanvasGroup CanvasGroup
		{
			get
			{
				if (canvasGroup == null)
				{
					canvasGroup = GetComponent<CanvasGroup>();
				}
				return canvasGroup;
			}
		}

		public bool HideRequest
		{
			get { return hideRequest; }
			set { hideRequest = value; }
		}

		public void Show(bool animated = true)
		{
			if (sourcePoint == null)
			{
				return;
			}

			showEasing = null;
			hideEasing = null;

			visible = true;
			this.gameObject.SetActive(true);
			// Anchor and pivot at bottom-center make the line grow upward from the point; Down
			// moves them to top-center so it grows downward.
			Vector2 anchor = new Vector2(0.5f, 0.0f);
			if (sourcePoint.direction == LocationPoint.Direction.Down)
			{
				anchor.y = 1.0f;
			}
			lineRt.anchorMin = anchor;
			lineRt.anchorMax = anchor;
			lineRt.pivot = anchor;

			if (animated == true)
			{
				this.labelPanelRt.anchoredPosition = Vector2.zero;				
				this.lineRt.sizeDelta = new Vector2(this.lineRt.sizeDelta.x, 0.0f);
				this.CanvasGroup.alpha = 0.0f;

				showEasing = new FloatEasing(0.0f, 1.0f, ShowInterval, EasingType.OutCubic);
			}
			else
			{
				float direction = 1.0f;
				if (sourcePoint.direction == LocationPoint.Direction.Down)
				{
					direction = -1.0f;
				}
				this.labelPanelRt.anchoredPosition = new Vector2(0.0f, direction*sourcePoint.length);
				// The line spans the offset plus half the panel height, reaching the panel's
				// center. For example, length 50 with a 40-high panel gives 70.
				this.lineRt.sizeDelta = new Vector2(this.lineRt.sizeDelta.x, sourcePoint.length + labelPanelRt.rect.height*0.5f);
				this.CanvasGroup.alpha = 1.0f;
			}
		}
		
		public void Hide(bool animated = true)
		{
			if (sourcePoint == null)
			{
				return;
			}

			showEasing = null;
			hideEasing = null;

			visible = false;
			if (animated == true)
			{
				hideEasing = new FloatEasing(1.0f, 0.0f, HideInterval, EasingType.OutCubic);
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}
		
		public void UpdateLabel(Camera camera, RectTransform container)
		{
			Vector3 viewportPoint = camera.WorldToViewportPoint(sourcePoint.transform.position);
			zIndex = viewportPoint.y;
			
			// Viewport coordinates run from 0 to 1, so scaling by the container size gives local
			// units. For example, (0.5, 0.25) in an 800×600 container gives anchoredPosition (400,
			// 150).
			Vector2 labelPosition = new Vector2(viewportPoint.x*container.rect.width, viewportPoint.y*container.rect.height);
			this.RectTransform.anchoredPosition = labelPosition;


			if (ShouldBeVisible(viewportPoint, camera))
			{
				if (visible == false)
				{
					Show();
				}
			}
			else
			{
				if (visible == true)
				{
					bool animated = true;
					// Negative z means the point is behind the camera, so the label is hidden at
					// once without a fade.
					if (viewportPoint.z < 0)
					{
						animated = false;
					}
					Hide(animated);
				}
			}
		}
		
		public void ClickedHandler()
		{
			// A description-only setup just shows its text; any other setup animates the scene
			// camera if a SceneCameraControl exists.
			if (sourcePoint.cameraSetup != null)
			{
				if (sourcePoint.cameraSetup.showDescriptionOnly)
				{
					MainScreen.ShowInfoText(sourcePoint.cameraSetup.description);
				}
				else
				{
					SceneCameraControl sceneCameraControl = GameObject.FindObjectOfType<SceneCameraControl>();
					if (sceneCameraControl != null)
					{
						sceneCameraControl.AnimateToCameraSetup(sourcePoint.cameraSetup);
					}
				}
			}
		}
		
		public bool IsNavigationLabel
		{
			// A navigation label has a camera setup with neither a detail scene nor a content id.
			get { return sourcePoint != null && sourcePoint.cameraSetup != null && string.IsNullOrEmpty(sourcePoint.cameraSetup.detailSceneName) && string.IsNullOrEmpty(sourcePoint.cameraSetup.contentId); }
		}
		
		public bool IsGame
		{
			get { return sourcePoint != null && sourcePoint.cameraSetup != null && !string.IsNullOrEmpty(sourcePoint.cameraSetup.gameName); }
		}
		


		
		#endregion
		
		
		#region Private methods
		
		/// <summary>
		/// Checks in order: hidden filter caption, hide request, point behind the camera, then line
		/// of sight against the Collider Model layer.
		/// </summary>
		private bool ShouldBeVisible(Vector3 viewportPoint, Camera camera)
		{
			if (sourcePoint == null)
			{
				return false;
			}
			
			if (!string.IsNullOrEmpty(sourcePoint.filterCaption))
			{
				if (FilterPanel.IsCaptionHidden(sourcePoint.filterCaption))
				{
					return false;
				}
			}
			
			if (hideRequest)
			{
				return false;
			}
			
			if (viewportPoint.z < 0)
			{
				return false;
			}
			
			// test if point is in line-of-sight
			Vector3 origin = camera.transform.position;
			Vector3 direction = sourcePoint.transform.position - origin;
			
			float distanceToTarget = direction.magnitude;
			int mask = LayerMask.GetMask("Collider Model");
			// RaycastAll returns every blocker between the camera and the point, not just the
			// nearest, so each blocker can be checked against the exclusions.
			RaycastHit[] raycastHits = Physics.RaycastAll(origin, direction, distanceToTarget, mask);
			if (raycastHits.Length == 0)
			{
				return true;
			}
			
			// Any hit with no exclusions configured means the point is blocked.
			if (sourcePoint.excludeColliders == null || sourcePoint.excludeColliders.Length == 0)
			{
				return false;
			}
			
			for (int i = 0; i < raycastHits.Length; ++i)
			{
				bool inTheExludeList = false;
				for (int j = 0; j < sourcePoint.excludeColliders.Length; ++j)
				{
					if (raycastHits[i].collider == sourcePoint.excludeColliders[j])
					{
						inTheExludeList = true;
						break;
					}
				}
				
				// One hit outside the exclusion list hides the label; it stays visible only when
				// every hit is excluded.
				if (!inTheExludeList)
				{
					return false;
				}
			}
			
			
			return true;
		}

		private FloatEasing showEasing;
		private FloatEasing hideEasing;

		private void Update()
		{
			if (showEasing != null)
			{
				if (showEasing.Update())
				{
					float direction = 1.0f;
					if (sourcePoint.direction == LocationPoint.Direction.Down)
					{
						direction = -1.0f;
					}
					this.labelPanelRt.anchoredPosition = new Vector2(0.0f, direction*sourcePoint.length*showEasing.Value);
					// The offset and the line length both scale with the eased value, so the panel
					// slides out from the anchor while the line keeps reaching it.
					this.lineRt.sizeDelta = new Vector2(this.lineRt.sizeDelta.x, (sourcePoint.length + labelPanelRt.rect.height*0.5f)*showEasing.Value);
					this.CanvasGroup.alpha = showEasing.Value;
				}
				else
				{
					showEasing = null;
				}
			}

			if (hideEasing != null)
			{
				if (hideEasing.Update())
				{
					this.CanvasGroup.alpha = hideEasing.Value;
				}
				else
				{
					hideEasing = null;
					// Deactivation waits until the fade ends, and Update stops running until Show
					// reactivates the object.
					this.gameObject.SetActive(false);
				}
			}
		}

		private void InitColors()
		{
			// Game colors take priority over navigation colors; every other label uses content
			// colors.
			if (this.IsGame)
			{
				this.anchorImage.color = LocationPointColors.GameAnchor;
				this.lineImage.color = LocationPointColors.GameLine;
				this.panelImage.color = LocationPointColors.GamePanel;
			}
			else if (this.IsNavigationLabel)
			{
				this.anchorImage.color = LocationPointColors.NavigationAnchor;
				this.lineImage.color = LocationPointColors.NavigationLine;
				this.panelImage.color = LocationPointColors.NavigationPanel;
			}
			else
			{
				this.anchorImage.color = LocationPointColors.ContentAnchor;
				this.lineImage.color = LocationPointColors.ContentLine;
				this.panelImage.color = LocationPointColors.ContentPanel;
			}
		}
		
		#endregion
	}
}
