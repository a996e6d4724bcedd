/*
 * Shows roughly how many frames were rendered in each one-second window by writing the count to a
 * UI text label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class FPSCounter : MonoBehaviour
    {
        public Text text;

        private int fps;

        private float time;

        private void Update()
        {
            time += Time.deltaTime;

            // The time is reset to zero rather than reduced by one second, so any overshoot past
            // one second is dropped.
            if (time >= 1.0f)
            {
                text.text = fps.ToString();
                time = 0;
                fps = 0;
            }

            // Counted after the reset, so the frame that closes a window counts toward the next
            // one.
            fps++;
        }
    }
}
