using UnityEngine;

namespace UnityTools.BSP
{
    /// <summary>
    /// Represents a point in the BSPTree.
    /// </summary>
    public class BSPPoint
    {
        /// <summary>
        /// Constructor for the BSPPoint class.
        /// </summary>
        /// <param name="position">The position of the point.</param>
        public BSPPoint(Vector2 position)
        {
            Position = position;
        }

        public Vector2 Position { get; set; }
    }
}
