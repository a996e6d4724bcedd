using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Draty
{
    /// <summary>
    /// Logic of one node in the electric network. The node can be source of electricity, end or a node
    /// or a transformator. Transformators begins as an end node and can be switched by the player into
    /// a transformator.
    /// </summary>
    public class Node : MonoBehaviour
    {
        /// <summary>
        /// Description of the node, used by the graphic artist to set localized (translated) description.
        /// </summary>
        [SerializeField] public String Description;

        /// <summary>
        /// Price of the node, the final price of the network is computed as the sum of the prices of
        /// all the nodes.
        /// </summary>
        [SerializeField] public int Price;

        /// <summary>
        /// Indicator if node can be moved around by the player, for example source nodes cannot be moved.
        /// </summary>
        [SerializeField] public bool Moveable;

        /// <summary>
        /// Indicator if node can be removed by the player. Base source nodes cannot be removed.
        /// </summary>
        [SerializeField] public bool Removeable;

        /// <summary>
        /// Indicator if end node can be switched into transformator.
        /// </summary>
        [SerializeField] public bool SwitchableToTransformator;

        /// <summary>
        /// Indicator that node is an access point for the customer.
        /// </summary>
        [SerializeField] public bool AccessPoint;
        
        /// <summary>
        /// Indicator if node can be used as a branch point for a new line.
        /// </summary>
        [SerializeField] public bool Branchable;
        
        /// <summary>
        /// Indicator that node is a source of electricity.
        /// </summary>
        [SerializeField] public bool PowerSource;

        /// <summary>
        /// Splitter of independent branches, every following access point after this node is independent
        /// from all mandatory access points up this path. The game is Lost if this node is not connected to
        /// any electricity source.
        /// </summary>
        [SerializeField] public bool IndependentBranchSplitter;

        /// <summary>
        /// Cannot be the last node in the connection - if this kind of node is the last node in a path, the
        /// path is considered to be non valid.
        /// </summary>
        [SerializeField] public bool RequiresIndependentBranch;

        /// <summary>
        /// Defines voltage for all lines connected to this node. Voltage can be changed by switching the transformator's 
        /// transformer.
        /// </summary>
        [SerializeField] public Voltage Voltage;
        
        private Vector3 nodeOriginalPosition;       // original position of the node, used when move action leads to invalid path -> node is reset to original place

        /// <summary>
        /// Is this node a transformator? transformators can be switched to change a voltage.
        /// </summary>
        public bool IsTransformator
        {
            get { return Voltage == Voltage.kV04to22 || Voltage == Voltage.kV22to110; }
        }

        private bool moving;                        // true while node is being moved around by the player

        /// <summary>
        /// Lines connected to this node.
        /// </summary>
        public List<Line> Connections { get; private set; }

        private NodeContextMenu contextMenu;        // contextual menu of this node, can be null if node is created by player (transformator)

        /// <summary>
        /// True if this node is connected to one of the source nodes, otherwise false.
        /// </summary>
        public bool ConnectedToSource { get; set; }

        /// <summary>
        /// Sum of all the connections to this node from the source of electricity, result is in kilometers.
        /// </summary>
        public float LineDistanceKm { get; set; }

        void Awake()
        {
            Connections = new List<Line>();
            nodeOriginalPosition = transform.position;
            ConnectedToSource = false;
            LineDistanceKm = 0.0f;
            contextMenu = gameObject.GetComponentInChildren<NodeContextMenu>();
            if (contextMenu != null)
            {
                // hide the menu on start
                CloseContextMenu();
            }
        }

        void Start()
        {
            if (App.Mobile)
            {
                // mobile devices have higher touch area because of touch imprecision
                gameObject.GetComponent<BoxCollider>().size = new Vector3(1.7f, 1.7f, 1.0f);
            }
        }

        /// <summary>
        /// Tests if the node can be part of the path that is currently drawn.
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public bool IsValidTarget(Line line)
        {
            // already connected to something so no new connectivity possible if the node is not branchable
            if (!Branchable && Connections.Count >= 1 && !RequiresIndependentBranch)
                return false;

            switch (line.Voltage)       // voltage of the current path that is being drawn
            {
                case Voltage.kV04:
                    return Voltage == Voltage.kV04 || Voltage == Voltage.kV04to22;
                case Voltage.kV22:
                    return Voltage == Voltage.kV22 || Voltage == Voltage.kV04to22 || Voltage == Voltage.kV22to110;
                case Voltage.kV110:
                    return Voltage == Voltage.kV110 || Voltage == Voltage.kV22to110;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Remove this node from the scene. Node cannot be hard removed, all the connections has to removed first.
        /// </summary>
        public void Remove()
        {
            // all connections has to be removed first
            while (Connections.Count > 0)
            {
                Connections.Last().Remove();
            }

            // remove from network
            GamePlan.Active.Network.RemoveNode(this);

            // remove from scene
            Destroy(gameObject);
        }

        /// <summary>
        /// Replaces this end node with transformator.
        /// </summary>
        public void ReplaceWithTransformator()
        {
            if (Voltage == Voltage.kV04to22 || Voltage == Voltage.kV22to110)
                return;      // is already transformator

            // select the correct voltage for this node before transform
            GameController.Instance.Gui.SwitchVoltage(Voltage);

            // get the transformator prefab and position it
            var node = GamePlan.Active.PrefabFactory.SpawnTransformatorAt(transform.position);
            
            ReplaceWithNode(node);

            if (node.Voltage == Voltage.kV22to110)
            {
                GameController.Instance.TriggerTutorialStep(2);
            }
            else
            {
                GameController.Instance.TriggerTutorialStep(6);
            }
        }

        /// <summary>
        /// Replaces this node with the new node.
        /// </summary>
        /// <param name="node">New node that will replace this node.</param>
        private void ReplaceWithNode(Node node)
        {
            // while there is any connection reconnect them to the new node
            while (Connections.Count > 0)
            {
                Line line = Connections.First();

                // move connection to the new node
                node.Connections.Add(line);
                Connections.Remove(line);

                // edit the anchor of the line
                if (line.StartPoint == this)
                {
                    line.StartPoint = node;
                }
                else if (line.EndPoint == this)
                {
                    line.EndPoint = node;
                }

                line.UpdateNodePosition(node);
            }

            GamePlan.Active.Network.AddNode(node);

            if (IsContextMenuOpened())
            {
                // show the contextual menu of the new node
                node.OpenContextMenu();
            }

            // remove this node so it does not appear in the connections
            Remove();
        }

        /// <summary>
        /// Draw a line from this node. This method is called when player holds mouse down and drags the mouse
        /// to start drawing line. 
        /// 
        /// We call this method repeatedly during drag.
        /// </summary>
        /// <param name="voltage">Force a voltage level change to this voltage.</param>
        public void DrawLine(Voltage? voltage = null)
        {
            if (voltage.HasValue)
            {
                // voltage could be specified if player started dragging a line through existing node
                // as a starting point
                GameController.Instance.Gui.SwitchVoltage(voltage.HasValue ? voltage.Value : Voltage.kV04);
            }

            if (!GamePlan.Active.DrawingLine)
            {
                // begin only for transformators for nodes with empty connection, in other cases prohibit
                // empty nodes (source nodes, nodes connected via a switch to transformator)
                if (Branchable || RequiresIndependentBranch || (!Branchable && Connections.Count < 1))
                {
                    if (contextMenu != null)
                    {
                        // hide the menu when line is started
                        contextMenu.Hide();
                    }
                    GamePlan.Active.StartDrawLine(this);
                }
            }
            else
            {
                if (GamePlan.Active.ActiveTargetNode != null)
                {
                    GamePlan.Active.LineBeingDrawn.PointTo(GamePlan.Active.ActiveTargetNode.transform.position);
                }
                else
                {
                    GamePlan.Active.LineBeingDrawn.PointTo(GamePlan.Active.CurrentMouseHitPoint());
                }
            }
        }

        /// <summary>
        /// Finish drawing the line that is being called from this node.
        /// </summary>
        public void EndDrawLine()
        {
            if (GamePlan.Active.DrawingLine)
            {
                CloseContextMenu();

                if (GamePlan.Active.LineBeingDrawn.ValidPath)
                {
                    if (GamePlan.Active.ActiveTargetNode != null)
                    {
                        // have current valid target, validate it as target to connect with node that is being dragged
                        if (GamePlan.Active.ActiveTargetNode.IsValidTarget(GamePlan.Active.LineBeingDrawn) &&
                            !GamePlan.Active.Network.ConnectionExists(this, GamePlan.Active.ActiveTargetNode))
                        {
                            // current node is valid target, end the line here
                            GamePlan.Active.EndDrawLine(GamePlan.Active.ActiveTargetNode);
                        }
                        else
                        {
                            // does not have a valid target, cancel drawing the line
                            GamePlan.Active.CancelDrawLine();
                        }
                    }
                    else
                    {
                        // does not have current node target, create new end node where the mouse is
                        var newNode = GamePlan.Active.PrefabFactory.SpawnNodeAt(GamePlan.Active.CurrentMouseHitPoint());
                        GamePlan.Active.EndDrawLine(newNode);
                    }
                }
                else
                {
                    // cancel the operation if the path is not valid
                    GamePlan.Active.CancelDrawLine();
                }
            }
        }

        /// <summary>
        /// Opens the contextual menu for this node. Contextual menu can be nodes or current gui in case
        /// player opens menu for an empty node.
        /// </summary>
        public void OpenContextMenu()
        {
            if (GamePlan.Active != null)
            {
                // close on all others
                GamePlan.Active.Network.CloseAllNodeContextMenus();
            }

            if (contextMenu != null)
            {
                // has own contextual menu
                contextMenu.Open();
            }
            else
            {
                GameController.Instance.Gui.OpenNodeContextMenu(this);
            }
        }
        
        /// <summary>
        /// Closes contextual menu for this node.
        /// </summary>
        public void CloseContextMenu()
        {
            if (contextMenu != null)
            {
                // has own contextual menu that will close
                contextMenu.Close();
            }
        }
        
        /// <summary>
        /// Toggles appearance of the contextual menu for this node - close if opened, open if closed.
        /// </summary>
        public void ToggleContextMenu()
        {
            if (IsContextMenuOpened())
            {
                CloseContextMenu();
            }
            else
            {
                OpenContextMenu();
            }
        }

        /// <summary>
        /// Tests if this node contextual menu is already opened.
        /// </summary>
        /// <returns>True if this node contextual menu is opened, otherwise false.</returns>
        public bool IsContextMenuOpened()
        {
            return contextMenu != null && contextMenu.IsOpened();
        }

        public void OnMouseDown()
        {
            GameController.Instance.MouseController.RecordMouseDown();

            GameDratyCamera.Instance.Active = false;

            nodeOriginalPosition = transform.position;
        }

        public void OnMouseDrag()
        {
            // due to changes in Unity 5.3 it is necessary to track whether mouse down event was
            // invoked on UI or in the game
            if (GameController.Instance.MouseController.MouseDownOnGui)
                return;

            if (GameController.Instance.MouseController.IsStillClick())
                return;

            if (Moveable)
            {
                // switch to move force mode even if mouse is moving above another node
                GameController.Instance.Gui.SwitchDragMode(GamePlan.DragMode.MOVE);
                moving = true;
            }
        }

        public void OnMouseUp()
        {
            GameDratyCamera.Instance.Active = true;

            // due to changes in Unity 5.3 it is necessary to track whether mouse down event was
            // invoked on UI or in the game
            if (GameController.Instance.MouseController.MouseDownOnGui)
                return;

            if (GameController.Instance.MouseController.IsStillClick() && !moving)
            {
                // is not a drag so just toggle the contextual menu
                ToggleContextMenu();
            }
            else if (GameController.Instance.Gui.IsDragModeMove())
            {
                if (Moveable)
                {
                    GameDratyCamera.Instance.Active = true;
                    moving = false;
                    if (!ValidatePathsOfConnections())
                    {
                        // with invalid connections cancel the change - put the node to its original positions                        
                        ResetToOriginalPosition();
                    }
                    GamePlan.Active.Network.ComputeConnections();
                    GameController.Instance.Gui.UpdateConnectedAccessPoints();
                    GameController.Instance.Gui.SwitchDragMode(GamePlan.DragMode.LINE);
                }
            }
            else
            {
                // this is drawing the line state
                EndDrawLine();
            }
        }

        void OnMouseOver()
        {
            GamePlan.Active.ActiveTargetNode = this;
        }

        void OnMouseExit()
        {
            // if the mouse is leaving this node and this node is still active target, then forget
            // that destination, otherwise do not reset the active target, because mouse is moving
            // above another node at this moment
            if (GamePlan.Active.ActiveTargetNode == this)
            {
                GamePlan.Active.ActiveTargetNode = null;
            }
        }

        void Update()
        {
            if (moving)
            {
                var newPosition = GamePlan.Active.CurrentMouseHitPoint();

                // move the node to follow mouse
                transform.position = newPosition;

                // move the connections to follow the node
                foreach (var line in Connections)
                {
                    line.UpdateNodePosition(this);
                }
                GameController.Instance.Gui.UpdateNetworkPrice();
            }
        }

        /// <summary>
        /// Test all the paths that start from this node.
        /// </summary>
        /// <returns></returns>
        private bool ValidatePathsOfConnections()
        {
            foreach (var line in Connections)
            {
                line.ValidatePath();
                if (!line.ValidPath)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets position of the node and it's connections the position before
        /// it has being moved with mouse drag.
        /// </summary>
        private void ResetToOriginalPosition()
        {
            // reset node to it's original position
            transform.position = nodeOriginalPosition;

            // reset connections accordingly
            foreach (var line in Connections)
            {
                line.UpdateNodePosition(this);
            }
            GameController.Instance.Gui.UpdateNetworkPrice();
        }
    }
}
