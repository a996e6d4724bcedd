/*
 * Spins a magnet transform at RotationSpeed degrees per second. Each frame it fades three images
 * by how close the magnet's z angle is to 60, 180 and 300 degrees.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class GeneratorPanel : MonoBehaviour
	{
		[SerializeField]
		Transform magnet = null;

		[SerializeField]
		Image blue = null;

		[SerializeField]
		Image green = null;

		[SerializeField]
		Image red = null;

		float rotationSpeed;

		public float RotationSpeed
		{
			get { return rotationSpeed; }
			set { rotationSpeed = value; }
		}

		void Awake()
		{
			rotationSpeed = 0;
		}

		void Update()
		{
			magnet.Rotate(0, 0, rotationSpeed * Time.deltaTime);

			var rotation = magnet.localEulerAngles.z;

			var blueIntensity =  this.ComputeIntensity(60, rotation);
			var greenIntensity = this.ComputeIntensity(180, rotation);
			var redIntensity = this.ComputeIntensity(300, rotation);

			blue.color = new Color(1, 1, 1, blueIntensity);
			green.color = new Color(1, 1, 1, greenIntensity);
			red.color = new Color(1, 1, 1, redIntensity);
		}

		/// <summary>
		/// Returns full opacity within 30 degrees of the center and fades linearly to 0 over the
		/// next 90 degrees. For example, an angle of 90 against center 180 gives diff 90, then (90
		/// − 30) / 90 = 0.67, so the alpha is 0.33.
		/// </summary>
		float ComputeIntensity(float centerDegree, float rotation)
		{
			// localEulerAngles.z lies in 0..360, so angles past 180 are shifted negative to
			// measure across the 0/360 wrap: 350 becomes −10, which is 70 away from 60.
			if (centerDegree == 60 && rotation > 180)
			{
				rotation -= 360;
			}

			// Likewise, angles below 180 are shifted up: 10 becomes 370, which is 70 away from
			// 300.
			if (centerDegree == 300 && rotation < 180)
			{
				rotation += 360;
			}

			float correction = 30;
			float delta = 90;

			float diff = Mathf.Abs(rotation - centerDegree);

			if (diff < correction)
			{
				return 1;
			}

			float x = (diff - correction) / delta;
			float result = 1f - x;

			if (result > 0)
			{
				return result;
			}
			else
			{
				return 0;
			}
		}


	}
}
