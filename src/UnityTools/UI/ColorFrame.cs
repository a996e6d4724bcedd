/*
 * Gives a SwipeFrame a solid background by adding an Image tinted with the given color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityTools.UI
{
    [SelectionBase]
    [RequireComponent(typeof(RectTransform))]
    public class ColorFrame : SwipeFrame
    {
        public void Init(Color color)
        {
            Image image = gameObject.AddComponent<Image>();
            image.color = color;
        }
    }
}
