/*
 * Configures a world point's label: title, line direction and length, camera target, filter group
 * and sight-check exclusions.
 */
using UnityEngine;

namespace Game
{
	public class LocationPoint : MonoBehaviour
	{
		public enum Direction
		{
			Up,
			Down,
		}
		
		public string title;
		public Direction direction = Direction.Up;
		public float length = 50.0f;
		public CameraSetup cameraSetup;
		public string filterCaption;

		public Collider[] excludeColliders;
	}
}
