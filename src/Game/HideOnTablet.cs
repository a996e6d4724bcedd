/*
 * Deactivates its own game object on startup when App.Mobile is true and App.Phone is false.
 */
using UnityEngine;

namespace Game
{
    public class HideOnTablet : MonoBehaviour
    {
        private void Awake()
        {
            if (App.Mobile && !App.Phone)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
