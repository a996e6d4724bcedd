/*
 * A panel that shows an InfoPanelData's label, text and voltage. A click anywhere on it closes all
 * menus through the GUI.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.DratyGameDraty;
using UnityEngine.EventSystems;

namespace Game.Draty
{
    public class InfoPanel : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private Text Label;
        [SerializeField]
        private Text Text;
        [SerializeField]
        private Text Voltage;

        private InfoPanelData infoPanelData;

        public InfoPanelData InfoPanelData
        {
            get
            {
                return this.infoPanelData;
            }
            // Assigning refreshes all three labels at once. Later edits to the data object do not
            // show until it is assigned again.
            set
            {
                this.infoPanelData = value;
                this.Label.text = infoPanelData.Label;
                this.Text.text = infoPanelData.Text;
                this.Voltage.text = VoltageStringValue(infoPanelData.Voltage);
            }
        }

        public void Close()
        {
            GameController.Instance.Gui.CloseMenus();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Close();
        }

        /// <summary>
        /// Uses a comma as the decimal separator. Any voltage without a case falls back to its enum
        /// name.
        /// </summary>
        private string VoltageStringValue(Voltage voltage)
        {
            switch (voltage)
            {
                case Game.Draty.Voltage.kV04:
                    return "0,4 kV";
                case Game.Draty.Voltage.kV22:
                    return "22 kV";
                case Game.Draty.Voltage.kV110:
                    return "110 kV";
                case Game.Draty.Voltage.kV04to22:
                    return "0,4/22 kV";
                case Game.Draty.Voltage.kV22to110:
                    return "22/110 kV";
            }

            return voltage.ToString();
        }
    }
}
