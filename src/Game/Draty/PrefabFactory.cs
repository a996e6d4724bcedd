using UnityEngine;

namespace Game.Draty {
    public class PrefabFactory : MonoBehaviour
    {
        /// <summary>
        /// Prototype of the 110kV source of energy.
        /// </summary>
        [SerializeField]
        public Node NodeSource110kV;

        /// <summary>
        /// Prototype of the 0.4kV access point.
        /// </summary>
        [SerializeField]
        public Node NodeAccess04kV;

        /// <summary>
        /// Prototype of the 22kV access point.
        /// </summary>
        [SerializeField]
        public Node NodeAccess22kV;

        /// <summary>
        /// Prototype of the 110kV access point.
        /// </summary>
        [SerializeField]
        public Node NodeAccess110kV;

        /// <summary>
        /// Prototype of the 0.4kV end node.
        /// </summary>
        [SerializeField]
        public Node Node04kV;

        /// <summary>
        /// Prototype of the 22kV end node.
        /// </summary>
        [SerializeField]
        public Node Node22kV;

        /// <summary>
        /// Prototype of the 110kV end node.
        /// </summary>
        [SerializeField]
        public Node Node110kV;

        /// <summary>
        /// Prototype of the 0.4 kV end node switchable to 22kV transformator.
        /// </summary>
        [SerializeField]
        public Node NodeTransformator22to04kV;

        /// <summary>
        /// Prototype of the 22kV end node switchable to 110kV transformator.
        /// </summary>
        [SerializeField]
        public Node NodeTransformator110to22kV;

        /// <summary>
        /// Prototype of the 0.4kV line.
        /// </summary>
        [SerializeField]
        public Line Line04kV;

        /// <summary>
        /// Prototype of the 22kV line.
        /// </summary>
        [SerializeField]
        public Line Line22kV;

        /// <summary>
        /// Prototype of the 110kV line.
        /// </summary>
        [SerializeField]
        public Line Line110kV;

        /// <summary>
        /// Gets transformator based on current voltage level requirement.
        /// </summary>
        /// <param name="voltage">Required voltage.</param>
        /// <returns>Node prefab that is by transformator by switch to correct voltage level.</returns>
        public Node GetTransformatorPrefab(Voltage voltage)
        {
            return voltage == Voltage.kV110 ? NodeTransformator110to22kV : NodeTransformator22to04kV;
        }

        /// <summary>
        /// Creates a new instance of transformator prefab and spawns it to given location in a world.
        /// The transformator is hooked to current game plan, so it is completely destroyed when new game
        /// is played or leaving the game.
        /// </summary>
        /// <param name="point">Position of spawn.</param>
        /// <returns>New instance of transformator controller hooked under current game plan.</returns>
        public Node SpawnTransformatorAt(Vector3 point)
        {
            Voltage voltage = GameController.Instance.Gui.Voltage();
            var prefabNode = GetTransformatorPrefab(voltage);
            return Instantiate(prefabNode, point, Quaternion.identity, GamePlan.Active.transform);
        }

        /// <summary>
        /// Creates a new instance of end node prefab and spawns it to given location in a world.
        /// The end node is hooked to current game plan, so it is completely destroyed when new game
        /// is played or leaving the game.
        /// </summary>
        /// <param name="point">Position of spawn.</param>
        /// <returns>New instance of end node controller hooked under the current game plan.</returns>
        public Node SpawnNodeAt(Vector3 point)
        {
            Voltage voltage = GameController.Instance.Gui.Voltage();
            Node prefabNode = GetNodePrefab(voltage);
            return Instantiate(prefabNode, point, Quaternion.identity, GamePlan.Active.transform);
        }
        
        /// <summary>
        /// Gets node prefab based on desired level of voltage.
        /// </summary>
        /// <param name="voltage">Desired voltage level.</param>
        /// <returns>End node</returns>
        public Node GetNodePrefab(Voltage voltage)
        {
            switch (voltage)
            {
                case Voltage.kV04:
                    return Node04kV;
                case Voltage.kV22:
                    return Node22kV;
                case Voltage.kV110:
                    return Node110kV;
                default:
                    return Node22kV;
            }
        }

        /// <summary>
        /// Creates a new instance of line prefab and spawns it to given location in a world.
        /// The line is hooked to current game plan, so it is completely destroyed when new game
        /// is played or leaving the game.
        /// </summary>
        /// <param name="startPoint">Position of the start point of the line.</param>
        /// <returns>New instance of line control hooked under the current game plan.</returns>
        public Line SpawnLineAt(Vector3 startPoint)
        {
            Voltage voltage = GameController.Instance.Gui.Voltage();
            var prefabLine = GetLinePrefab(voltage);
            return Instantiate(prefabLine, startPoint, Quaternion.identity, GamePlan.Active.transform);
        }

        /// <summary>
        /// Get line prefab based on desired level of voltage.
        /// </summary>
        /// <param name="voltage">Desired voltage level</param>
        /// <returns>Line</returns>
        public Line GetLinePrefab(Voltage voltage)
        {
            switch (voltage)
            {
                case Voltage.kV04:
                    return Line04kV;
                case Voltage.kV22:
                    return Line22kV;
                case Voltage.kV110:
                    return Line110kV;
                default:
                    return Line22kV;
            }
        }
    }
}
