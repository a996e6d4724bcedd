/*
 * Runs a shake-driven mini-game. Init shows the instructions and start button. StartButtonHandler
 * resets progress and sets playing, and while playing each Update passes the accelerometer reading
 * to ProcessProgress. Progress builds up in maxForce from 0 to 1 and drives the progress slider,
 * its percentage label and the GeneratorPanel rotation speed. Reaching 1 stops play and shows the
 * OK button, whose handler calls App.Instance.Back.
 */
using UnityEngine;

namespace Game
{
    public class GameGenerator : GameView
    {
        [SerializeField]
        GameObject startButton = null;
        [SerializeField]
        GameObject okButton = null;
        [SerializeField]
        GameObject instructionsPanel = null;
        [SerializeField]
        GeneratorProgressPanel progressPanel = null;
        [SerializeField]
        GeneratorPanel generatorPanel = null;

        bool playing = false;

        /// <summary>
        /// Progress in the range 0..1. StartButtonHandler resets it, and it is clamped to 1 when
        /// the game ends.
        /// </summary>
        float maxForce;

        public override void Init()
        {
            generatorPanel.gameObject.SetActive(false);
            startButton.SetActive(true);
            instructionsPanel.SetActive(true);
            okButton.SetActive(false);
            progressPanel.gameObject.SetActive(false);
        }

        public override void Release()
        {

        }

        public void StartButtonHandler()
        {
            generatorPanel.gameObject.SetActive(true);

            startButton.SetActive(false);
            instructionsPanel.SetActive(false);
            okButton.SetActive(false);
            progressPanel.gameObject.SetActive(true);

            progressPanel.Value = 0;
            maxForce = 0f;
            playing = true;
            progressPanel.Text = "Toč zařízením...";
            progressPanel.ProgressText = "0 %";
        }

        public void OkButtonHandler()
        {
            App.Instance.Back();
        }

        void Update()
        {
            if (playing)
            {
                ProcessProgress();
            }
        }

        private void ProcessProgress()
        {
            var accMagnitude = Input.acceleration.magnitude;
            // Input.acceleration is measured in g, so only frames shaken harder than about twice
            // resting gravity add progress.
            if (accMagnitude > 2f)
            {
                // Each qualifying frame adds a random 0.005–0.02, so between 50 and 200 such
                // frames are needed to reach 1.
                var randomProgress = UnityEngine.Random.Range(0.005f, 0.02f);
                maxForce += randomProgress;
            }

            if (maxForce >= 1)
            {
                maxForce = 1;
                playing = false;
                progressPanel.Text = "Úkol splněn";
                okButton.SetActive(true);
            }

            // At full progress the magnet turns 720 degrees per second; for example, maxForce 0.5
            // gives 360.
            generatorPanel.RotationSpeed = 720f * maxForce;

            progressPanel.Value = maxForce;
            // The value is floored, so 0.999 shows as 99 % and 100 % appears only once progress is
            // clamped to 1.
            var progress = Mathf.Floor(100 * maxForce);
            progressPanel.ProgressText = progress + " %";
        }
    }
}
