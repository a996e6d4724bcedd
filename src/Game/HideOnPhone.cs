/*
 * Deactivates its own game object on startup when App.Phone is true.
 */
using UnityEngine;

namespace Game
{
    public class HideOnPhone : MonoBehaviour
    {
        private void Awake()
        {
            if (App.Phone)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
