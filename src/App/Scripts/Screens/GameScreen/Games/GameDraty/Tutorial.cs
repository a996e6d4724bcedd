/*
 * Shows one tutorial panel at a time from a serialized array and remembers which steps were
 * already shown, so each appears at most once until Reset. Start calls Reset. Init activates the
 * panel and sizes it from the GUI canvas. OnResize scales the panel down on small screens.
 */
using Game.Draty;
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Screens.GameScreen.Games.GameDraty {

    public class Tutorial : MonoBehaviour
    {
        
        [SerializeField]
        private GameObject[] TutorialSteps;

        /// <summary>
        /// One flag per entry of TutorialSteps. TriggerStep sets it, so a step is shown only once
        /// per Reset.
        /// </summary>
        private bool[] stepsTriggered;

        void Start()
        {
            Reset();
        }

        public void Init()
        {
            gameObject.SetActive(true);

            // init window size
            var canvas = GameController.Instance.Gui.GetComponentInParent<Canvas>();
            OnResize(((RectTransform) canvas.transform).sizeDelta);
        }

        public void Reset()
        {
            CloseAllSteps();
            
            stepsTriggered = new bool[TutorialSteps.Length];

            for (var i = 0; i < stepsTriggered.Length; i++)
            {
                stepsTriggered[i] = false;
            }
        }

        public void TriggerStep(int step)
        {
            // A step that was already shown is ignored. The step must be a valid index into
            // TutorialSteps.
            if (stepsTriggered[step])
                return;

            // Hides whatever step is open, so only the requested one stays visible.
            CloseAllSteps();
            TutorialSteps[step].gameObject.SetActive(true);
            stepsTriggered[step] = true;
        }

        public bool IsStepTriggered(int step)
        {
            return stepsTriggered[step];
        }

        public void CloseStep(int step)
        {
            CloseAllSteps();
            if (step == 3) // closing the 3rd step continues with the 4th step
            {
                GameController.Instance.TriggerTutorialStep(4);
            }
        }

        public void CloseAllSteps()
        {
            foreach (var step in TutorialSteps)
            {
                step.gameObject.SetActive(false);
            }
        }

        public void OnResize(Vector2 sizeDelta) {

            Debug.Log("On Resize " + sizeDelta);
            // Example: a 300x600 canvas gives min(300/360, 600/410) = min(0.833, 1.46) = 0.833, so
            // the panel is scaled uniformly to 0.833. Any size of at least 360x410 restores scale
            // 1.
            if (sizeDelta.x < 360 || sizeDelta.y < 410)
            {
                var ratio = System.Math.Min(sizeDelta.x / 360.0f, sizeDelta.y / 410.0f);
                ((RectTransform) transform).localScale = new Vector3(ratio, ratio, ratio);
                
            }
            else
            {
                ((RectTransform) transform).localScale = Vector3.one;
            }
        }
    }
}
