/*
 * Section heading whose Text setter hides the title when the value is empty, sets the text and
 * widens its own rect to fit the text plus padding.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class SectionTitle : MonoBehaviour
    {
        public Text titleText;
        private RectTransform rectTransform;

        public RectTransform RectTransform
        {
            get
            {
                if (rectTransform == null)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }

        public string Text
        {
            get
            {
                return titleText.text;
            }
            set
            {
                // A null or empty value deactivates the object, but the text is still assigned
                // below.
                gameObject.SetActive(!string.IsNullOrEmpty(value));
                titleText.text = value;
                // Forces the horizontal fit now, so the text width read on the next line is
                // already updated.
                titleText.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
                // Width is text width plus 30, e.g. 120 gives 150; height is kept.
                RectTransform.sizeDelta = new Vector2(titleText.GetComponent<RectTransform>().rect.width + 30f, RectTransform.sizeDelta.y);
            }
        }
    }
}
