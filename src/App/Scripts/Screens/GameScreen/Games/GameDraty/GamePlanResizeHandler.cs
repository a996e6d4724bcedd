/*
 * Relays size changes from the ResizeListener on the same object: it first recalibrates the active
 * game plan's camera, then forwards the size delta to the tutorial if one exists and is active and
 * enabled.
 */
using UnityEngine;

using Game.Draty;
using Game.DratyGameDraty;

namespace App.Scripts.Screens.GameScreen.Games.GameDraty
{
    public class GamePlanResizeHandler : MonoBehaviour
    {
        private void Start()
        {
            // Start needs a ResizeListener on this object, or GetComponent returns null.
            ResizeListener resizeListener = GetComponent<ResizeListener>();
            resizeListener.setResizeHandler(new ResizeListener.OnResize(OnResize));
        }

        private void OnResize(Vector2 sizeDelta)
        {
            if (GamePlan.Active != null) {
                GamePlan.Active.CalibrateCamera();
            }

            if (Game.Draty.GameController.Instance != null &&
                    Game.Draty.GameController.Instance.Tutorial != null &&
                    Game.Draty.GameController.Instance.Tutorial.isActiveAndEnabled) {
                Game.Draty.GameController.Instance.Tutorial.OnResize(sizeDelta);
            }
        }
    }
}
