/*
 * Toggle button that switches App between high and low quality. IsOn restyles the text and icon
 * only when the value changes: full opacity when on, 0.2 alpha when off. Awake sets the starting
 * state from anti-aliasing and hides the button on non-desktop builds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class QualitySwitchButton : MonoBehaviour
    {
        public Text text;
        public Image icon;
        /// <summary>
        /// Starts true, so an initial IsOn of true leaves the serialized colors untouched.
        /// </summary>
        private bool isOn = true;

        public void ClickHandler()
        {
            // The visual state flips before App applies the quality change.
            this.IsOn = !this.IsOn;
            if (this.IsOn)
            {
                App.Instance.SetHigQuality();
            }
            else
            {
                App.Instance.SetLowQuality();
            }
        }

        public bool IsOn
        {
            get
            {
                return this.isOn;
            }

            set
            {
                if (this.isOn != value)
                {
                    this.isOn = value;
                    if (this.isOn)
                    {
                        this.text.color = new Color(1, 1, 1, 1);
                        this.icon.color = new Color(1, 1, 1, 1);
                    }
                    else
                    {
                        this.text.color = new Color(1, 1, 1, 0.2f);
                        this.icon.color = new Color(1, 1, 1, 0.2f);
                    }
                }
            }
        }

        private void Awake()
        {
            // antiAliasing is the multisample count; 0 means anti-aliasing is off, so the button
            // starts in the off state.
            this.IsOn = QualitySettings.antiAliasing > 0;
            if (!App.Desktop)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
