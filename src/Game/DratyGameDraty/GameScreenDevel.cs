/*
 * Every frame, sets this RectTransform's size delta to the screen's pixel width and height.
 */
using UnityEngine;

namespace Game.DratyGameDraty
{
    public class GameScreenDevel : MonoBehaviour {

        public void Update()
        {
            RectTransform rt = (RectTransform)gameObject.transform;
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
    }
}
