// Stand-in for UnityEngine.GameObject (Unity engine): hierarchy, activation, components, tags, layers, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfValue = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool dontDestroyOnLoad;
		[NonSerialized] Transform transformValue;

		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted, unlike Unity, which rejects a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transformValue = new Transform();
			transformValue.Attach(this);
			this.components.Add(transformValue);
			Engine.Register(this);
			foreach (Type type in components)
				AddComponent(type);
		}

		internal GameObject(string name, Transform transform)
		{
			this.name = name;
			transformValue = transform;
			transform.Attach(this);
			components.Add(transform);
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfValue || isAsset)
					return false;
				Transform parent = transformValue.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.activeInHierarchy.")]
		public bool active
		{
			get { return activeInHierarchy; }
		}

		public bool CompareTag(string tag)
		{
			// Any string is compared as is; Unity reports an error for a tag that is not defined.
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue)
				return;
			List<GameObject> before = Engine.ActiveSubtree(this);
			activeSelfValue = value;
			Engine.ActivationChanged(this, before);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
					AddComponent(require.m_Type0);
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (!(transformValue is RectTransform) && type == typeof(RectTransform))
					transformValue = transformValue.ConvertToRect();
				return transformValue;
			}
			// A second component of a type marked DisallowMultipleComponent is added anyway; Unity
			// refuses it.
			Component component = (Component)Activator.CreateInstance(type, true);
			component.Attach(this);
			components.Add(component);
			Engine.ComponentAdded(component);
			return component;
		}

		internal void ReplaceTransform(Transform old, Transform replacement)
		{
			components[components.IndexOf(old)] = replacement;
			transformValue = replacement;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					result.Add((T)(object)c);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			CollectInChildren(this, includeInactive, result);
			return result.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			result.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children)
				CollectInChildren(child.gameObject, includeInactive, result);
		}

		public T GetComponentInParent<T>()
		{
			// Inactive objects are searched too, unlike Unity, whose default looks only at active
			// ones.
			for (Transform t = transformValue; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null && !found.Equals(null))
					return found;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Roots())
			{
				// A leading slash is dropped, so "/Name" also matches deeper objects, unlike
				// Unity, where it matches only a root.
				GameObject found = FindIn(go, name.TrimStart('/'));
				if (found != null)
					return found;
			}
			return null;
		}

		static GameObject FindIn(GameObject go, string path)
		{
			if (!go.activeInHierarchy)
				return null;
			if (go.name == path)
				return go;
			if (path.StartsWith(go.name + "/"))
			{
				Transform t = go.transform.Find(path.Substring(go.name.Length + 1));
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			foreach (Transform child in go.transform.children)
			{
				GameObject found = FindIn(child.gameObject, path);
				if (found != null)
					return found;
			}
			return null;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (GameObject go in Engine.ActiveSubtree(this))
				received |= Engine.SendMessage(go, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = transformValue; t != null; t = t.parent)
				received |= Engine.SendMessage(t.gameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}
	}
}
