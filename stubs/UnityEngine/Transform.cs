// Stand-in for UnityEngine.Transform (Unity engine): parent/child hierarchy and local/world space maths.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Transform; a root transform keeps its place when its sibling index is set,
	/// which Unity would change.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentValue;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[SerializeField] internal Vector3 m_LocalPosition;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;

		public bool hasChanged { get; set; }

		public Transform parent
		{
			get { return parentValue; }
		}

		public Transform root
		{
			get { return parentValue == null ? this : parentValue.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentValue)
				return;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			List<GameObject> before = Engine.ActiveSubtree(gameObject);
			if (parentValue != null)
				parentValue.children.Remove(this);
			else
				Engine.RemoveRoot(gameObject);
			parentValue = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			else
				Engine.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = newParent != null ? newParent.lossyScale : Vector3.one;
				localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
			}
			hasChanged = true;
			Engine.ActivationChanged(gameObject, before);
			Engine.ParentChanged(this);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void SetSiblingIndex(int index)
		{
			// Only a transform with a parent is reordered in this stub. A root transform is left
			// in place, unlike Unity, where SetSiblingIndex also reorders the scene's root
			// objects.
			List<Transform> list = parentValue != null ? parentValue.children : null;
			if (list == null)
				return;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
					if (child.name == part)
					{
						next = child;
						break;
					}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parentValue)
				if (t == other)
					return true;
			return false;
		}

		public virtual Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; hasChanged = true; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; hasChanged = true; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; hasChanged = true; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? m_LocalRotation : parentValue.rotation * m_LocalRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
		}

		public Vector3 lossyScale
		{
			get { return parentValue == null ? m_LocalScale : Vector3.Scale(parentValue.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
			return parentValue == null ? local : parentValue.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = parentValue == null ? point : parentValue.InverseTransformPoint(point);
			Vector3 unrotated = Quaternion.Inverse(m_LocalRotation) * (inParent - localPosition);
			return new Vector3(Div(unrotated.x, m_LocalScale.x), Div(unrotated.y, m_LocalScale.y), Div(unrotated.z, m_LocalScale.z));
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self)
				localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
			else
				rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(direction, worldUp);
		}

		internal Transform ConvertToRect()
		{
			RectTransform rect = new RectTransform();
			rect.Attach(gameObject);
			rect.parentValue = parentValue;
			if (parentValue != null)
				parentValue.children[parentValue.children.IndexOf(this)] = rect;
			rect.children.AddRange(children);
			foreach (Transform child in children)
				child.parentValue = rect;
			rect.m_LocalRotation = m_LocalRotation;
			rect.m_LocalScale = m_LocalScale;
			rect.localPosition = m_LocalPosition;
			gameObject.ReplaceTransform(this, rect);
			return rect;
		}
	}

	public enum Space
	{
		World,
		Self
	}
}
