/*
 * Draws a sagging cable between two points on the attached LineRenderer. Render stores the
 * connection, computes the positions and then applies material, width and points.
 * CalculatePositions builds a Bezier curve that dips below the midpoint and samples it at equal
 * arc-length spacing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Pylons
{
    public class ConnectionRenderer : MonoBehaviour
    {
        [SerializeField]
        private LineRenderer lineRenderer;

        private Connection connection;

        public void Render(Connection connection)
        {
            this.connection = connection;

            Vector3[] positions = this.CalculatePositions();
            lineRenderer.material = connection.LineMaterial;
            lineRenderer.positionCount = positions.Length;
            lineRenderer.startWidth = connection.LineThickness;
            lineRenderer.endWidth = connection.LineThickness;
            lineRenderer.SetPositions(positions);
        }

        private Vector3[] CalculatePositions()
        {
            float distance = (this.connection.StartPoint - this.connection.EndPoint).magnitude;
            Vector3 middlePoint = (this.connection.StartPoint + (this.connection.EndPoint - this.connection.StartPoint) * 0.5f);
            Vector3 bottomPoint = middlePoint;
            // Example: endpoints 20 apart with Slack 0.1 put bottomPoint 2 below the midpoint.
            // Each control point lies halfway from its end toward bottomPoint, 1 below the ends.
            // The curve's midpoint is (A+3B+3C+D)/8, so it actually dips only 0.75.
            bottomPoint.y -= distance * this.connection.Slack;
            Vector3 startTangent = this.connection.StartPoint + (bottomPoint - this.connection.StartPoint) * 0.5f;
            Vector3 endtTangent = this.connection.EndPoint + (bottomPoint - this.connection.EndPoint) * 0.5f;
            BezierCurve curve = new BezierCurve(this.connection.StartPoint, this.connection.EndPoint, startTangent, endtTangent);
            float curveLength = curve.Length;
            int segmentCount = this.connection.SegmentsPerLine;
            // A SegmentsPerLine of 0 makes this float division give infinity without throwing; the
            // loop is then skipped and only the two endpoints are drawn.
            float segmentLength = curveLength / segmentCount;
            List<Vector3> linesPoints = new List<Vector3>();
            linesPoints.Add(this.connection.StartPoint);
            // Gives SegmentsPerLine+1 points in all; the exact endpoints are added instead of
            // sampled, so the line meets its anchors precisely.
            for (int i = 1; i < segmentCount; i++)
            {
                Vector3 point = curve.PointByLength(i * segmentLength);
                linesPoints.Add(point);
            }
            linesPoints.Add(this.connection.EndPoint);

            return linesPoints.ToArray();
        }
    }
}
