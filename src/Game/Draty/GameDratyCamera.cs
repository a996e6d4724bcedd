/*
 * Drives an orthographic camera over a bounded 2D area. On each active frame it recomputes the
 * zoom limits from the content rectangle and the view aspect, then applies drag panning from the
 * mouse or one touch and zoom from the scroll wheel or a pinch. distance is the orthographic
 * half-height, and the half-width is distance times cameraRatio. SetPosition and the move input
 * both end by clamping the centre, so the view stays inside the content.
 */
using System;
using UnityEngine;
using UnityTools.Utils;

namespace Game.Draty
{
	public class GameDratyCamera : MonoBehaviour
	{
		public static GameDratyCamera Instance
		{
			// Searches the scene on every access and gives null when no such component exists.
			get { return GameObject.FindObjectOfType<GameDratyCamera>(); }
		}
		public bool Active
		{
			get { return this.active; }
			set { this.active = value; }
		}

		private float horizontalPosition;
		private float verticalPosition;

		private float distance;

		private float minDistance;
		private float maxDistance;

		private int prevTouchCount;

		private Vector2 downPosition;
		private float downHorizontalPosition;
		private float downVerticalPosition;

		private float minCameraDistance;
		private Canvas gameCanvas;

		private float cameraRatio;

		private Vector2 minPosition;
		private Vector2 maxPosition;

		private float topOffset;

		private PinchGesture pinchGesture;

		private bool active;

		private Camera camera;

		void Awake()
		{
			this.camera = base.GetComponent<Camera>();

			this.pinchGesture = base.gameObject.AddComponent<PinchGesture>();

			this.distance = 300;
			this.active = true;

			ResetBounds();
		}

		public void SetBounds(float minDistance, float maxDistance, Vector2 minPosition, Vector2 maxPosition)
		{
			// While the camera is active, Update overwrites minDistance and maxDistance every
			// frame through CalibrateBounds, so the distance limits set here hold only until then.
			this.minDistance = minDistance;
			this.maxDistance = maxDistance;
			this.minPosition = minPosition;
			this.maxPosition = maxPosition;
		}

		public void SetTopOffset(float topOffset)
		{
			this.topOffset = topOffset;
		}

		public void SetCalibrationBounds(float minCameraDistance, Vector2 minPosition, Vector2 maxPosition, Canvas canvas)
		{
			if (canvas == null)
			{
				return;
			}
			this.gameCanvas = canvas;
			this.minCameraDistance = minCameraDistance;
			this.minPosition = minPosition;
			this.maxPosition = maxPosition;
		}

		public void ResetBounds()
		{
			SetBounds(float.MinValue, float.MaxValue, new Vector2(float.MinValue, float.MinValue), new Vector2(float.MaxValue, float.MaxValue));
			gameCanvas = null;
		}

		public void ResetPosition()
		{
			this.transform.position = new Vector3(0, 0, this.transform.position.z);
			distance = 300;
		}

		public void SetPosition(Vector2 newPosition)
		{
			horizontalPosition = newPosition.x;
			verticalPosition = newPosition.y;
			UpdatePositionByBounds();
		}

		void Update()
		{
			if (active == false)
			{
				return;
			}

			this.CalibrateBounds();
			this.UpdateByUserInput();
		}

		void CalibrateBounds()
		{
			UpdateCameraRatio();

			minDistance = minCameraDistance;

			// When the content is wider than the view, its height sets the limit; otherwise its
			// width does. For example, content 400 by 200 with cameraRatio 1.5 gives maxDistance
			// 100, a 300 by 200 view, and content 300 by 300 gives 150 / 1.5 = 100.
			float contentRatio = (maxPosition.x - minPosition.x) / (maxPosition.y - minPosition.y);
			if (contentRatio > cameraRatio)
			{
				maxDistance = (maxPosition.y - minPosition.y) / 2;
			}
			else
			{
				float maxHorizontalSize = (maxPosition.x - minPosition.x) / 2;
				maxDistance = maxHorizontalSize / cameraRatio;
			}

			// Keeps the lower limit no larger than the upper one, so the Min-then-Max clamps
			// always end inside the range.
			if (minDistance > maxDistance)
			{
				minDistance = maxDistance;
			}
		}

		void UpdateCameraRatio()
		{
			if (gameCanvas != null)
			{
				var rect = (RectTransform)gameCanvas.transform;
				// The top strip of topOffset canvas units is left out. For example, a 1920 by 1080
				// canvas with an offset of 80 gives cameraRatio 1.92 and a viewport height of 1000
				// / 1080 of the screen.
				cameraRatio = rect.sizeDelta.x / (rect.sizeDelta.y - this.topOffset);
				camera.rect = new Rect(camera.rect.x, camera.rect.y, camera.rect.xMax, (rect.sizeDelta.y - this.topOffset) / rect.sizeDelta.y);
			}
			else
			{
				cameraRatio = 1;
			}
		}

		void UpdateByUserInput()
		{
			ReadMoveInput();
			ReadZoomInput();

			Vector3 newPosition = this.transform.position;
			newPosition.x = horizontalPosition;
			newPosition.y = verticalPosition;
			this.transform.position = newPosition;

			this.camera.orthographicSize = this.distance;

		}

		void ReadMoveInput()
		{
			// A change in touch count re-anchors the drag, so adding or lifting a finger does not
			// make the view jump. The count is stored before the multi-touch return, so going from
			// two fingers back to one is still seen.
			bool touchUpDown = (Input.touchCount == this.prevTouchCount) == false;
			this.prevTouchCount = Input.touchCount;

			if (Input.touchCount > 1)
			{
				return;
			}

			if (Input.GetMouseButtonDown(0) || touchUpDown)
			{
				this.downPosition = Input.mousePosition;
				this.downHorizontalPosition = horizontalPosition;
				this.downVerticalPosition = verticalPosition;
			}
			if (Input.GetMouseButton(0))
			{
				Vector2 currentDeltaPosition = ((Vector2)Input.mousePosition) - downPosition;
				Vector2 delta = GetCurrentDelta(currentDeltaPosition);

				// The camera moves opposite the pointer, so the content appears dragged along with
				// it.
				horizontalPosition = downHorizontalPosition - delta.x;
				verticalPosition = downVerticalPosition + delta.y;
			}

			UpdatePositionByBounds();
		}

		void ReadZoomInput()
		{
			float newDeltaPinchSize = 0;
			float speed = 1;
			if (Input.touchCount == 2)
			{
				newDeltaPinchSize = this.PixelsToInches(this.pinchGesture.deltaPinchSize);
			}
			else
			{
				newDeltaPinchSize = Input.GetAxis("Mouse ScrollWheel");
			}

			if (newDeltaPinchSize > 0)
			{
				// Positive input zooms in and negative input zooms out: 0.5 turns a distance of
				// 300 into 300 / 1.5 = 200, and -0.5 turns it into 450 before the limits apply.
				newDeltaPinchSize = 1 / (1 + newDeltaPinchSize * speed);
			}
			else if (newDeltaPinchSize < 0)
			{
				newDeltaPinchSize = -newDeltaPinchSize;
				newDeltaPinchSize = 1 + newDeltaPinchSize * speed;
			}
			else
			{
				return;
			}

			distance *= newDeltaPinchSize;
			distance = Math.Min(distance, maxDistance);
			distance = Math.Max(distance, minDistance);
		}

		void UpdatePositionByBounds()
		{
			distance = Math.Min(distance, maxDistance);
			distance = Math.Max(distance, minDistance);

			// The centre must stay half a view from each edge; for example, content x from 0 to
			// 1000 with distance 100 and ratio 1.5 allows x from 150 to 850.
			Vector2 maxBound = new Vector2(maxPosition.x - distance * cameraRatio, maxPosition.y - distance);
			Vector2 minBound = new Vector2(minPosition.x + distance * cameraRatio, minPosition.y + distance);

			horizontalPosition = Math.Max(horizontalPosition, minBound.x);
			horizontalPosition = Math.Min(horizontalPosition, maxBound.x);
			verticalPosition = Math.Max(verticalPosition, minBound.y);
			verticalPosition = Math.Min(verticalPosition, maxBound.y);
		}

		Vector2 GetCurrentDelta(Vector2 currentDeltaPosition)
		{
			Vector2 delta;
			delta = new Vector2();

			// One inch of drag moves the view 100 world units; for example, 192 pixels at 96
			// pixels per inch is 2 inches, which is 200 units.
			const int factor = 100;
			delta.x = this.PixelsToInches(currentDeltaPosition.x) * factor;
			delta.y = -this.PixelsToInches(currentDeltaPosition.y) * factor;
			return delta;
		}

		float PixelsToInches(float pixels)
		{
			if (Application.platform == RuntimePlatform.WebGLPlayer)
			{
				return pixels / 96;
			}
			else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				return pixels / Screen.dpi;
			}
			else
			{
				return pixels / ScreenUtils.Dpi;
			}
		}
	}
}
