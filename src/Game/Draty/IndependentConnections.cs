/*
 * Decides whether each node that requires an independent branch counts as connected to source. For
 * each such node, a breadth-first search follows only source-connected nodes and stops at splitter
 * nodes that are already connected. Each route is then walked back through its Visit links, and
 * the routes that share no intermediate node with earlier routes are counted. Two or more such
 * routes mark the node as connected.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Draty {
	public class IndependentConnections {
        /// <summary>
        /// A link in a back-pointing chain. Following previous from any visit leads to the start
        /// visit, whose previous is null.
        /// </summary>
        private class Visit
        {
            public Node node;
            public Visit previous;

            public Visit(Node node, Visit previous)
            {
                this.node = node;
                this.previous = previous;
            }
        }

		public IndependentConnections()
		{
		}

        public static void ComputeIndependentBranches(List<Node> nodes)
        {
            // independent branches are required only for
            // nodes wich require connection to source ('Line Branch')

            // find all possible paths to source
            // count the 'independent branch splitters'
            // independent connection to sourcce if there are 2 or more
            //          this means we have at least 2 independent branch connections to the power source
            //          - like if the TS has a 'bypass' to source 
            //          
            //          or also if there are 2 or more available branches to the power source (if we may say so - connecting the networks)
            Dictionary<Node, int> requiredIndependentBranchNodesDict = new Dictionary<Node, int>();

            foreach (Node node in nodes)
            {
                if (node.RequiresIndependentBranch)
                {
                    List<Visit> paths = FindPaths(node);
                    int pathCount = ComputeIndependentPathCount(paths);
                    // Dictionary.Add throws if the same node is listed twice.
                    requiredIndependentBranchNodesDict.Add(node, pathCount);
                }
            }

            // Results are applied only after every search, so each search in this call sees the
            // ConnectedToSource values from before the call.
            foreach (KeyValuePair<Node, int> kvp in requiredIndependentBranchNodesDict)
            {
                if (kvp.Value >= 2) // hardcoded to 2 independent branches
                {
                    kvp.Key.ConnectedToSource = true;
                }
                else
                {
                    kvp.Key.ConnectedToSource = false;
                }
            }
        }

        private static List<Visit> FindPaths(Node node)
        {
            List<Visit> sourcesPath = new List<Visit>();

            List<Visit> paths = new List<Visit>();

            HashSet<Node> visited = new HashSet<Node>();

            List<Visit> toSourceTargets = new List<Visit>();

            // PopFirst makes sourcesPath a FIFO queue, so targets come out in breadth-first order,
            // nearest first.
            VisitNode(node, null, paths, visited, sourcesPath);

            while (sourcesPath.Count > 0)
            {
                Visit visiting = PopFirst(sourcesPath);
                // A source-connected splitter ends its route and is not expanded, so the search
                // never passes through it.
                if (visiting.node.IndependentBranchSplitter 
                    && visiting.node.ConnectedToSource)
                {
                    toSourceTargets.Add(visiting);
                }
                else
                {
                    VisitNeighbours(visiting, paths, visited, sourcesPath);
                }
            }

            return toSourceTargets;
        }

        private static void VisitNode(Node node, Visit previous, List<Visit> paths, HashSet<Node> visited, List<Visit> queue)
        {
            if (!visited.Contains(node))
            {
                visited.Add(node);
            }

            var visit = new Visit(node, previous);
            paths.Add(visit);
            queue.Add(visit);
        }

        private static void VisitNeighbours(Visit node, List<Visit> paths, HashSet<Node> visited, List<Visit> queue)
        {
            foreach (Line connection in node.node.Connections)
            {
                Node neighbour = connection.GetNeighbourOf(node.node);
                // Ordinary nodes are queued only once, but a splitter may be queued again from
                // each different neighbour, which gives one target visit per approach.
                if (neighbour.ConnectedToSource && (!visited.Contains(neighbour) || neighbour.IndependentBranchSplitter))
                {
                    VisitNode(neighbour, node, paths, visited, queue);
                }
            }
        }

        private static Visit PopFirst(List<Visit> nodes)
        {
            Visit first = nodes[0];
            nodes.RemoveAt(0);
            return first;
        }

        /// <summary>
        /// The walk starts at target.previous, so the target node itself is never compared.
        /// Example: S connects to C, and C connects to splitters A and B. A's route [C, S] counts,
        /// but B's route finds C in it and does not, so the result is 1. If S touched A and B
        /// directly, both routes would count, giving 2.
        /// </summary>
        private static int ComputeIndependentPathCount(List<Visit> pathTargets)
        {
            List<List<Visit>> paths = new List<List<Visit>>();
            int count = 0;

            foreach (Visit target in pathTargets)
            {
                Visit visit = target.previous;

                List<Visit> path = new List<Visit>();

                bool isIndependent = true;

                do
                {
                    if (ContainsVisit(paths, visit)) {
                        isIndependent = false;
                    }

                    path.Add(visit);

                    visit = visit.previous;
                } while (visit != null);

                if (isIndependent)
                    count++;

                // Dependent routes are stored as well, so later routes are also compared against
                // them.
                paths.Add(path);
            }

            return count;
        }

        private static bool ContainsVisit(List<List<Visit>> paths, Visit visit)
        {
            // The start visit is the only one with a null previous. Every route shares it, so it
            // never makes a route dependent.
            if (visit.previous == null)
                return false;

            foreach (List<Visit> path in paths)
            {
                foreach (Visit visited in path)
                {
                    if (visited.node == visit.node)
                        return true;
                }
            }

            return false;
        }
	}
}
