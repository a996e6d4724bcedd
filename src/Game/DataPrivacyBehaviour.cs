/*
 * Fetches the Unity Analytics data privacy page URL when OpenDataURL is called and opens it in the
 * system browser on success, or logs a warning with the failure reason.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace Game
{
    public class DataPrivacyBehaviour : MonoBehaviour
    {
        static void OnFailure(string reason)
        {
            Debug.LogWarning(string.Format("Failed to get data privacy page URL: {0}", reason));
        }

        void OnURLReceived(string url)
        {
            Application.OpenURL(url);
        }

        public void OpenDataURL()
        {
            DataPrivacy.FetchPrivacyUrl(OnURLReceived, OnFailure);
        }
    }
}
