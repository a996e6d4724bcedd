using UnityEngine;

namespace UnityTools.TouchControls
{
    /// <summary>
    /// A position remembered at a time.
    /// </summary>
    public struct TimePosition
    {
        public bool valid;
        public float time;
        public Vector3 position;
    }
}
