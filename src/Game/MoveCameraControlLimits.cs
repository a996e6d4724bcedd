/*
 * Supplies bounds for MoveCameraControl: pan limits from its BoxCollider's world-space x and z
 * extents, and zoom distance limits set in the inspector.
 */
using UnityEngine;

namespace Game
{
    public class MoveCameraControlLimits : MonoBehaviour
    {
        /// <summary>
        /// Stays null when there is no BoxCollider, and panning is then unclamped.
        /// </summary>
        public Limit XLimit { get; private set; }

        public Limit ZLimit { get; private set; }

        [SerializeField]
        private float minDistance = 5f;

        [SerializeField]
        private float maxDistance = 100f;

        public float MinDistance
        {
            get
            {
                return minDistance;
            }
        }

        public float MaxDistance
        {
            get
            {
                return maxDistance;
            }
        }

        private void Awake()
        {
            // The bounds are read once here, so moving or resizing the collider later does not
            // change the limits.
            BoxCollider boxCollider = GetComponent<BoxCollider>();
            if (boxCollider == null)
            {
                return;
            }

            // Uses bounds.min and bounds.max, which are world-space, so a rotated box gives its
            // axis-aligned enclosing rectangle.
            XLimit = new Limit(boxCollider.bounds.min.x, boxCollider.bounds.max.x);
            ZLimit = new Limit(boxCollider.bounds.min.z, boxCollider.bounds.max.z);
        }
    }
}
