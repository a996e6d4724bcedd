/*
 * On Start, finds every active PylonGroup in the scene and asks each for its connections. It then
 * creates one ConnectionRenderer child per connection from the prefab and tracks each in a list.
 * CleanConnectionRenderers destroys the tracked renderers and clears the list. GenerateNetwork
 * does not call it, so running GenerateNetwork again adds new renderers alongside the existing
 * ones.
 */
using System.Collections.Generic;
using Game.Pylons;
using UnityEngine;

namespace Game.Pylons
{
	public class PylonNetwork : MonoBehaviour
	{
		[SerializeField]
		private ConnectionRenderer connectionRendererPrefab;

		private List<ConnectionRenderer> connectionRenderers;
		
		private List<PylonGroup> pylonGroups;
		
		public void GenerateNetwork()
		{
			pylonGroups = new List<PylonGroup>(FindObjectsOfType<PylonGroup>());
			foreach (PylonGroup pylonGroup in this.pylonGroups)
			{
				List<Connection> connections = pylonGroup.CreateConnections();
				GenerateConnections(connections);
			}
		}
		
		private void Start()
		{
			GenerateNetwork();
		}
		
		private void CleanConnectionRenderers()
		{
			// A null list means nothing has been generated since the last cleanup.
			if (connectionRenderers == null) return;
			
			foreach (ConnectionRenderer renderer in connectionRenderers)
			{
				Destroy(renderer.gameObject);
			}
			
			connectionRenderers = null;
		}
		
		private void GenerateConnections(List<Connection> connections)
		{
			foreach (Connection connection in connections)
			{
				GenerateConnection(connection);
			}
		}
		
		private void GenerateConnection(Connection connection)
		{
			if (connectionRenderers == null)
				connectionRenderers = new List<ConnectionRenderer>();
			
			ConnectionRenderer connectionRenderer = GameObject.Instantiate<ConnectionRenderer>(connectionRendererPrefab);
			// worldPositionStays false keeps the prefab's local transform relative to this network
			// object.
			connectionRenderer.transform.SetParent(this.transform, false);
			connectionRenderer.Render(connection);
			connectionRenderers.Add(connectionRenderer);
		}
	}
}
