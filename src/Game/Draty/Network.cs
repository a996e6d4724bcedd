using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Draty
{
    /// <summary>
    /// Model of the electric network containing all the nodes and lines of the network.
    /// </summary>
    public class Network
    {
        /// <summary>
        /// All nodes of the network. Include sources of electricity, transformators and end nodes (nodes that
        /// connects the buildings together).
        /// </summary>
        public List<Node> Nodes { get; private set; }

        /// <summary>
        /// All the lines in the network that connect all the nodes together.
        /// </summary>
        public List<Line> Lines { get; private set; }

        /// <summary>
        /// Total count of all access points that exist in the gameplan.
        /// </summary>
        public int TotalAccessPoints { get; private set; }

        /// <summary>
        /// Count of all connected access points.
        /// </summary>
        public int ConnectedAccessPoints { get; private set; }

        /// <summary>
        /// Loads existing gameplan. Takes all the nodes and lines and computes order of the nodes
        /// in the network. Calculates total price of the gameplan as well.
        /// </summary>
        public void LoadGamePlan()
        {
            Nodes = new List<Node>(Object.FindObjectsOfType<Node>());
            Lines = new List<Line>(Object.FindObjectsOfType<Line>());

            // calculates current network price and initializes GUI
            GameController.Instance.Gui.UpdateNetworkPrice();

            // compute total access points count
            TotalAccessPoints = 0;
            foreach (var node in Nodes)
            {
                if (node.AccessPoint)
                    TotalAccessPoints++;
            }

            // calculate all connections
            ComputeConnections();

            // update connected points in GUI
            GameController.Instance.Gui.UpdateConnectedAccessPoints();
        }

        /// <summary>
        /// Remove all nodes and lines except the source nodes. The used
        /// to reset the gameplan to initial state.
        /// </summary>
        public void CleanUp()
        {
            // remove all lines
            var linesToRemove = new List<Line>(Lines);
            foreach (var line in linesToRemove)
            {
                line.Remove();
            }

            // remove all nodes
            var nodesToRemove = new List<Node>(Nodes);
            foreach (var node in nodesToRemove)
            {
                if (!node.PowerSource && !node.AccessPoint)
                {
                    node.Remove();
                }
            }
        }

        /// <summary>
        /// Adds a new node into the network. Node must already be
        /// added to the Unity scene when calling this method. This method
        /// computes all the connections between nodes.
        /// </summary>
        /// <param name="node">Node to add. Node must exist in the Unity scene.</param>
        public void AddNode(Node node)
        {
            if (!Nodes.Contains(node))
                Nodes.Add(node);

            ComputeConnections();

            GameController.Instance.Gui.UpdateNetworkPrice();
            GameController.Instance.Gui.UpdateConnectedAccessPoints();

            if (node.AccessPoint && ConnectedAccessPoints > 0)
            {
                if (node.Voltage == Voltage.kV22)
                {
                    GameController.Instance.TriggerTutorialStep(3);
                }
                else if (node.Voltage == Voltage.kV04)
                {
                    GameController.Instance.TriggerTutorialStep(7);
                }
            }

            if (ConnectedAccessPoints == TotalAccessPoints)
            {
                GameController.Instance.TriggerTutorialStep(8);
            }
        }
        
        /// <summary>
        /// Removes the node from the network. Note, that this method just removes the node
        /// from the list of nodes in the network. It does not remove node itself from the scene.
        /// Method also computes all the connections between nodes again.
        /// </summary>
        /// <param name="node">Node to remove from the network.</param>
        public void RemoveNode(Node node)
        {
            Nodes.Remove(node);

            ComputeConnections();

            GameController.Instance.Gui.UpdateNetworkPrice();
            GameController.Instance.Gui.UpdateConnectedAccessPoints();
        }

        /// <summary>
        /// Adds new line to the network. Line must already be added in the Unity scene.
        /// </summary>
        /// <param name="line">Line to add to the network, must exist in the Unity scene.</param>
        public void AddLine(Line line)
        {
            if (!Lines.Contains(line))
                Lines.Add(line);

            ComputeConnections();

            GameController.Instance.Gui.UpdateNetworkPrice();
            GameController.Instance.Gui.UpdateConnectedAccessPoints();
        }

        /// <summary>
        /// Removes given line from the network. The line is not removed from the Unity scene.
        /// </summary>
        /// <param name="line">Line to remove from the network, will be not destroyed in the Unity scene.</param>
        public void RemoveLine(Line line)
        {
            Lines.Remove(line);

            ComputeConnections();

            GameController.Instance.Gui.UpdateNetworkPrice();
            GameController.Instance.Gui.UpdateConnectedAccessPoints();
        }

        /// <summary>
        /// Tests if there is existing connection between the two given nodes.
        /// </summary>
        /// <param name="node1">The source node of the connection.</param>
        /// <param name="node2">The target node of the connection.</param>
        /// <returns>True if there is existing connection between the two nodes, otherwise false.</returns>
        public bool ConnectionExists(Node node1, Node node2)
        {
            foreach (var line in node1.Connections)
            {
                if (line.EndPoint == node2)
                    return true;
            }
            foreach (var line in node2.Connections)
            {
                if (line.EndPoint == node1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Total price of the current gameplan.
        /// </summary>
        /// <returns>Price of the gameplan in CZK.</returns>
        public float TotalPrice()
        {
            float totalPrice = 0.0f;
            foreach (var line in Lines)
            {
                totalPrice += line.Price;
            }
            foreach (var node in Nodes)
            {
                totalPrice += node.Price;
            }
            return totalPrice;
        }

        /// <summary>
        /// Calculates connections between the nodes. Computes the shortest path from every source node. Method then
        /// iterates through all the nodes recursively from each source node and sets distance from that source to
        /// that node. The node can be connected to multiple sources of energy, but we keep only the shortest possible
        /// (fastest possible) source of energy to the node.
        ///
        /// This method computes current state of the gameplan, so it should be called after any structural change
        /// of the gameplan (after adding or removing node, after adding or removing line, after moving a node).
        /// </summary>
        public void ComputeConnections()
        {
            DijkstraConnections.ComputeConnections(Nodes);
            IndependentConnections.ComputeIndependentBranches(Nodes);

            // if any of the access point node is not connected to any source, game is lost,
            // for analytics info update count of connected access points
            ConnectedAccessPoints = 0;
            foreach (var node in Nodes)
            {
                if (node.AccessPoint && node.ConnectedToSource)
                    ConnectedAccessPoints++;
            }
        }

        /// <summary>
        /// Closes all the contextual menus of the nodes in the network.
        /// </summary>
        public void CloseAllNodeContextMenus()
        {
            foreach (var node in Nodes)
            {
                node.CloseContextMenu();
            }
        }

        /// <summary>
        /// Tests if any node contextual menu is opened.
        /// </summary>
        /// <returns>True if any node contextual menu is opened, otherwise false.</returns>
        public bool IsAnyNodeContextMenuOpened()
        {
            foreach (var node in Nodes)
            {
                if (node.IsContextMenuOpened())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Opens source node contextual menu. Used to simplify building of the first
        /// power line into the network.
        /// </summary>
        public void OpenSourceContextMenu()
        {
            foreach (var node in Nodes)
            {
                if (node.PowerSource)
                {
                    node.OpenContextMenu();
                    break;
                }
            }
        }
    }
}
