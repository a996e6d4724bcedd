using UnityEngine;

namespace Game.Draty {
    /// <summary>
    /// Line menu option for contextual menu, triggers draw line behaviour in the game. Allows player
    /// to start drawing line by holding mouse down over this option and than drag the mouse out of
    /// the contextual menu.
    /// </summary>
    public class ContextOptionDrawLine : ContextOption
    {
        [SerializeField]
        public Voltage voltage;

        void OnMouseDown()
        {
            Node.OnMouseDown();
        }

        void OnMouseDrag()
        {
            // due to changes in Unity 5.3 it is necessary to track whether mouse down event was
            // invoked on UI or in the game
            if (GameController.Instance.MouseController.MouseDownOnGui)
                return;

            if (GameController.Instance.MouseController.IsStillClick())
                return;
            
            // player started dragging --> draw line
            GameController.Instance.Gui.SwitchDragMode(GamePlan.DragMode.LINE);
            Node.DrawLine(voltage);

        }
        
        void OnMouseUp()
        {
            GameDratyCamera.Instance.Active = true;

            // due to changes in Unity 5.3 it is necessary to track whether mouse down event was
            // invoked on UI or in the game
            if (GameController.Instance.MouseController.MouseDownOnGui)
                return;

            if (GameController.Instance.MouseController.IsStillClick())
            {
            
            }
            else
            {
                Node.EndDrawLine();
            }
        }

    }
}
