/*
 * Cubic Bezier curve with a table for converting arc length to the curve parameter. Start and End
 * are the endpoints at t=0 and t=1. StartTangent and EndTangent are the two inner control points,
 * given as positions. Every setter rebuilds a table of 100 samples at t=0.01 to 1.00, each holding
 * the cumulative chord length. Time uses that table to map a distance along the curve to t,
 * PointByLength and TangentByLength build on Time, and ClosestPoint searches the same samples.
 */
using UnityEngine;

namespace Game.Pylons
{
    public class BezierCurve
    {
        public const int Segments = 100;

        /// <summary>
        /// One table entry: the distance from Start to the sample point, and that sample's
        /// parameter t.
        /// </summary>
        private struct BezierSegment
        {
            public float length;
            public float time;
        }

        private Vector3 start;
        private Vector3 end;
        private Vector3 startTangent;
        private Vector3 endTangent;
        private float length;
        private BezierSegment[] segments;

        /// <summary>
        /// The table stays zeroed here until one of the setters runs RecalculateLength.
        /// </summary>
        public BezierCurve()
        {
            this.start = Vector3.zero;
            this.end = Vector3.zero;
            this.startTangent = Vector3.zero;
            this.endTangent = Vector3.zero;
            this.length = 0.0f;

            this.InitSegments();
        }

        public BezierCurve(Vector3 start, Vector3 end, Vector3 startTangent, Vector3 endTangent)
        {
            this.start = start;
            this.end = end;
            this.startTangent = startTangent;
            this.endTangent = endTangent;

            this.InitSegments();
            this.RecalculateLength();
        }

        public Vector3 Start
        {
            get
            {
                return this.start;
            }
            
            set
            {
                this.start = value;
                this.RecalculateLength();
            }
        }

        public Vector3 End
        {
            get
            {
                return this.end;
            }
            
            set
            {
                this.end = value;
                this.RecalculateLength();
            }
        }

        public Vector3 StartTangent
        {
            get
            {
                return this.startTangent;
            }
            
            set
            {
                this.startTangent = value;
                this.RecalculateLength();
            }
        }

        public Vector3 EndTangent
        {
            get
            {
                return this.endTangent;
            }
            
            set
            {
                this.endTangent = value;
                this.RecalculateLength();
            }
        }

        public float Length
        {
            get
            {
                return this.length;
            }
        }

        /// <summary>
        /// Finds the first sample whose cumulative length reaches the requested length and
        /// interpolates linearly from the previous one. Example: samples (2.0 at t=0.10) and (2.2
        /// at t=0.11) with length 2.1 give scaleFactor 0.5 and t=0.105. A length beyond Length
        /// finds no sample and returns 0, which is the Start end.
        /// </summary>
        public float Time(float length)
        {
            float previousSegmentLength = 0.0f;
            float previousSegmentTime = 0.0f;
            for (int i = 0; i < Segments; ++i)
            {
                if (this.segments[i].length >= length)
                {
                    float scaleFactor = (length - previousSegmentLength) / (this.segments[i].length - previousSegmentLength);
                    return (this.segments[i].time - previousSegmentTime) * scaleFactor + previousSegmentTime;
                }

                previousSegmentLength = this.segments[i].length;
                previousSegmentTime = this.segments[i].time;
            }

            return 0.0f;
        }

        public Vector3 PointByLength(float length)
        {
            return this.Point(this.Time(length));
        }

        public Vector3 TangentByLength(float length)
        {
            return this.Tangent(this.Time(length));
        }

        public Vector3 Point(float time)
        {
            Vector3 p0 = this.start;
            Vector3 p1 = this.end;
            Vector3 p2 = this.startTangent;
            Vector3 p3 = this.endTangent;
            float u = time;

            // Horner form of the cubic polynomial with control points start, startTangent,
            // endTangent, end in that order.
            return (((-p0 + 3 * (p2 - p3) + p1) * u + (3 * (p0 + p3) - 6 * p2)) * u + 3 * (p2 - p0)) * u + p0;
        }

        public Vector3 Tangent(float time)
        {
            Vector3 p0 = this.start;
            Vector3 p1 = this.end;
            Vector3 p2 = this.startTangent;
            Vector3 p3 = this.endTangent;
            float u = time;

            // Derivative of Point. It is not normalized, so its magnitude varies along the curve.
            return (-p0 + 3 * p2 - 3 * p3 + p1) * 3 * u * u + (3 * p0 - 6 * p2 + 3 * p3) * 2 * u + (-3 * p0 + 3 * p2);
        }

        /// <summary>
        /// Coarse search over Start and the 100 table samples only; points between samples are
        /// never checked. The strict less-than keeps the earliest sample on ties. When Start is
        /// nearest, time and length are both 0.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 point, out float time, out float length)
        {
            Vector3 closestPoint = this.start;
            float closestPointDistance = (point-this.start).sqrMagnitude;
            time = 0.0f;
            length = 0.0f;
            for (int i = 0; i < Segments; ++i)
            {
                Vector3 currentPoint = this.Point(this.segments[i].time);
                float currentPointDistance = (point - currentPoint).sqrMagnitude;
                if (currentPointDistance < closestPointDistance)
                {
                    closestPointDistance = currentPointDistance;
                    closestPoint = currentPoint;
                    time = this.segments[i].time;
                    length = this.segments[i].length;
                }
            }

            return closestPoint;
        }

        private void InitSegments()
        {
            this.segments = new BezierSegment[Segments];
            for (int i = 0; i < Segments; ++i)
            {
                this.segments[i] = new BezierSegment();
            }
        }

        private void RecalculateLength()
        {
            // 100 steps of 0.01 end at t of about 1.0. Summing chord lengths slightly
            // underestimates the true arc length, more so for tightly bent curves.
            float delta = 0.01f;
            float currentTime = 0.0f;
            this.length = 0.0f;
            Vector3 previousPoint = this.start;
            for (int i = 0; i < Segments; ++i)
            {
                currentTime += delta;
                Vector3 point = this.Point(currentTime);
                this.length += (point - previousPoint).magnitude;
                this.segments[i].length = this.length;
                this.segments[i].time = currentTime;
                previousPoint = point;
            }
        }
    }
}
