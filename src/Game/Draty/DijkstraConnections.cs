/*
 * Runs a Dijkstra-style pass over nodes and lines, writing onto the caller's Node objects whether
 * each is reached from a power source through valid lines, and how much kV04 line leads to it.
 * initNodes seeds the sources, then each pass re-sorts the open list, pops the best node and
 * relaxes its neighbours.
 */
using System;
using System.Collections.Generic;

namespace Game.Draty
{
	public class DijkstraConnections
	{ // http://rosettacode.org/wiki/Dijkstra%27s_algorithm#C.23
		public static void ComputeConnections(List<Node> nodes)
		{
			List<Node> sortedNodes = initNodes(nodes);

			while (sortedNodes.Count > 0)
			{
				// The list is re-sorted every pass because relaxing changes neighbours' distances;
				// connected nodes sort first, so connection spreads from the sources before any
				// unconnected node is popped.
				sort(sortedNodes);
				Node node = PopFirst(sortedNodes);
				foreach (Line line in node.Connections)
				{
					line.ValidatePath();
					Node neighbour = line.GetNeighbourOf(node);

					if (node.ConnectedToSource && line.ValidPath)
					{
						neighbour.ConnectedToSource = true;
					}
					if (sortedNodes.Contains(neighbour))
					{
						if (line.Voltage == Voltage.kV04)
						{
							// A kV04 chain adds up lengths: source, then a 2 km line, then a 3 km
							// line gives 2 then 5. Reaching a source or transformator, or coming
							// from an unconnected node, restarts the count at zero.
							if ((!node.ConnectedToSource) || neighbour.PowerSource || neighbour.IsTransformator)
							{
								neighbour.LineDistanceKm = 0;
							}
							else
							{
								neighbour.LineDistanceKm = Math.Min(neighbour.LineDistanceKm, node.LineDistanceKm + line.LengthKm);
							}
						}
						else
						{
							neighbour.LineDistanceKm = 0;
						}
					}
				}
			}
		}

		static List<Node> initNodes(List<Node> nodes)
		{
			List<Node> sortedNodes = new List<Node>();
			foreach (Node node in nodes)
			{
				node.ConnectedToSource = node.PowerSource;
				// float.MaxValue lets the first real path win the Math.Min relaxation.
				node.LineDistanceKm = node.PowerSource ? 0 : float.MaxValue;

				sortedNodes.Add(node);
			}
			return sortedNodes;
		}
		static void sort(List<Node> nodes)
		{
			nodes.Sort(delegate (Node x, Node y)
			{
				if (x.ConnectedToSource == y.ConnectedToSource)
				{
					return x.LineDistanceKm.CompareTo(y.LineDistanceKm);
				}
				else
				{
					if (x.ConnectedToSource && !y.ConnectedToSource)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				}
			});
		}
		static Node PopFirst(List<Node> nodes)
		{
			if (nodes.Count > 0)
			{
				Node first = nodes[0];
				nodes.RemoveAt(0);
				return first;
			}
			else
			{
				return null;
			}
		}
	}
}
