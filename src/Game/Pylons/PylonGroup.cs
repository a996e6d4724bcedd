/*
 * Connects a group's pylons with hanging lines. CreateConnections takes the child pylons in order
 * and pairs each with the next one. For each pair, FindConnections picks start-point transforms by
 * full-name regex match, resolves a matching end point on the next pylon by name, turns any
 * rotable joints toward each other and records a Connection. Bridge lines inside each pylon are
 * appended after all spans. A start point without a resolvable end point is skipped rather than
 * aborting the group.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Game.Pylons;
using JetBrains.Annotations;
using UnityEngine;

namespace Game.Pylons
{
	public class PylonGroup : MonoBehaviour
	{
		private static readonly Regex startpointNameRegex = new Regex(@"Link_(Zem(_)?)?[L|R]?\d[x|y|z]?b?(out)?");
		/// <summary>
		/// Matched by substring, so the subtree of any transform whose name contains LOD1 or LOD2
		/// is not walked.
		/// </summary>
		public static readonly string[] TransformNameBlackList = new string[] {"LOD1", "LOD2"}; 

		[SerializeField]
		public Material LineMaterial;

		[SerializeField]
		public float Slack = 0.9f;

		[SerializeField]
		public float LineThickness = 0.05f;

		[SerializeField]
		public int SegmentsPerLine = 30;

		/// <summary>
		/// Used only for bridge lines inside each pylon; spans between pylons use SegmentsPerLine.
		/// </summary>
		[SerializeField]
		public int SegmentsPerBrigeLine = 20;

		/// <summary>
		/// Připojí sekvenci pylónů do podoby skupiny
		/// </summary>
		/// <returns>Seznam informací o připojeních mezi pylóny</returns>
		public List<Connection> CreateConnections()
		{
			if (Log.DEBUG)
				Debug.Log(string.Format("======================= Creating connections for ConnectionGroup {0} =======================", name));
			// Order follows GetComponentsInChildren, which also includes a Pylon on this object
			// itself; spans are built only between neighbours in that order.
			List<Pylon> pylons = this.FindPylons();
			
			List<Connection> connections = new List<Connection>();
			// N pylons give N - 1 spans; with zero or one pylon no spans are built, but bridges
			// still are.
			for (int i = 0; i < pylons.Count - 1; i++)
			{
				Pylon startpointPylon = pylons[i];
				Pylon endpointPylon = pylons[i + 1];
				if (Log.DEBUG)
					Debug.LogFormat("--------------------- Connecting Pylon {0} ({1}) and {2} ({3}) -------------------------", startpointPylon.name, i, endpointPylon.name, i + 1);
				List<Connection> pylonToPylonConnections = this.FindConnections(startpointPylon, endpointPylon);
				connections.AddRange(pylonToPylonConnections);
			}

			foreach (Pylon pylon in pylons)
			{
				// Bridges take their slack from each pylon's BridgeSlack, not from this group's
				// Slack.
				connections.AddRange(pylon.GenerateBridgeConnections(this.SegmentsPerBrigeLine, this.LineMaterial, this.LineThickness));
			}
			
			return connections;
		}
		
		private List<Pylon> FindPylons()
		{
			return new List<Pylon>(this.GetComponentsInChildren<Pylon>());
		}

		private List<Connection> FindConnections(Pylon startpointPylon, Pylon endpointPylon)
		{
			List<Connection> connections = new List<Connection>();

			List<Transform> transforms = new List<Transform>();
			// The start pylon's own transform is included, and if its name contains a blacklisted
			// fragment nothing at all is collected.
			PylonGroup.GetTransformsInChildren(startpointPylon.transform, transforms, PylonGroup.TransformNameBlackList);
			foreach (Transform startPointTransform in transforms)
			{
				if (IsOutputStartpoint(startPointTransform))
				{
					try
					{
						if (Log.DEBUG)
							Debug.Log ("Found startpoint " + startPointTransform.name);

						// Throws MissingComponentException when no end point exists; the catch
						// below drops just this start point.
						Transform endPointTransform = FindEndpoint(startPointTransform, endpointPylon);
						if (Log.DEBUG)
							Debug.Log ("Endpoint found: " + endPointTransform.name);

						// Joints are rotated before positions are read, because the start and end
						// transforms may sit under a joint and move with it.
						RotateJoints(startPointTransform, endPointTransform, this.Slack);
						
						Connection connection = new Connection();
						connection.StartPoint = startPointTransform.position;
						connection.EndPoint = endPointTransform.position;
						connection.Slack = this.Slack;
						connection.SegmentsPerLine = this.SegmentsPerLine;
						connection.LineMaterial = LineMaterial;
						connection.LineThickness = LineThickness;
						connections.Add(connection);
					}
					catch (MissingComponentException ex)
					{
						if (Log.DEBUG)
							Debug.LogWarningFormat("Error searching connection for startPoint: {0}; {1}", startPointTransform.name, ex.Message);
					}
				}
			}

			return connections;
		}

		/// <summary>
		/// Nalezne Transform, který odpovídá startpoint podle názvu.
		/// Prvně se hledá podle přímého názvu to je mapování jedna na jednu (např. Link_L1x -> Link_L1x)
		/// Poté se hledají náhradní názvy pro (Link_L1 -> Link_L1x Link_L1 -> Link_L1y, Link_L1 -> Link_L1in)
		/// </summary>
		/// <returns>The endpoint.</returns>
		/// <param name="startpoint">Startpoint.</param>
		/// <param name="endpointPylon">Endpoint pylon.</param>
		private static Transform FindEndpoint(Transform startpoint, Pylon endpointPylon)
		{
			// Trace for "Link_L2x": the prefix is stripped, "L" and "2" are copied, then
			// candidates are tried in order "Link_L2", "Link_L2x", "Link_L2xa", "Link_L2xin".
			string startpointName = startpoint.name;
			string endpointName = "Link_";
			if (startpointName.StartsWith("Link_"))
				startpointName = startpointName.Substring("Link_".Length);

			// Zemnící vodiče
			if (startpointName.StartsWith("Zem"))
			{
				endpointName += "Zem";
				startpointName = startpointName.Substring("Zem".Length);
				endpointName += startpointName;

				Transform endPoint = PylonGroup.FindDeepChild(endpointPylon.transform, endpointName, PylonGroup.TransformNameBlackList);
				if (endPoint == null)
					throw new MissingComponentException(string.Concat("Endpoint ", endpointName, " nenalezen"));

				return endPoint;
			}
		
			// L nebo R
			if (startpointName.StartsWith("L") || startpointName.StartsWith("R"))
			{
				endpointName += startpointName.Substring(0, 1);
				startpointName = startpointName.Substring(1);
			}

			// číslo
			int lineId;
			// Only one digit is read, so in "Link_12" the line id is 1 and the second digit falls
			// into the remaining suffix.
			if (!int.TryParse(startpointName.Substring(0, 1), out lineId))
			{
				throw new MissingComponentException(string.Concat("Startpoint ", startpoint.name, " - špatný formát - chybí povinné číslo"));
			}

			endpointName += lineId;
			startpointName = startpointName.Substring(1);

			// nejdříve najdeme endpoint podle startpoint jeden k jednomu
			Transform directEndpoint = PylonGroup.FindDeepChild(endpointPylon.transform, endpointName, PylonGroup.TransformNameBlackList);
			if (directEndpoint != null) return directEndpoint;

			// x
			if (startpointName.StartsWith("x") || startpointName.StartsWith("y") || startpointName.StartsWith("z"))
			{
				// The axis letter stays in endpointName, so the "a" and "in" fallbacks below
				// include it.
				endpointName += startpointName.Substring(0, 1);
				Transform xyzEndpoint = PylonGroup.FindDeepChild(endpointPylon.transform, endpointName, PylonGroup.TransformNameBlackList);
				if (xyzEndpoint != null) return xyzEndpoint;
			}

			// a
			Transform aEndpoint = PylonGroup.FindDeepChild(endpointPylon.transform, endpointName + "a", PylonGroup.TransformNameBlackList);
			if (aEndpoint != null) return aEndpoint;

			// in
			endpointName += "in";
			Transform inEndpoint = PylonGroup.FindDeepChild(endpointPylon.transform, endpointName, PylonGroup.TransformNameBlackList);
			if (inEndpoint != null) return inEndpoint;

			throw new MissingComponentException(string.Concat("Nenalezen žádný endpoint pro startpoint ", startpoint.name));
		}

		private static bool IsOutputStartpoint(Transform startpoint)
		{
			Match regexMatch = startpointNameRegex.Match(startpoint.name);
			// The pattern is unanchored, so the match must equal the whole name. "Link_L1xa" and
			// "Link_L1in" only match "Link_L1x" and "Link_L1", so they are rejected and never act
			// as start points.
			return regexMatch.Success && regexMatch.Value == startpoint.name;
		}

		private static void RotateJoints(Transform startPointTransform, Transform endPointTransform, float slack)
		{
			// GetComponentInParent also checks the transform itself, so a point carrying the joint
			// counts.
			RotableJoint startPointRotableJoint = startPointTransform.GetComponentInParent<RotableJoint>();
			RotableJoint endPointRotableJoint = endPointTransform.GetComponentInParent<RotableJoint>();
			
			// rotable joint jsou nasobene (jeden je child druheho). To je program ma prirozene sniziti. 
			// pokud ma druhy joint tak startpoint druheho joint muze byt jakykoliv (nejblizsi protejsi joint)
			// jinak je to endpoint
			
			if (startPointRotableJoint != null)
			{
				Transform target = endPointTransform;
				if (endPointRotableJoint != null) target = endPointRotableJoint.transform;
				
				startPointRotableJoint.RotateToTarget(target, startPointTransform, slack);
			}
			
			if (endPointRotableJoint != null)
			{
				Transform target = startPointTransform;
				if (startPointRotableJoint != null) target = startPointRotableJoint.transform;

				// isEndpoint flips the slack offset, raising the centre point instead of lowering
				// it.
				endPointRotableJoint.RotateToTarget(target, endPointTransform, slack, isEndpoint: true);
			}
		}
		
		/// <summary>
		/// Vylezne do hloubky hierarchie a hleda podle jména Transform (pokud je nalezen tak se vrací). Pokud je nalezen child,
		/// který je definován jako výjimka v parametru "blackList" tak není prohledávám (pouze je performance isue)
		/// </summary>
		/// <returns>The deep child.</returns>
		/// <param name="parent">Parent.</param>
		/// <param name="name">Name.</param>
		/// <param name="blackList">Black list.</param>
		public static Transform FindDeepChild(Transform parent, string name, [CanBeNull] IEnumerable<string> blackList)
		{
			// Depth-first: a child's name is checked, then its subtree, before the next sibling;
			// parent itself is never compared.
			foreach (Transform child in parent)
			{
				if (child.name == name) return child;
				
				Transform result = null;
				// A blacklisted child can still be returned by its own name, but its descendants
				// are not searched.
				if (!isException(child.name, blackList))				
				{
					result = FindDeepChild(child, name, blackList);
				}
				
				if (result != null)
					return result;
			}
			
			return null;
		}

		private static bool isException(string name, [CanBeNull] IEnumerable<string> blackList)
		{
			if (blackList != null)
			{
				foreach (var child in blackList)
				{
					// Substring test, so "Pylon_LOD1" is an exception; a null list excludes
					// nothing.
					if (name.Contains(child))
						return true;
				}
			}

			return false;
		}

		public static void GetTransformsInChildren(Transform parent, List<Transform> childList, [CanBeNull] IEnumerable<string> blackList)
		{
			// A blacklisted node drops its whole subtree, including itself.
			if (isException(parent.name, blackList))
				return;

			// Appends to the caller's list without clearing it, parent before children, in
			// depth-first order.
			childList.Add(parent);
			
			foreach (Transform child in parent)
			{
				GetTransformsInChildren(child, childList, blackList);
			}
		}
	}
}
