/*
 * Tracks which colliders tagged LineObstacle currently overlap this object's trigger. Any entry in
 * the list counts as a collision.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Draty {
    public class LineObstacleDetector : MonoBehaviour {
        private List<Collider> lineObstacles = new List<Collider>();
	
        public bool InCollisionWithLineObstacle {
            get {
                return lineObstacles.Count > 0;
            }
        }

        protected void OnTriggerEnter(Collider other) {
            // The Contains check stops a collider from being counted twice on repeated enters.
            if (other.CompareTag("LineObstacle") && !lineObstacles.Contains(other))
            {
                lineObstacles.Add(other);
            }
        }

        protected void OnTriggerExit(Collider other) {
            if (other.CompareTag("LineObstacle"))
            {
                lineObstacles.Remove(other);
            }
        }
    }
}
