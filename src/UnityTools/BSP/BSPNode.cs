using System.Collections.Generic;
using UnityEngine;

namespace UnityTools.BSP
{
    /// <summary>
    /// Represents a node in the Binary Space Partitioning (BSP) tree.
    /// </summary>
    public class BSPNode
    {
        /// <summary>
        /// Constructor for the BSPNode class.
        /// </summary>
        /// <param name="points">List of points to be included in the node.</param>
        public BSPNode(List<BSPPoint> points)
        {
            SplitType = BSPSplitType.None;
            SplitValue = 0;
            LowerNode = null;
            HigherNode = null;
            Points = points;
            InitSize();
        }

        /// <summary>
        /// Constructor for the BSPNode class.
        /// </summary>
        /// <param name="center">Center of the node.</param>
        /// <param name="width">Width of the node.</param>
        /// <param name="height">Height of the node.</param>
        /// <param name="points">List of points to be included in the node.</param>
        public BSPNode(Vector2 center, float width, float height, List<BSPPoint> points)
        {
            Center = center;
            Width = width;
            Height = height;
            SplitType = BSPSplitType.None;
            SplitValue = 0;
            LowerNode = null;
            HigherNode = null;
            Points = points;
        }

        public Vector2 Center { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public BSPSplitType SplitType { get; set; }

        public float SplitValue { get; set; }

        public BSPNode LowerNode { get; set; }

        public BSPNode HigherNode { get; set; }

        public List<BSPPoint> Points { get; set; }

        /// <summary>
        /// Performs a split operation on the node.
        /// </summary>
        public void Split()
        {
            if (Width > Height)
            {
                DoVerticalSplit();
            }
            else
            {
                DoHorizontalSplit();
            }
        }

        /// <summary>
        /// Performs a recursive split operation on the node.
        /// </summary>
        /// <param name="maxSize">Maximum size of the node.</param>
        public void RecursiveSplit(float maxSize)
        {
            if (Points.Count == 0)
            {
                return;
            }

            if (Width > maxSize || Height > maxSize)
            {
                Split();
                LowerNode.RecursiveSplit(maxSize);
                HigherNode.RecursiveSplit(maxSize);
            }
        }

        /// <summary>
        /// Finds the closest point to the specified position.
        /// </summary>
        /// <param name="position">Position to search for.</param>
        /// <returns>Closest BSPPoint object or null if not found.</returns>
        public BSPPoint FindPoint(Vector2 position)
        {
            BSPNode node = FindNode(position);

            if (node == null)
            {
                return null;
            }

            BSPPoint closest = null;
            float dist = float.MaxValue;
            for (int i = 0; i < node.Points.Count; i++)
            {
                float tempDist = (position - node.Points[i].Position).sqrMagnitude;
                if (tempDist < dist)
                {
                    dist = tempDist;
                    closest = node.Points[i];
                }
            }

            return closest;
        }

        /// <summary>
        /// Finds the node that contains the specified position.
        /// </summary>
        /// <param name="position">Position to search for.</param>
        /// <returns>BSPNode object containing the position or null if not found.</returns>
        public BSPNode FindNode(Vector2 position)
        {
            if (SplitType == BSPSplitType.Vertical)
            {
                if (position.x < SplitValue)
                {
                    return LowerNode.FindNode(position);
                }
                else
                {
                    return HigherNode.FindNode(position);
                }
            }
            else if (SplitType == BSPSplitType.Horizontal)
            {
                if (position.y < SplitValue)
                {
                    return LowerNode.FindNode(position);
                }
                else
                {
                    return HigherNode.FindNode(position);
                }
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// Finds all nodes and adds them to the provided list.
        /// </summary>
        /// <param name="nodes">List to add found nodes to.</param>
        public void FindAllNodes(List<BSPNode> nodes)
        {
            nodes.Add(this);
            if (LowerNode != null)
            {
                LowerNode.FindAllNodes(nodes);
            }

            if (HigherNode != null)
            {
                HigherNode.FindAllNodes(nodes);
            }
        }

        /// <summary>
        /// Performs a vertical split operation on the node.
        /// </summary>
        private void DoVerticalSplit()
        {
            SplitType = BSPSplitType.Vertical;
            SplitValue = Center.x;

            List<BSPPoint> lowerPoints = new List<BSPPoint>();
            List<BSPPoint> higherPoints = new List<BSPPoint>();

            if (Points != null)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    if (Points[i].Position.x < SplitValue)
                    {
                        lowerPoints.Add(Points[i]);
                    }
                    else
                    {
                        higherPoints.Add(Points[i]);
                    }
                }
            }

            Vector2 leftSplitCenter = new Vector2(Center.x - (Width / 4), Center.y);
            Vector2 rightSplitCenter = new Vector2(Center.x + (Width / 4), Center.y);

            LowerNode = new BSPNode(leftSplitCenter, Width / 2, Height, lowerPoints);
            HigherNode = new BSPNode(rightSplitCenter, Width / 2, Height, higherPoints);
        }

        /// <summary>
        /// Performs a horizontal split operation on the node.
        /// </summary>
        private void DoHorizontalSplit()
        {
            SplitType = BSPSplitType.Horizontal;
            SplitValue = Center.y;

            List<BSPPoint> lowerPoints = new List<BSPPoint>();
            List<BSPPoint> higherPoints = new List<BSPPoint>();

            if (Points != null)
            {
                for (int i = 0; i < Points.Count; i++)
                {
                    if (Points[i].Position.y < SplitValue)
                    {
                        lowerPoints.Add(Points[i]);
                    }
                    else
                    {
                        higherPoints.Add(Points[i]);
                    }
                }
            }

            Vector2 leftSplitCenter = new Vector2(Center.x, Center.y - (Height / 4));
            Vector2 rightSplitCenter = new Vector2(Center.x, Center.y + (Height / 4));

            LowerNode = new BSPNode(leftSplitCenter, Width, Height / 2, lowerPoints);
            HigherNode = new BSPNode(rightSplitCenter, Width, Height / 2, higherPoints);
        }

        /// <summary>
        /// Initializes the size of the node.
        /// </summary>
        private void InitSize()
        {
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;

            for (int i = 0; i < Points.Count; i++)
            {
                Vector3 pos = Points[i].Position;
                if (pos.x < minX)
                {
                    minX = pos.x;
                }

                if (pos.x > maxX)
                {
                    maxX = pos.x;
                }

                if (pos.y < minY)
                {
                    minY = pos.y;
                }

                if (pos.y > maxY)
                {
                    maxY = pos.y;
                }
            }

            Width = maxX - minX;
            Height = maxY - minY;
            Center = new Vector2(minX + (Width / 2), minY + (Height / 2));
        }
    }
}
