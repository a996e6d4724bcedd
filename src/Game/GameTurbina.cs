/*
 * Runs a microphone-driven turbine mini-game. StartButtonHandler resets progress and the panel
 * texts and sets playing, and while playing each Update lets MicInput.MicLoudness grow maxForce
 * from 0 to 1. That value drives the slider, a 0–3000 label and the speed of the
 * TurbinaGameAnimation found in the scene. At 1, play stops, the title shows the completion
 * message and the OK button leads back through App.Instance.Back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class GameTurbina : GameView
    {
        [SerializeField]
        GameObject startButton = null;

        [SerializeField]
        GameObject okButton = null;

        [SerializeField]
        GameObject instructionsPanel = null;

        [SerializeField]
        TurbinaProgressPanel progressPanel = null;

        bool playing = false;

        float maxForce;

        TurbinaGameAnimation turbinaAnimation;

        /// <summary>
        /// Finds the TurbinaGameAnimation once and caches it; while none exists, the scene is
        /// searched again on every access.
        /// </summary>
        TurbinaGameAnimation TurbinaGameAnimation
        {
            get
            {
                return turbinaAnimation ?? (turbinaAnimation = GameObject.FindObjectOfType<TurbinaGameAnimation>());
            }
        }

        public override void Init()
        {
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
            startButton.SetActive(false);
            instructionsPanel.SetActive(false);
            okButton.SetActive(false);
            progressPanel.gameObject.SetActive(true);

            progressPanel.Value = 0;
            maxForce = 0f;
            progressPanel.Title = string.Empty;
            progressPanel.Text = "Foukej do mikrofonu...";
            progressPanel.ProgressText = "0 ot./min.";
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
                ProcessProgress();
            }
        }

        private void ProcessProgress()
        {
            var loudness = MicInput.MicLoudness;
            // Frames whose peak level is above 0.2 add a random 0.005–0.02.
            if (loudness > 0.2)
            {
                var randomProgress = UnityEngine.Random.Range(0.005f, 0.02f);
                maxForce += randomProgress;
            }

            // Clamping makes the slider, the animation speed and the label end exactly at their
            // full values.
            if (maxForce >= 1)
            {
                maxForce = 1;
                playing = false;
                progressPanel.Title = "Turbína se otáčí rychlostí 3 000 ot./min. a je přifázována k síti – úkol je splněn.";
                progressPanel.Text = string.Empty;
                okButton.SetActive(true);
            }

            progressPanel.Value = maxForce;
            // Animation speed equals progress, so the animation plays at normal speed at 1. Past
            // 0.8 it also activates the para object.
            TurbinaGameAnimation.SetAnimationSpeed(maxForce);
            // For example, progress 0.42 gives 1260.
            var progress = Mathf.Floor(3000 * maxForce);
            progressPanel.ProgressText = progress + " ot./min.";
        }
    }

}
