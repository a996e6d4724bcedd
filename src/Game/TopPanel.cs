/*
 * Top bar component that only exposes its RectTransform, looked up on first access and cached for
 * later calls.
 */
using UnityEngine;

namespace Game
{
    public class TopPanel : MonoBehaviour
    {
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
    }
}
