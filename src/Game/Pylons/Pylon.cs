/*
 * Builds the chain of short bridge lines inside one pylon. GenerateBridgeConnections walks every
 * transform of the pylon outside the LOD1/LOD2 subtrees. For each transform whose name marks a
 * bridge start, it follows successor names letter by letter and produces one Connection per
 * consecutive pair until a successor is missing.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Game.Pylons
{
	public class Pylon : MonoBehaviour
	{
		/// <summary>
		/// Unanchored, so any name that merely contains the pattern counts as a start, e.g.
		/// "Link_bridge_L1a".
		/// </summary>
		private static readonly Regex startpointNameRegex = new Regex(@"Link_bridge_[L|R]?\da");
	
		[SerializeField]
		public float BridgeSlack = 0.5f;
		
		public List<Connection> GenerateBridgeConnections(int segmentsPerLine, Material lineMaterial, float lineThickness)
		{
			List<Connection> bridgeConnections = new List<Connection>();
			
			List<Transform> transforms = new List<Transform>();
			PylonGroup.GetTransformsInChildren(transform, transforms, PylonGroup.TransformNameBlackList);
			
			foreach (Transform bridgeStartpoint in transforms)
			{
				if (IsBridgeStart(bridgeStartpoint))
				{
					if (Log.DEBUG)
						Debug.Log (string.Format("Found bridge startpoint in {0}: {1}", name, bridgeStartpoint.name));

					// Each pass links the previous point to the next one, so a chain a, b, c
					// yields two connections (a to b, b to c), and a start with no b yields none.
					Transform previousBridgeEndpoint = bridgeStartpoint;
					Transform bridgeEndpoint = FindNextBridgeEndpoint(this, previousBridgeEndpoint);
					while (bridgeEndpoint != null)
					{
						if (Log.DEBUG)
							Debug.Log ("Next bridge endpoint found: " + bridgeEndpoint.name);

						Connection connection = new Connection();
						connection.StartPoint = previousBridgeEndpoint.position;
						connection.EndPoint = bridgeEndpoint.position;
						// Slack comes from this pylon, while segment count, material and thickness
						// are supplied by the caller.
						connection.Slack = BridgeSlack;
						connection.SegmentsPerLine = segmentsPerLine;
						connection.LineMaterial = lineMaterial;
						connection.LineThickness = lineThickness;
						bridgeConnections.Add(connection);
						
						previousBridgeEndpoint = bridgeEndpoint;
						bridgeEndpoint = FindNextBridgeEndpoint(this, previousBridgeEndpoint);
					}
				}
			}
			
			return bridgeConnections;
		}
		
		public static bool IsBridgeStart(Transform startpointTransform)
		{
			return startpointNameRegex.IsMatch(startpointTransform.name);
		}
		
		public static Transform FindNextBridgeEndpoint(Pylon pylon, Transform bridgeStarpoint)
		{			
			// Increments the final character, so "Link_bridge_L1a" leads to "Link_bridge_L1b" and
			// then "Link_bridge_L1c", each looked up anywhere in the pylon.
			var lastCharacterString = bridgeStarpoint.name.Substring(bridgeStarpoint.name.Length - 1, 1);
			char nextCharacter = (char)(lastCharacterString[0] + 1);
			string nextBridgeEndpointName = bridgeStarpoint.name.Substring(0, bridgeStarpoint.name.Length - 1) + nextCharacter;
			return PylonGroup.FindDeepChild(pylon.transform, nextBridgeEndpointName, PylonGroup.TransformNameBlackList);
		}
	}
}
