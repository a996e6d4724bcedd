/*
 * Runs a game whose progress comes from a SolarPanel found in the scene. While playing, each
 * Update rounds SolarPanel.CalculatePower, shows it against MaxPower and finishes once the power
 * reaches that value. GameFinished locks the panel's movement, hides the arrows and the progress
 * panel, and shows the end panel and the OK button. Release only clears playing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class GameSlunce : GameView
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
		SlunceProgressPanel slunceProgressPanel = null;

		[SerializeField]
        GameObject arrowsPanel = null;

		bool playing = false;

		SolarPanel solarPanel;

		public override void Init()
		{
			startButton.SetActive(true);
			endPanel.SetActive(false);
			instructionsPanel.SetActive(true);
			okButton.SetActive(false);
			slunceProgressPanel.gameObject.SetActive(false);
			arrowsPanel.SetActive(false);

			// Resets the label to 0 W and the slider to 0 while the panel is still hidden.
			slunceProgressPanel.SetPower(0, 0);

			playing = false;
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
            arrowsPanel.SetActive(true);

			slunceProgressPanel.gameObject.SetActive(true);

			playing = true;
		}

		public void OkButtonHandler()
		{
			App.Instance.Back();
		}

		void Update()
		{
			if (playing)
			{
				this.ProcessProgress();
			}
		}

		/// <summary>
		/// Finds the first SolarPanel in the scene and caches it. While none exists, the field
		/// stays null and the scene is searched again on every access.
		/// </summary>
		SolarPanel SolarPanel
		{
			get
			{
			    return solarPanel ?? (solarPanel = GameObject.FindObjectOfType<SolarPanel>());
			}
		}

		private void ProcessProgress()
		{
			var power = Mathf.Round(SolarPanel.CalculatePower());

			// For example, a power of 420 gives a slider value of 420 / 840 = 0.5.
			var progressValue = power / MaxPower;
			slunceProgressPanel.SetPower(power, progressValue);

			if (power >= MaxPower)
			{
				GameFinished();
			}
		}

		private const float MaxPower = 840f;

		public void GameFinished()
		{
			SolarPanel.LockMovement();

			playing = false;
			endPanel.gameObject.SetActive(true);
            arrowsPanel.SetActive(false);
            okButton.SetActive(true);
			slunceProgressPanel.gameObject.SetActive(false);
		}
	}
}
