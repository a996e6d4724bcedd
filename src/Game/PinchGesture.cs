using UnityEngine;

namespace Game
{
	public class PinchGesture : MonoBehaviour
	{
		public Vector2 pinchCenter;

		public Vector2 deltaPinchCenter;

		public float pinchSize;

		public float deltaPinchSize;

		public float deltaPinchSizeSincePinchStart;

		private int touch1FingerId = -1;

		private int touch2FingerId = -1;

		private float lastPinchSize;

		private Vector2 lastPinchCenter;

		private void Update()
		{
			ProcessTouches();
		}

		private void ProcessTouches()
		{
			if (Input.touchCount == 1)
			{
				// Pinch center is also single touch positions.
				ProcessSingleTouch();

				// Other values are 0 in single touch.
				pinchSize = 0.0f;
				deltaPinchSize = 0.0f;
				deltaPinchSizeSincePinchStart = 0.0f;
			}
			else if (Input.touchCount >= 2)
			{
				// Pinch center is in the middle of the two touch positions.
				// Other values can be computed.
				ProcessDoubleTouch();
			}
			else
			{
				// All values are 0 when there is no input.
				pinchCenter = Vector2.zero;
				deltaPinchCenter = Vector2.zero;
				pinchSize = 0.0f;
				deltaPinchSize = 0.0f;
				deltaPinchSizeSincePinchStart = 0.0f;
			}
		}

		private void ProcessSingleTouch()
		{
			Touch touch1 = Input.touches[0];
			
			// Center is the single touch position.
			pinchCenter = touch1.position;

			// If pinch is moved in any phase except the first touch.
			if (touch1.phase == TouchPhase.Moved)
			{
				// Compute delta center position.
				deltaPinchCenter = pinchCenter - lastPinchCenter;
			}
			else
			{
				// Delta center position is in the first touch phase.
				deltaPinchCenter = Vector2.zero;
			}

			// Keep last pinch center data.
			lastPinchCenter = pinchCenter;
		}

		private Touch GetTouch1()
		{
			if (touch1FingerId == -1)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					if (touch2FingerId == -1)
					{
						touch1FingerId = Input.touches[i].fingerId;
						return Input.touches[i];
					}
					else if (touch2FingerId != Input.touches[i].fingerId)
					{
						touch1FingerId = Input.touches[i].fingerId;
						return Input.touches[i];
					}
				}
			}
			else
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					if (touch1FingerId == Input.touches[i].fingerId)
					{
						return Input.touches[i];
					}
				}
			}

			return Input.touches[0];
		}

		private Touch GetTouch2()
		{
			if (touch2FingerId == -1)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					if (touch1FingerId == -1)
					{
						touch2FingerId = Input.touches[i].fingerId;
						return Input.touches[i];
					}
					else if (touch1FingerId != Input.touches[i].fingerId)
					{
						touch2FingerId = Input.touches[i].fingerId;
						return Input.touches[i];
					}
				}
			}
			else
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					if (touch2FingerId == Input.touches[i].fingerId)
					{
						return Input.touches[i];
					}
				}
			}

			return Input.touches[0];
		}

		private void ProcessDoubleTouch()
		{
			Touch touch1 = GetTouch1();
			Touch touch2 = GetTouch2();

			// Compute new values.
			pinchSize = (touch1.position - touch2.position).magnitude;
			Vector2 delta = touch2.position - touch1.position;
			pinchCenter = touch1.position + 0.5f * delta;

			// If pinch is moved in any phase except the first touch.
			if (touch1.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Stationary)
			{
				if (touch2.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Stationary)
				{
					// Compute deltas.
					deltaPinchSize = pinchSize - lastPinchSize;
					deltaPinchCenter = pinchCenter - lastPinchCenter;
				}
				else
				{
					deltaPinchSize = 0.0f;
					deltaPinchCenter = Vector2.zero;
				}
			}
			else
			{
				// Deltas are 0 in the first touch phase or there is no touch input.
				deltaPinchSize = 0.0f;
				deltaPinchCenter = Vector2.zero;
			}

			deltaPinchSizeSincePinchStart += deltaPinchSize;

			// Keep last pinch data.
			lastPinchSize = pinchSize;
			lastPinchCenter = pinchCenter;

			if (touch1.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Canceled)
			{
				// Important when a touch ends or is cancelled.
				// Pinch center, size and deltas must be set to 0.
				touch1FingerId = -1;
				lastPinchCenter = touch2.position;
				pinchCenter = touch2.position;
				pinchSize = 0.0f;
				deltaPinchSize = 0.0f;
				deltaPinchSizeSincePinchStart = 0.0f;
			}

			if (touch2.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Canceled)
			{
				// Important when a touch ends or is cancelled.
				// Pinch center, size and deltas must be set to 0.
				touch2FingerId = -1;
				lastPinchCenter = touch1.position;
				pinchCenter = touch1.position;
				pinchSize = 0.0f;
				deltaPinchSize = 0.0f;
				deltaPinchSizeSincePinchStart = 0.0f;
			}
		}
	}
}
