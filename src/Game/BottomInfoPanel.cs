/*
 * Shows a panel with a text message and an optional close button. Show activates it and grows it
 * to fit the text, and Hide or the close button deactivates it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityTools.UI;

namespace Game
{
    public class BottomInfoPanel : MonoBehaviour
    {
        [SerializeField]
        private Text infoText;
        [SerializeField]
        private GameObject closeButton;

        /// <summary>
        /// Each call sets the close button's state anew, so it stays hidden unless
        /// displayCloseButton is true this time.
        /// </summary>
        public void Show(string text, bool displayCloseButton = false)
        {
            this.gameObject.SetActive(true);
            infoText.text = text;

            // Forced layout update (v tomto pripade zvetseni rozmeru panelu pokud to text potrebuje)
            this.GetComponent<VerticalLayoutAlign>().UpdateLayout();

            // Zobrazeni zaviraciho tlacitka
            closeButton.SetActive(displayCloseButton);
        }

        public void CloseButtonClickHandler()
        {
            Hide();
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }
    }
}
