/*
 * Runs one playable board. Init makes it the static Active plan, builds and loads a new Network,
 * finds the PrefabFactory and fits the camera bounds to the board's BoxCollider; Release undoes
 * this and resets the camera. Drawing a line follows a fixed order: StartDrawLine spawns a line
 * from a node and turns camera control off, and then exactly one of EndDrawLine or CancelDrawLine
 * must follow, each of which clears LineBeingDrawn and turns the camera back on. In line drag
 * mode, a still click on empty board spawns a transformer node where the mouse ray meets
 * BasePlane.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace Game.Draty {
    public class GamePlan : MonoBehaviour, IBackable {
        [SerializeField]
        private string gamePlanId;
        [SerializeField]
        private bool tutorial;

        public float unitToKm;
        [SerializeField]
        private float minCameraDistance = 150;

        /// <summary>
        /// Passed to the camera as its top offset during calibration.
        /// </summary>
        private float topStripOffset = 45;

        /// <summary>
        /// Static, so there is one active plan at a time; Init sets it and Release clears it.
        /// </summary>
        public static GamePlan Active {
            get;
            set;
        }

        public bool DrawingLine {
            get;
            private set;
        }

        public Line LineBeingDrawn {
            get;
            private set;
        }

        public Node ActiveTargetNode {
            get;
            set;
        }

        public Network Network {
            get;
            set;
        }

        public PrefabFactory PrefabFactory {
            get;
            private set;
        }

        public string GamePlanId {
            get {
                return gamePlanId;
            }
            set {
                gamePlanId = value;
            }
        }

        public Plane BasePlane {
            get;
            private set;
        }

        public bool Tutorial {
            get {
                return tutorial;
            }
        }

        public void Init()
        {
            // Active is set before the Network is created and loaded.
            GameDratyCamera.Instance.Active = true;
            Active = this;
            gameObject.SetActive(true);

            this.DrawingLine = false;
            this.LineBeingDrawn = null;

            Network = new Network();
            Network.LoadGamePlan();
            Network.OpenSourceContextMenu();

            PrefabFactory = FindObjectOfType<PrefabFactory>();

            CalibrateCamera();
            GameDratyCamera.Instance.SetPosition(new Vector2(10000, 10000));
        }

        public void CalibrateCamera()
        {
            GameDratyCamera.Instance.SetTopOffset(topStripOffset);
            GameDratyCamera.Instance.SetCalibrationBounds(minCameraDistance, MinPos(), MaxPos(), GameController.Instance.Gui.GetComponentInParent<Canvas>());
        }

        /// <summary>
        /// Computed from the collider's size alone, centred on the transform position: size (2000,
        /// 1000) at (0, 0) gives (-1000, -500) here and (1000, 500) from MaxPos.
        /// </summary>
        private Vector2 MinPos()
        {
            BoxCollider boardCollider = GetComponent<BoxCollider>();
            return new Vector2((-boardCollider.size.x / 2) + gameObject.transform.position.x, (-boardCollider.size.y / 2) + gameObject.transform.position.y);
        }

        private Vector2 MaxPos()
        {
            BoxCollider boardCollider = GetComponent<BoxCollider>();
            return new Vector2((boardCollider.size.x / 2) + gameObject.transform.position.x,  (boardCollider.size.y / 2) + gameObject.transform.position.y);
        }

        public void Release()
        {
            // The null check lets Release run on a plan whose Init never ran.
            if (Network != null)
            {
                Network.CleanUp();
            }

            // Clears Active only if it still points to this plan, so releasing an older plan does
            // not unset a newer one.
            if (Active == this)
                Active = null;

            gameObject.SetActive(false);

            GameDratyCamera.Instance.ResetBounds();
            GameDratyCamera.Instance.ResetPosition();
            GameDratyCamera.Instance.Active = false;
        }

        public bool Back()
        {
            GameController.Instance.OpenMenu();
            return false;
        }

        public void StartDrawLine(Node startNode)
        {
            // The GUI voltage is made to match the start node: a two-level node keeps a compatible
            // current choice, as SwitchVoltage shows.
            GameController.Instance.Gui.SwitchVoltage(startNode.Voltage);
            GameDratyCamera.Instance.Active = false;
            
            DrawingLine = true;
            LineBeingDrawn = PrefabFactory.SpawnLineAt(startNode.transform.position);
            LineBeingDrawn.StartPoint = startNode;
            // The loose end starts at the current mouse point on BasePlane.
            LineBeingDrawn.PointTo(CurrentMouseHitPoint());
        }

        /// <summary>
        /// With no end node the line is still added to the Network, left open-ended.
        /// </summary>
        public void EndDrawLine(Node endNode=null) {
            
            Network.AddLine(LineBeingDrawn);
            
            if (endNode != null)
            {
                LineBeingDrawn.PointTo(endNode.transform.position);
                LineBeingDrawn.EndPoint = endNode;
                // Both end nodes record the line in their Connections so each end can find it.
                LineBeingDrawn.StartPoint.Connections.Add(LineBeingDrawn);
                LineBeingDrawn.EndPoint.Connections.Add(LineBeingDrawn);
                Network.AddNode(endNode);
                // For an access point the menu opens on the line's other end, the start node, when
                // GetNeighbourOf finds one; any other end node opens its own menu.
                if (endNode.AccessPoint)
                {
                    Node targetNode = LineBeingDrawn.GetNeighbourOf(endNode);
                    if (targetNode != null)
                    {
                        targetNode.OpenContextMenu();
                    }
                }
                else
                {
                    endNode.OpenContextMenu();
                }
            }
            DrawingLine = false;
            LineBeingDrawn = null;
            GameDratyCamera.Instance.Active = true;
            // Runs after every finished line, with or without an end node.
            GameController.Instance.TriggerTutorialStep(1);
        }

        /// <summary>
        /// LineBeingDrawn must be set, so this is valid only between StartDrawLine and an end call;
        /// otherwise Remove is called on null.
        /// </summary>
        public void CancelDrawLine()
        {
            DrawingLine = false;
            LineBeingDrawn.Remove();
            LineBeingDrawn = null;
            GameDratyCamera.Instance.Active = true;
        }

        public enum DragMode
        {
            LINE,
            MOVE
        }

        void Awake()
        {
            // A normal of (0, 0, -1) through the origin makes this the z = 0 plane used for all
            // mouse hits.
            this.BasePlane = new Plane(new Vector3(0, 0, -1), Vector3.zero);
        }

        void OnMouseDown()
        {
            GameController.Instance.MouseController.RecordMouseDown();
        }

        void OnMouseUp()
        {
            // A press that began on the GUI is ignored here, so clicks on panels do not place
            // nodes.
            if (GameController.Instance.MouseController.MouseDownOnGui) {
                return;
            }

            if (GameController.Instance.Gui.IsDragModeLine() && GameController.Instance.MouseController.IsStillClick())
            {
                // With a node menu open, a click only closes the menus; only the next click spawns
                // a node.
                if (Network.IsAnyNodeContextMenuOpened())
                {
                    Network.CloseAllNodeContextMenus();
                }
                else
                {
                    Node newNode = PrefabFactory.SpawnTransformatorAt(CurrentMouseHitPoint());
                    Network.AddNode(newNode);
                }
            }
        }

        public Vector3 MouseHitPoint(Vector3 mousePosition)
        {
            Ray mouseRay = Camera.main.ScreenPointToRay(mousePosition);
            float distance;
            // Uses the active plan's plane, not this instance's.
            Plane plane = Active.BasePlane;
            // The bool result is not checked; when the ray is parallel to the plane the distance
            // is 0 and the ray origin is returned.
            plane.Raycast(mouseRay, out distance);
            return mouseRay.origin + mouseRay.direction.normalized * distance;
        }

        public Vector3 CurrentMouseHitPoint()
        {
            return MouseHitPoint(Input.mousePosition);
        }
    }
}
