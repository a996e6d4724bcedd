using UnityEngine;

namespace UnityTools.TouchControls
{
    /// <summary>
    /// State of a two finger pinch, sent with OnPinchStarted, OnPinch and OnPinchEnded.
    /// </summary>
    public struct Pinch
    {
        public Vector2 touch1WorldPosition;
        public Vector2 touch2WorldPosition;
        public float defaultDistance;
        public float currentDistance;
        public float deltaDistance;
        public float angle;
        public float deltaAngle;
        public Vector2 position;
        public Vector2 deltaPosition;
    }
}
