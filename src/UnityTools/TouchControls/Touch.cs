using UnityEngine;

namespace UnityTools.TouchControls
{
    /// <summary>
    /// One touch (or the mouse acting as a touch) with the raycast hit of the touched object.
    /// </summary>
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
        public RaycastHit raycastHit;
    }
}
