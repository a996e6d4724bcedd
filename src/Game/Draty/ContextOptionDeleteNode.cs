using UnityEngine;

namespace Game.Draty {
    public class ContextOptionDeleteNode : ContextOption
    {
        void OnMouseDown()
        {
            Node.OnMouseDown();
        }


        private void OnMouseUp()
        {
            // reset camera
            GameDratyCamera.Instance.Active = true;
        }

        void OnMouseUpAsButton()
        {

            // due to changes in Unity 5.3 it is necessary to track whether mouse down event was
            // invoked on UI or in the game
            if (GameController.Instance.MouseController.MouseDownOnGui)
                return;

            Node.Remove();
        }
    }
}
