// Stand-in for Unity's internal SendMouseEvents (not a public Unity type): each frame, before Update, the collider under
// the mouse gets OnMouseDown/Drag/Up/UpAsButton (left button) and OnMouseEnter/Over/Exit, delivered by name.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class MouseEvents
	{
		static GameObject downTarget;
		static GameObject hoverTarget;

		internal static void Update()
		{
			GameObject hit = ObjectUnderMouse();
			if (Input.GetMouseButtonDown(0))
			{
				if (hit != null)
				{
					downTarget = hit;
					Send(hit, "OnMouseDown");
				}
			}
			else if (!Input.GetMouseButton(0))
			{
				if (downTarget != null)
				{
					GameObject target = downTarget;
					downTarget = null;
					if (hit == target)
						Send(target, "OnMouseUpAsButton");
					Send(target, "OnMouseUp");
				}
			}
			else if (downTarget != null)
				Send(downTarget, "OnMouseDrag");

			// Hover is tracked whether or not a button is held.
			if (hit == hoverTarget)
			{
				if (hit != null)
					Send(hit, "OnMouseOver");
			}
			else
			{
				if (hoverTarget != null)
					Send(hoverTarget, "OnMouseExit");
				if (hit != null)
				{
					Send(hit, "OnMouseEnter");
					Send(hit, "OnMouseOver");
				}
			}
			hoverTarget = hit;
		}

		/// <summary>The object of the nearest collider under the mouse, seen by the highest-depth camera that sees one
		/// (cameras whose viewport holds the mouse; their culling mask without Ignore Raycast; near to far clip plane).</summary>
		static GameObject ObjectUnderMouse()
		{
			Vector3 mouse = Input.mousePosition;
			List<Camera> cameras = Camera.Live();
			cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
			GameObject result = null;
			foreach (Camera camera in cameras)
			{
				if (!camera.pixelRect.Contains(mouse))
					continue;
				Ray ray = camera.ScreenPointToRay(mouse);
				// Only 3D colliders are tested here; Unity also sends these mouse events to
				// objects with 2D colliders.
				RaycastHit[] hits = Physics.RaycastAll(ray, camera.farClipPlane - camera.nearClipPlane, camera.cullingMask & Physics.DefaultRaycastLayers);
				if (hits.Length > 0)
					result = hits[0].collider.gameObject;
			}
			return result;
		}

		/// <summary>As Unity's SendMessage: nothing reaches an object that is inactive (e.g. hidden since the mouse went down).</summary>
		static void Send(GameObject target, string message)
		{
			if (!target.activeInHierarchy)
				return;
			foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
				if (!behaviour.destroyed)
					Engine.Call(behaviour, message);
		}
	}
}
