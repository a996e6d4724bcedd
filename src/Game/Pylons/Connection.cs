/*
 * Value type describing one cable span for ConnectionRenderer: endpoints, sag factor, sample
 * count, line material and width.
 */
using UnityEngine;

namespace Game.Pylons
{
    public struct Connection
    {
        public Vector3 StartPoint { get; set; }

        public Vector3 EndPoint { get; set; }

        /// <summary>
        /// Sag depth as a fraction of the straight distance between the endpoints.
        /// </summary>
        public float Slack { get; set; }

        public int SegmentsPerLine { get; set; }

        public Material LineMaterial { get; set; }

        public float LineThickness { get; set; }
    }
}
