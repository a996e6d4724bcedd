/*
 * Lets the player aim a panel by dragging: a press in the upper 45% of the screen turns sloup
 * about its y axis, and a lower press tilts vrsek between 0 and 70 degrees. CalculatePower turns
 * both angles into a power value.
 */
using UnityEngine;
using UnityTools.Utils;

namespace Game
{
    public class SolarPanel : MonoBehaviour
    {
		[SerializeField]
		Transform sloup = null;

		[SerializeField]
		Transform vrsek = null;

		float sloupRotation;
		float vrsekRotation = 70f;

		bool mouseDown = false;
		Vector3 mouseLastPosition;

		private bool movementLocked = false;

		bool topTouch;

		public void LockMovement()
		{
			movementLocked = true;
		}

        public float CalculatePower()
		{
			// Each angle is offset, clamped to 0..180 and passed through sine; a sloup y of 78 and
			// a vrsekRotation of 50 give 90 and 90, so the result is 840. Since localEulerAngles.y
			// lies in 0..360, a y of 350 becomes 362, clamps to 180 and yields 0.
			var angle1 = sloup.localEulerAngles.y;
			var angle2 = vrsekRotation;

			angle1 += 12;
			if (angle1 < 0)
			{
				angle1 = 0;
			}
			if (angle1 > 180)
			{
				angle1 = 180;
			}
						
			angle2 += 40;
			if (angle2 < 0)
			{
				angle2 = 0;
			}
			if (angle2 > 180)
			{
				angle2 = 180;
			}

			var sin1 = Mathf.Sin(angle1 * Mathf.Deg2Rad);
			var sin2 = Mathf.Sin(angle2 * Mathf.Deg2Rad);

			if (sin1 > 0.999f)
			{
				sin1 = 1f;
			}

			if (sin2 > 0.999f)
			{
				sin2 = 1f;
			}

			return 840 * sin1 * sin2;
		}

        void Update()
        {
			ProcessInput();

			sloup.localEulerAngles = new Vector3(
				sloup.localEulerAngles.x, sloupRotation,
				sloup.localEulerAngles.z);

			vrsek.localEulerAngles = new Vector3(
				vrsek.localEulerAngles.x, vrsek.localEulerAngles.y,
				-vrsekRotation);
        }

		private void ProcessInput()
		{
			if (Input.GetMouseButtonDown(0))
			{
				mouseDown = true;
				mouseLastPosition = Input.mousePosition;
				topTouch = Input.mousePosition.y > Screen.height * 0.55f;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				mouseDown = false;
			}

			if (mouseDown && !movementLocked)
			{
				var move = Input.mousePosition - mouseLastPosition;
				mouseLastPosition = Input.mousePosition;

				// Movement is divided by Dpi, so one inch of drag changes the angle by 45 degrees
				// on any screen density.
				var moveInches = move / ScreenUtils.Dpi;

				if (topTouch)
				{
					var multiplier = 45;
					sloupRotation -= moveInches.x * multiplier;
				}
				else
				{
					var multiplier = 45;
					vrsekRotation -= moveInches.y * multiplier;

					if (vrsekRotation < 0)
					{
						vrsekRotation = 0;
					}
					if (vrsekRotation > 70)
					{
						vrsekRotation = 70;
					}
				}
			}
		}
    }
}
