/*
 * Shows one stage of the GameKontejnment game. SetZemetreseni and SetVitr swap the title and both
 * texts and clear the progress label, while ProgressText and Value expose the label and the
 * slider.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class KontejnmentProgressPanel : MonoBehaviour
    {
        [SerializeField]
        Text title = null;

        [SerializeField]
        Text text1 = null;

        [SerializeField]
        Text text2 = null;

        [SerializeField]
        Slider slider = null;

        [SerializeField]
        Text progressText = null;

        public void SetZemetreseni()
        {
            title.text = "ZEMĚTŘESENÍ";
            text1.text = "Dosažená intenzita zemětřesení";
            text2.text = "Třes zařízením...";
            // Clears the label so the previous stage's reading is not shown until the caller sets
            // a new one.
            progressText.text = string.Empty;
        }

        public void SetVitr()
        {
            title.text = "VÍTR (ORKÁN)";
            text1.text = "Dosažená síla větru";
            text2.text = "Foukej do mikrofonu...";
            progressText.text = string.Empty;
        }

        public string ProgressText
        {
            get
            {
                return progressText.text;
            }

            set
            {
                progressText.text = value;
            }
        }

        public float Value
        {
            get
            {
                return slider.value;
            }

            // Clamps to 0..1 before writing, so 1.2 stores 1 and −0.1 stores 0.
            set
            {
                if (value > 1)
                {
                    slider.value = 1;
                }
                else if (value < 0)
                {
                    slider.value = 0;
                }
                else
                {
                    slider.value = value;
                }
            }
        }
    }
}
