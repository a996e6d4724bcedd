/*
 * Holds the label, text and voltage for a clickable scene object, and opens the info panel with
 * them on a click that did not start over the GUI.
 */
using UnityEngine;
using Game.DratyGameDraty;
using UnityEngine.EventSystems;

namespace Game.Draty
{
    public class InfoPanelData : MonoBehaviour
    {
        [SerializeField]
        public string Label;
        [SerializeField]
        public string Text;
        [SerializeField]
        public Voltage Voltage;

        void OnMouseDown() {
            GameController.Instance.MouseController.RecordMouseDown();
		}

		void OnMouseUpAsButton() {
            if (!GameController.Instance.MouseController.MouseDownOnGui)
            {
                GameController.Instance.Gui.OpenInfoPanel(this);
            }
		}
    }
}
