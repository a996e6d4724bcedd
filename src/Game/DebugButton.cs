/*
 * Hidden debug gesture on a UI element: a run of quick clicks opens DebugPanel and shows an FPS
 * label. Awake hides the label, and Update counts frames only while the label is active. The label
 * is refreshed roughly once per second with the count from the previous window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game
{
    public class DebugButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private DebugPanel debugPanel;

        [SerializeField]
        private Text fpsText;

        private int clickCount;

        private float lastClickTime;

        private int fps;

        private float time;

        public void OnPointerClick(PointerEventData eventData)
        {
            // realtimeSinceStartup ignores Time.timeScale, so the gesture still works while the
            // game is paused.
            float dif = Time.realtimeSinceStartup - this.lastClickTime;
            if (dif < 0.5f)
            {
                this.clickCount += 1;
            }
            else
            {
                this.clickCount = 0;
            }

            this.lastClickTime = Time.realtimeSinceStartup;

            // Trace: after a long gap the clicks give counts 0,1,2,3,4,5, so the panel opens on
            // the sixth click when each follows the previous one within 0.5 s. The reset means the
            // next opening needs a fresh run.
            if (this.clickCount == 5)
            {
                this.OpenDebugPanel();
                this.clickCount = 0;
            }
        }

        private void OpenDebugPanel()
        {
            this.fpsText.gameObject.SetActive(true);
            this.debugPanel.gameObject.SetActive(true);
        }

        private void Awake()
        {
            this.fpsText.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (this.fpsText.gameObject.activeSelf)
            {               
                this.time += Time.deltaTime;
                // fps is zeroed before the increment below, so the frame that crosses the
                // one-second mark counts toward the next window.
                if (this.time >= 1)
                {
                    this.fpsText.text = this.fps.ToString();
                    this.time = 0;
                    this.fps = 0;
                }

                this.fps++;
            }
        }
    }
}
