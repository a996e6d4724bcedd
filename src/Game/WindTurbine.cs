/*
 * Simulates a turbine whose propeller spin eases toward a target set by the wind speed assigned
 * from outside and by the head angle the player drags. Spin above a wind of 4 grows with the cube
 * of the wind and is scaled by the sine of the head angle, and CurrentPower is proportional to
 * spin. LockMovement stops dragging from turning the head.
 */
using UnityEngine;
using UnityTools.Utils;

namespace Game
{
	public class WindTurbine : MonoBehaviour
	{
		public const float MaxWindSpeed = 16f;
		public const float MaxRotationSpeed = 360f;
		public const float MaxPower = 2f;

		[SerializeField]
		Transform head = null;

		[SerializeField]
        Transform propeller = null;

		[SerializeField]
        WindParticles windParticles = null;

		float rotationSpeed = 0f;

		float targetRotationSpeed;

		float headRotation = 0;

		float windSpeed = 0;

		bool mouseDown = false;
		float mouseDownPosition;

		float downRotation;

		float currentPower = 0f;

		private bool movementLocked = false;

		public float HeadRotation
		{
			get
			{
				return headRotation;
			}

			set
			{
                // Clamped to 0..180; the head's y angle is set to the negative of this value.
                if (value < 0)
				{
					headRotation = 0;
				}
				else if (value > 180)
				{
					headRotation = 180;
				}
				else
				{
					headRotation = value;
				}

				head.localEulerAngles = new Vector3(
					head.localEulerAngles.x, -headRotation,
					head.localEulerAngles.z);
			}
		}

		public void LockMovement()
		{
			movementLocked = true;
		}

		public float WindSpeed
		{
			get
			{
				return windSpeed;
			}

			set
			{
				windSpeed = value;
                if (windSpeed < 0)
				{
					windSpeed = 0;
				}
				if (windSpeed > MaxWindSpeed)
				{
					windSpeed = MaxWindSpeed;
				}

				if (windSpeed > 0)
				{
					windParticles.Play();
				}
				else
				{
					windParticles.Stop();
				}

				// Particle simulation speed is 5/16 per unit of wind with a floor of 1: wind 8
				// gives 2.5, wind 2 gives 1.
				var maxSimulationSpeed = 5;
				var normalizedSimulationSpeed = windSpeed * (maxSimulationSpeed / MaxWindSpeed);
                if (normalizedSimulationSpeed < 1)
				{
					normalizedSimulationSpeed = 1;
				}
				windParticles.SimulationSpeed = normalizedSimulationSpeed;
			}
		}

        public float RotationSpeed
		{
			get
			{
				return rotationSpeed;
			}

			set
			{
				rotationSpeed = value;
			}
		}

        public float SinWave
		{
			get
			{
				var angle = HeadRotation;

				var sinus = Mathf.Sin(Mathf.Deg2Rad * angle);

				// Near-perpendicular angles count as full output; the sine is at least 0.98 from
				// about 79 to 101 degrees.
				if (sinus >= 0.98f)
				{
					sinus = 1f;
				}

				return sinus;
			}
		}

		public float CurrentPower
		{
			get
			{
				return currentPower;
			}
		}

		void Update()
		{
			propeller.Rotate(Vector3.left, rotationSpeed * Time.deltaTime);

			ProcessInput();

			targetRotationSpeed = CalculateRotationSpeed();

			// Spin-up eases at rate 0.5 and spin-down at 0.25, so the propeller slows more
			// gradually than it speeds up.
			var diff = targetRotationSpeed > rotationSpeed ? 0.5f : 0.25f;
			rotationSpeed = Mathf.Lerp(
                rotationSpeed,
			    targetRotationSpeed,
			    Time.deltaTime * diff);

			// Power is linear in spin: 180 degrees per second gives 1, and the full 360 gives
			// MaxPower 2.
			currentPower = rotationSpeed * (MaxPower / MaxRotationSpeed);
		}

		private void ProcessInput()
		{
			if (Input.GetMouseButtonDown(0))
			{
				mouseDown = true;
				downRotation = HeadRotation;
				mouseDownPosition = Input.mousePosition.x;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				mouseDown = false;
			}

			if (mouseDown && !movementLocked)
			{
				// The offset is measured from the press point, not from the last frame, so
				// dragging 2 inches right from 30 degrees sets the head to 120.
				var xMove = (Input.mousePosition.x - mouseDownPosition) / ScreenUtils.Dpi;

                var multiplier = 45;

				var currentRotation = downRotation + xMove * multiplier;

				HeadRotation = currentRotation;
			}
		}

		private float CalculateRotationSpeed()
		{
            var minWindSpeed = 4;
			var realWindSpeed = WindSpeed - minWindSpeed;

			if (realWindSpeed < 0)
			{
				realWindSpeed = 0;
			}

			var maxWindSpeed = MaxWindSpeed - minWindSpeed;
			// k = 360 / 12^3 ≈ 0.208, so wind 16 at full sine gives 360, and wind 10 gives 6^3 × k
			// = 45.
			var k = MaxRotationSpeed / Mathf.Pow(maxWindSpeed, 3);

			return Mathf.Pow(realWindSpeed, 3) * SinWave * k;
		}
	}

}
