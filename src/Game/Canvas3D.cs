/*
 * Freezes the scene view by switching off the camera that carries SceneCameraControl, plus any
 * LocationPointsManager, until ReactivateMainCamera turns them back on. Depending on useBack, it
 * either shows the back object alone, or shows this object with a one-off render of that camera in
 * the RawImage. Init must run first: it sets useBack, builds the texture when needed and hides
 * both objects. Hide clears the stored references without re-enabling what they point to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class Canvas3D : MonoBehaviour
	{
		public RawImage cameraShot;
		public GameObject back;
		
		/// <summary>
		/// Camera switched off by CaptureMainCamera; ReactivateMainCamera re-enables it and clears
		/// this, while Hide only clears it.
		/// </summary>
		Camera currentCamera;
		LocationPointsManager currentLocationPointsManager;
		RenderTexture renderTexture;
		/// <summary>
		/// When true, each render-texture method returns early and only back is toggled; otherwise
		/// this object is shown with the snapshot.
		/// </summary>
		bool useBack;

		public void Init()
		{
			useBack = true;
			
			CreateRenderTexture();
			
			gameObject.SetActive(false);
			back.SetActive(false);
		}

		public void CaptureMainCamera()
		{
			// Cleared first so that a failed lookup leaves nothing for ReactivateMainCamera to
			// re-enable.
			currentCamera = null;
			currentLocationPointsManager = null;
			
			Camera camera = GetCamera();
			if (camera == null)
			{
				return;
			}
			
			currentCamera = camera;
			
			if (useBack)
			{
				back.SetActive(true);
			}
			else
			{
				gameObject.SetActive(true);
			}
			
			if (App.Desktop)
			{
				// On desktop the texture is rebuilt from the current Screen.width and
				// Screen.height before every shot.
				RecreateRenderTexture();
			}
			
			// Rendered while the camera is still active; the camera is then switched off so the
			// snapshot stands in for it.
			RenderCameraShot();
			
			currentCamera.gameObject.SetActive(false);
			
			// Only the first LocationPointsManager found is disabled and remembered for
			// ReactivateMainCamera.
			currentLocationPointsManager = FindObjectOfType<LocationPointsManager>();
			if (currentLocationPointsManager != null)
			{
				currentLocationPointsManager.gameObject.SetActive(false);
			}
		}

		public void ReactivateMainCamera()
		{
			if (useBack)
			{
				back.SetActive(false);
			}
			else
			{
				gameObject.SetActive(false);
			}
			
			if (currentCamera != null)
			{
				currentCamera.gameObject.SetActive(true);
				currentCamera = null;
			}
			
			if (currentLocationPointsManager != null)
			{
				currentLocationPointsManager.gameObject.SetActive(true);
				currentLocationPointsManager = null;
			}
		}
		
		public void Hide()
		{
			if (useBack)
			{
				back.SetActive(false);
			}
			else
			{
				gameObject.SetActive(false);
			}
			
			currentCamera = null;
			currentLocationPointsManager = null;
		}
		
		/// <summary>
		/// Returns the Camera on the GameObject of the first SceneCameraControl found, or null when
		/// there is none.
		/// </summary>
		Camera GetCamera()
		{
			SceneCameraControl sceneCameraControl = FindObjectOfType<SceneCameraControl>();

			if (sceneCameraControl == null)
			{
				return null;
			}

			return sceneCameraControl.GetComponent<Camera>();
		}
		
		void CreateRenderTexture()
		{
			if (useBack)
			{
				return;
			}
		
			int width = Screen.width;
			int height = Screen.height;
			
			// Sized to the screen with a 24-bit depth buffer, and antialiasing follows the quality
			// settings.
			renderTexture = new RenderTexture(width, height, 24);
			renderTexture.antiAliasing = QualitySettings.antiAliasing;
			renderTexture.Create();
			
			cameraShot.texture = renderTexture;
		}
		
		void RecreateRenderTexture()
		{
			if (useBack)
			{
				return;
			}
		
			if (renderTexture != null)
			{
				// The RawImage reference is cleared before the texture is destroyed, so the image
				// never points at a destroyed texture.
				cameraShot.texture = null;
				Destroy(renderTexture);
				renderTexture = null;
			}
			
			CreateRenderTexture();
		}
		
		void RenderCameraShot()
		{
			if (useBack)
			{
				return;
			}
		
			// The previously active target is saved and restored afterwards, and the camera's
			// targetTexture is reset to null so that it draws to the screen again once it is
			// reactivated.
			RenderTexture prevTarget = RenderTexture.active;
			
			RenderTexture.active = currentCamera.targetTexture;
			currentCamera.targetTexture = renderTexture;
			
			currentCamera.Render();
			
			RenderTexture.active = prevTarget;
			currentCamera.targetTexture = null;
		}
	}
}
