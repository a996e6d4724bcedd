/*
 * Turns a joint, and every transform bound to it, so a chosen connection point aims at a sagging
 * centre point between the joint and a target.
 */
using UnityEngine;

namespace Game.Pylons
{
	public class RotableJoint : MonoBehaviour
	{
		[SerializeField]
		private Transform[] BoundTransforms;

		private const float SlackCompensation = 1.1f;
    
		public void RotateToTarget(Transform target, Transform relativeDirectionPoint, float slack, bool isEndpoint = false)
		{
			// Undoes the direction of the point's local offset, so composing with the look
			// rotation below turns that offset toward the centre point.
			Quaternion joint1BaseRot = Quaternion.Inverse(Quaternion.LookRotation(relativeDirectionPoint.localPosition));
			Vector3 centerPoint = GetSlackCenterPoint(target, slack, isEndpoint);
			Quaternion jointTargetRot = Quaternion.LookRotation(centerPoint - transform.position);

			Quaternion rotation = jointTargetRot * joint1BaseRot;

			transform.rotation = rotation;
			
			foreach (Transform boundTransform in BoundTransforms)
			{
				boundTransform.rotation = rotation;
			}
		}

		private Vector3 GetSlackCenterPoint(Transform target, float slack, bool isEndpoint)
		{
			var distance = (transform.position - target.position).magnitude;
			Vector3 middlePoint = (transform.position + (target.position - transform.position) * 0.5f);
			Vector3 slackCenterPoint = middlePoint;
			// With distance 10 and slack 0.9, the centre sits 10 × 0.9 × 1.1 = 9.9 units below the
			// midpoint, or 9.9 above it for an endpoint joint.
			slackCenterPoint.y -= (distance * slack * SlackCompensation) * (isEndpoint ? -1 : 1);
			return slackCenterPoint;
		}
	}
}
