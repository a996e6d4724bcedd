/*
 * Runs a two-stage mini-game driven by gameType. StartButtonHandler enters the Zemetreseni stage,
 * where accelerometer shakes above 3 fill progress and shake the KontejnmentCamera; finishing it
 * shows finishPanel1 and the continue button. ContinueButtonHandler resets progress and enters the
 * Vitr stage, where microphone loudness from MicInput fills progress; finishing it shows
 * finishPanel2 and the OK button. Update dispatches on gameType each frame, and setting it to None
 * on completion stops processing until the next handler runs. Both stages share maxForce as the
 * 0..1 value shown on the KontejnmentProgressPanel.
 */
using UnityEngine;

namespace Game
{
    public class GameKontejnment : GameView
    {
		[SerializeField]
		GameObject startButton = null;

        [SerializeField]
        GameObject continueButton = null;

        [SerializeField]
        GameObject okButton = null;

		[SerializeField]
		GameObject instructionsPanel = null;
        
        [SerializeField]
        GameObject finishPanel1 = null;

        [SerializeField]
        GameObject finishPanel2 = null;

        [SerializeField]
		KontejnmentProgressPanel progressPanel = null;

        /// <summary>
        /// Selects which per-frame processor Update runs; None means no processing.
        /// </summary>
        public enum GameType
        {
            None = 0,
            Zemetreseni = 1,
            Vitr = 2
        }

		GameType gameType = GameType.None;

		/// <summary>
		/// Progress of the current stage in 0..1, shared by both stages; each stage handler resets
		/// it to 0.
		/// </summary>
		float maxForce;


        public override void Init()
        {
            startButton.SetActive(true);
            instructionsPanel.SetActive(true);
            continueButton.SetActive(false);
            okButton.SetActive(false);
            finishPanel1.SetActive(false);
            finishPanel2.SetActive(false);

            progressPanel.gameObject.SetActive(false);
        }

        public override void Release()
        {

        }

        public void StartButtonHandler()
        {
            startButton.SetActive(false);
            instructionsPanel.SetActive(false);
            continueButton.SetActive(false);
            okButton.SetActive(false);
            finishPanel1.SetActive(false);
            finishPanel2.SetActive(false);

            progressPanel.gameObject.SetActive(true);
            progressPanel.SetZemetreseni();
            progressPanel.Value = 0;
            maxForce = 0f;
            progressPanel.ProgressText = "0 MSK";

            gameType = GameType.Zemetreseni;
        }

        public void ContinueButtonHandler()
        {
            finishPanel1.SetActive(false);
            continueButton.SetActive(false);

            progressPanel.gameObject.SetActive(true);
            // Switches the panel labels to the second stage before its value and progress text are
            // reset.
            progressPanel.SetVitr();
            progressPanel.Value = 0;
            progressPanel.ProgressText = "0 km/h";
            maxForce = 0f;

            gameType = GameType.Vitr;
        }

        public void OkButtonHandler()
        {
            App.Instance.Back();
        }

        void Update()
        {
			if (gameType == GameType.Zemetreseni)
			{
                this.ProcessZemetreseni();
			}
			else if (gameType == GameType.Vitr)
            {
                this.ProcessVitr();
            }
        }

        private void ProcessVitr()
        {
            var loudness = MicInput.MicLoudness;
            // MicLoudness is the peak absolute sample level measured by MicInput, so frames above
            // 0.2 count toward progress.
            if (loudness > 0.2)
            {
                var randomProgress = UnityEngine.Random.Range(0.005f, 0.02f);
                maxForce += randomProgress;
            }

            if (maxForce >= 1)
            {
                maxForce = 1;
                // Setting None stops Update from calling this method again, so the completion UI
                // is set up only once.
                gameType = GameType.None;
                progressPanel.gameObject.SetActive(false);
                okButton.SetActive(true);
                finishPanel2.SetActive(true);
            }

            progressPanel.Value = maxForce;
            // Maps progress onto 0..216 km/h; for example, 0.5 shows 108 km/h.
            var progress = Mathf.Floor(216 * maxForce);
            progressPanel.ProgressText = progress + " km/h";
        }

        private void ProcessZemetreseni()
        {
            var accMagnitude = Input.acceleration.magnitude;
            if (accMagnitude > 3f)
            {
                // The camera is looked up on every qualifying frame. If no KontejnmentCamera
                // exists, the shake is skipped but progress still grows.
                var cam = GameObject.FindObjectOfType<KontejnmentCamera>();
                if (cam != null)
                {
                    cam.Shake();
                }
                
                var randomProgress = UnityEngine.Random.Range(0.005f, 0.02f);
                maxForce += randomProgress;
            }

            if (maxForce >= 1)
            {
                maxForce = 1;
                gameType = GameType.None;
                progressPanel.gameObject.SetActive(false);
                continueButton.SetActive(true);
                finishPanel1.SetActive(true);
            }

            progressPanel.Value = maxForce;
            // Maps progress onto 0..7, rounded down to one decimal: 0.53 gives floor(37.1) / 10 =
            // 3.7.
            var progress = Mathf.Floor(7 * maxForce * 10) / 10;
            progressPanel.ProgressText = progress + "° MSK";
        }
    }
}
