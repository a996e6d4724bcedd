/*
 * Opens and closes a node's menu by toggling its GameObject. Hide only scales it to zero and
 * leaves it active, so IsOpened still reports true.
 */
using UnityEngine;

namespace Game.Draty {
    public class NodeContextMenu : MonoBehaviour
    {
        public void Close()
        {
            SetOpened(false);
        }

        public void Open()
        {
            SetOpened(true);
        }

        public void SetOpened(bool opened)
        {
            gameObject.SetActive(opened);
            // Undoes any Hide by restoring full scale on every open or close.
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        public void SwitchOpened()
        {
            gameObject.SetActive(!gameObject.activeSelf);
        }

        public bool IsOpened()
        {
            return gameObject.activeSelf;
        }

        /// <summary>
        /// Hide contextual menu completely, just scale it down to 0.
        /// </summary>
        public void Hide()
        {
            transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }
    }
}
