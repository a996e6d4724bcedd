/*
 * Exposes the title, text, progress label and slider of the turbine panel as properties that
 * GameTurbina updates.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class TurbinaProgressPanel : MonoBehaviour
    {
        [SerializeField]
        Text title = null;

        [SerializeField]
        Text text = null;

        [SerializeField]
        Text progressText = null;

        [SerializeField]
        Slider slider = null;

        public string Text
        {
            get
            {
                return text.text;
            }

            set
            {
                text.text = value;
            }
        }

        public string Title
        {
            get
            {
                return title.text;
            }

            set
            {
                title.text = value;
            }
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

            // Clamps to 0..1, so a value outside that range is stored as the nearest end.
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
