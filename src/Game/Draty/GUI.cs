/*
 * Connects the scene's UI widgets (drag-mode and voltage toggles, price, access-point and time
 * labels, finish button) to the running game. Start finds the node menu, line menu and info panel
 * in the scene, hides them, and collapses the drag-mode and voltage groups to zero scale. Other
 * game code reads the toggles through Voltage and DragMode, sets them through SwitchVoltage and
 * SwitchDragMode, and pushes label refreshes through the Update* methods. Each Open* method calls
 * CloseMenus first, so at most one of the three panels is visible at a time.
 * GameController.Instance and GamePlan.Active must exist before these methods run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

namespace Game.Draty
{
	public class GUI : MonoBehaviour {
		
        [SerializeField]
		private ToggleGroup dragMode;

        [SerializeField]
        private Toggle dragModeLine;

        [SerializeField]
        private Toggle dragModeMove;

        [SerializeField]
        private ToggleGroup voltage;

        [SerializeField]
        private Toggle voltage04kV;

        [SerializeField]
        private Toggle voltage22kV;

        [SerializeField]
        private Toggle voltage110kV;

        [SerializeField]
        private Text ConnectedAccessPoints;

		[SerializeField]
        private Text TotalPrice;

        [SerializeField]
        private Text Time;

        [SerializeField]
        private Button FinishGameBtn;

        private ContextMenuNode nodeMenu;

        private ContextMenuLine lineMenu;

        private InfoPanel infoPanel;

		void Start () {
            nodeMenu = FindObjectOfType<ContextMenuNode>();
            lineMenu = FindObjectOfType<ContextMenuLine>();
            infoPanel = FindObjectOfType<InfoPanel>();
            CloseMenus();
            HideNetworkControllers();
        }

        void Update () {
            System.TimeSpan gameTime = GameController.Instance.GameTime;
            // TimeSpan.Minutes is only the minutes part, so hours are dropped: 1h 5m 7s shows as
            // "5:07".
            Time.text = string.Format("{0}:{1:00}", gameTime.Minutes, gameTime.Seconds);
        }
        
        /// <summary>
        /// Falls through to kV110 whenever neither of the first two toggles is on, even if no
        /// toggle is on.
        /// </summary>
        public Voltage Voltage()
        {
            if (voltage04kV.isOn) return Game.Draty.Voltage.kV04;
            if (voltage22kV.isOn) return Game.Draty.Voltage.kV22;

            return Game.Draty.Voltage.kV110;
        }

        public void SwitchVoltage(Voltage voltage)
        {
            switch (voltage)
            {
                case Game.Draty.Voltage.kV04:
                    voltage04kV.isOn = true;
                    break;
                case Game.Draty.Voltage.kV22:
                    voltage22kV.isOn = true;
                    break;
                case Game.Draty.Voltage.kV110:
                    voltage110kV.isOn = true;
                    break;
                // For a two-level value the current choice is kept if it is one of the pair, and
                // is moved to kV22 otherwise: a current kV110 with kV04to22 becomes kV22, while a
                // current kV04 stays.
                case Game.Draty.Voltage.kV04to22:
                    if (Voltage() == Game.Draty.Voltage.kV110)
                        voltage22kV.isOn = true;
                    break;
                case Game.Draty.Voltage.kV22to110:
                    if (Voltage() == Game.Draty.Voltage.kV04)
                        voltage22kV.isOn = true;
                    break;
            }
        }

        public GamePlan.DragMode DragMode()
        {
            if (dragModeLine.isOn)
                return GamePlan.DragMode.LINE;

            return GamePlan.DragMode.MOVE;
        }

        public bool IsDragModeLine()
        {
            return dragModeLine.isOn;
        }

        public bool IsDragModeMove()
        {
            return dragModeMove.isOn;
        }

        /// <summary>
        /// The group stays at the zero scale set in Start, so activating it here does not make it
        /// visible.
        /// </summary>
        public void DragModeChangeHandler()
        {
            voltage.gameObject.SetActive(IsDragModeLine());
        }

        public void SwitchDragMode(GamePlan.DragMode dragMode)
        {
            if (dragMode == GamePlan.DragMode.LINE)
                dragModeLine.isOn = true;
            else
                dragModeMove.isOn = true;
        }

        public void OpenNodeContextMenu(Node node)
        {
            CloseMenus();
            nodeMenu.Node = node;
            nodeMenu.gameObject.SetActive(true);
        }

        public void OpenLineContextMenu(Line line)
        {
            CloseMenus();
            lineMenu.Line = line;
            lineMenu.gameObject.SetActive(true);
        }

        public void CloseMenus()
        {
            nodeMenu.gameObject.SetActive(false);
            lineMenu.gameObject.SetActive(false);
            infoPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// "#,##0" rounds to a whole number with group separators in that culture's style, so
        /// 1234567.6 shows as 1,234,568 with the culture's separator in place of the comma.
        /// </summary>
        public void UpdateNetworkPrice()
        {
            float totalPrice = GamePlan.Active.Network.TotalPrice();
            TotalPrice.text =totalPrice.ToString("#,##0", new CultureInfo("cs-CZ"));
        }
        
        public void UpdateConnectedAccessPoints()
        {
            int totalAccessPoints = GamePlan.Active.Network.TotalAccessPoints;
            int totalConnectedAccessPoints = GamePlan.Active.Network.ConnectedAccessPoints;
            ConnectedAccessPoints.text = string.Format("{0}/{1}", totalConnectedAccessPoints, totalAccessPoints);
            // Shown only once every access point is connected: 3/3 shows it and 2/3 hides it; with
            // zero access points, 0 >= 0 shows it at once.
            FinishGameBtn.gameObject.SetActive(totalConnectedAccessPoints >= totalAccessPoints);
        }

        public void HowToPlayBtnHandler()
        {
            GameController.Instance.OpenHowToPlay(true);
        }
        
        /// <summary>
        /// Reads the price and elapsed time at the moment of the click and passes them with the
        /// plan id to the top-score screen.
        /// </summary>
        public void FinishGameBtnHandler()
        {
            float totalPrice = GamePlan.Active.Network.TotalPrice();
            System.TimeSpan gameTime = GameController.Instance.GameTime;
            GameController.Instance.OpenTopScore(GamePlan.Active.GamePlanId, totalPrice, gameTime);
        }

        public void OpenInfoPanel(InfoPanelData infoPanelData)
        {
            // CloseMenus also hides the info panel, so it is filled and reactivated afterwards.
            CloseMenus();
            infoPanel.InfoPanelData = infoPanelData;
            infoPanel.gameObject.SetActive(true);

            // The tutorial moves to step 5 only if step 4 has already been triggered.
            if(GameController.Instance.Tutorial.IsStepTriggered(4)){
                GameController.Instance.TriggerTutorialStep(5);
            }
        }

        /// <summary>
        /// Zero scale hides the groups while they stay active, so their toggles keep their state
        /// and Voltage and DragMode still read them.
        /// </summary>
        private void HideNetworkControllers()
        {
            dragMode.transform.localScale = new Vector3(0, 0, 0);
            voltage.transform.localScale = new Vector3(0, 0, 0);
        }
    }
}
