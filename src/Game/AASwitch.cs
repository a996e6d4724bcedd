/*
 * Toggles the project's anti-aliasing quality setting between 2x and off, and mirrors the current
 * value in a UI text label. The label is set once in Start and again after every toggle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class AASwitch : MonoBehaviour
    {
        public Text text;

        /// <summary>
        /// Any setting other than 2, such as 0, 4 or 8, becomes 2. So only a value of exactly 2
        /// turns anti-aliasing off.
        /// </summary>
        public void Switch()
        {
            if (QualitySettings.antiAliasing == 2)
            {
                QualitySettings.antiAliasing = 0;
            }
            else
            {
                QualitySettings.antiAliasing = 2;
            }
            UpdateText();
        }

        private void Start()
        {
            UpdateText();
        }

        /// <summary>
        /// Shows "off" for 0, otherwise the sample count with an "x", for example "2x".
        /// </summary>
        private void UpdateText()
        {
            if (QualitySettings.antiAliasing == 0)
            {
                text.text = "off";
            }
            else
            {
                text.text = QualitySettings.antiAliasing + "x";
            }
        }
    }
}
