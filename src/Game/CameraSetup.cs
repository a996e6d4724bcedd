/*
 * Holds per-object camera and content settings edited in the Unity inspector. The class has no
 * behaviour of its own: it only stores title, description, scene and content identifiers, camera
 * transforms, and the move, zoom and angle values.
 */
using UnityEngine;

namespace Game
{
    public class CameraSetup : MonoBehaviour
    {
        public string title;

        public string description;

        public bool showDescriptionOnly;

        public string detailSceneName;

        public string contentId;

        public string gameName;

        public Transform cameraTarget;

        public Transform cameraPosition;

        public float targetMoveUpLimit;

        public float targetMoveDownLimit;

        public float zoomIn = 5f;

        public float zoomOut = 5f;

        public float degreesUp = 60f;

        public float degreesDown = 10f;

        /// <summary>
        /// Left and right default to -1, unlike up and down; nothing in this class interprets
        /// either value.
        /// </summary>
        public float degreesLeft = -1f;

        public float degreesRight = -1f;

        public bool useMoveCamera;
    }
}
