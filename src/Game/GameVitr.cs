/*
 * Runs a minigame in which microphone loudness raises the wind speed on a turbine found in the
 * scene, and the turbine's resulting power fills a progress panel. Init shows the instructions and
 * StartButtonHandler sets playing, after which Update calls ProcessProgress each frame. Once the
 * rounded power reaches WindTurbine.MaxPower, GameFinished locks the turbine, clears playing and
 * shows the end panel and OK button.
 */
using UnityEngine;

namespace Game
{
    public class GameVitr : GameView
    {
		[SerializeField]
		GameObject startButton = null;

		[SerializeField]
        GameObject okButton = null;

		[SerializeField]
		GameObject instructionsPanel = null;

        [SerializeField]
        GameObject endPanel = null;
        

		[SerializeField]
		VitrProgressPanel vitrProgressPanel = null;

		bool playing = false;

		WindTurbine windTurbine;

		MicInput micInput;

		float windSpeed;

        public override void Init()
        {
            startButton.SetActive(true);
            endPanel.SetActive(false);
			instructionsPanel.SetActive(true);
			okButton.SetActive(false);
			vitrProgressPanel.gameObject.SetActive(false);

			playing = false;
			windSpeed = 0;

			vitrProgressPanel.SetPower(0, 0);
			vitrProgressPanel.SetWind(0, 0);
        }

        public override void Release()
        {
			playing = false;
        }

        public void StartButtonHandler()
        {
            startButton.SetActive(false);
            instructionsPanel.SetActive(false);
            okButton.SetActive(false);

			vitrProgressPanel.gameObject.SetActive(true);

			playing = true;
        }

		public void OkButtonHandler()
        {
            App.Instance.Back();
        }

		WindTurbine WindTurbine
		{
			get
			{
				// Searches the scene only while the cached field is null, then reuses the stored
				// result.
				return windTurbine ?? (windTurbine = GameObject.FindObjectOfType<WindTurbine>());
			}
		}

		MicInput MicInput
		{
			get
			{
				return micInput ?? (micInput = GetComponent<MicInput>());
			}
		}

		void Update()
		{
			if (playing)
			{
				this.ProcessProgress();
			}
		}

		private void ProcessProgress()
		{
			var turbine = this.WindTurbine;

			if (turbine != null)
			{
				var loudness = Game.MicInput.MicLoudness;

				// Wind only rises here: above 0.2 loudness it grows by 5 per second, so from 0 it
				// reaches the cap of 16 after 3.2 seconds, and quiet frames leave it unchanged.
				if (loudness > 0.2)
				{
					windSpeed += 5f * Time.deltaTime;
					if (windSpeed > WindTurbine.MaxWindSpeed)
					{
						windSpeed = WindTurbine.MaxWindSpeed;
					}
				}

				windSpeed = Mathf.Round(windSpeed * 100) / 100;

				turbine.WindSpeed = windSpeed;

				// Fraction for the wind slider, for example 8 / 16 = 0.5, clamped to 0..1.
				var windSliderValue = windSpeed / WindTurbine.MaxWindSpeed;
				
				if (windSliderValue < 0)
				{
					windSliderValue = 0;
				}
				if (windSliderValue > 1)
				{
					windSliderValue = 1;
				}


				vitrProgressPanel.SetWind(windSpeed, windSliderValue);
				

				var power = turbine.CurrentPower;
				// Rounded to two decimals before the finish test, so a power of 1.996 counts as
				// 2.00 and ends the game.
				power = Mathf.Round(power * 100) / 100;
				var progressPower = power / WindTurbine.MaxPower;

				if (progressPower < 0)
				{
					progressPower = 0;
				}
				if (progressPower > 1)
				{
					progressPower = 1;
				}

				vitrProgressPanel.SetPower(power, progressPower);

				// GameFinished clears playing, so this test stops running after the first hit.
				if (power >= WindTurbine.MaxPower)
				{
					GameFinished();
				}
			}
		}

		public void GameFinished()
		{
			WindTurbine.LockMovement();

			playing = false;
			endPanel.gameObject.SetActive(true);
			okButton.SetActive(true);
			vitrProgressPanel.gameObject.SetActive(false);
		}
    }
}
