// Stand-in for the Unity engine's player loop (not a Unity type): object registry, lifecycle messages, coroutines,
// Invoke, Destroy at the end of the frame, Instantiate as a deep clone. The example program drives the frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly Queue<Action> mainThreadQueue = new Queue<Action>();
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly HashSet<Component> live = new HashSet<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static int buildDepth;

		/// <summary>Runs before the behaviours' Update each frame (input, physics and event-system stand-ins hook in here).</summary>
		public static event Action EarlyUpdate;

		/// <summary>While this returns true (work runs on other threads), each frame also lasts its length in real time.</summary>
		public static Func<bool> RealTimeWhile;

		/// <summary>Exceptions thrown by the project's callbacks; Unity logs them and goes on, and so does the stand-in.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Queues work from another thread to run on the main thread at the start of the next frame.</summary>
		public static void Post(Action action)
		{
			lock (mainThreadQueue)
				mainThreadQueue.Enqueue(action);
		}

		internal static void RunPosted()
		{
			while (true)
			{
				Action action;
				lock (mainThreadQueue)
				{
					if (mainThreadQueue.Count == 0)
						return;
					action = mainThreadQueue.Dequeue();
				}
				Guard(action);
			}
		}

		/// <summary>Creates objects as a scene load does: Awake and OnEnable run once the whole build is done.</summary>
		public static void Build(Action build)
		{
			buildDepth++;
			try
			{
				build();
			}
			finally
			{
				buildDepth--;
			}
			if (buildDepth == 0)
				foreach (GameObject root in Roots())
					Sync(root);
		}

		/// <summary>Makes an object a prefab: an asset outside the scene that nothing finds or runs until it is instantiated.</summary>
		public static T MakePrefab<T>(T prefab) where T : Object
		{
			GameObject go = prefab as GameObject ?? ((Component)(Object)prefab).gameObject;
			go.isAsset = true;
			RemoveRoot(go);
			return prefab;
		}

		/// <summary>Destroys every object: a fresh start for a test.</summary>
		public static void Reset()
		{
			foreach (GameObject root in Roots())
				DestroyNow(root);
			roots.Clear();
			live.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			Errors.Clear();
			lock (mainThreadQueue)
				mainThreadQueue.Clear();
			SceneManagement.SceneManager.DropPendingLoads();
			Time.time = 0f;
		}

		/// <summary>The scene's root objects.</summary>
		public static List<GameObject> RootObjects()
		{
			return Roots();
		}

		/// <summary>Ends the run as Unity does when it quits: OnApplicationQuit to every live behaviour.</summary>
		public static void Quit()
		{
			// Only OnApplicationQuit is sent here; when Unity quits it also disables and destroys
			// every object, so OnDisable and OnDestroy follow there.
			foreach (Component c in LiveBehaviours())
				Call(c, "OnApplicationQuit");
		}

		/// <summary>Runs one frame of Time.deltaTime seconds.</summary>
		public static void Step()
		{
			Time.BeginFrame();
			RunPosted();
			RunStarts();
			if (EarlyUpdate != null)
				Guard(EarlyUpdate);
			// Step sends Update and LateUpdate but never FixedUpdate, which Unity sends on its
			// fixed timestep.
			foreach (Component c in LiveBehaviours())
				if (live.Contains(c))
					Call(c, "Update");
			RunInvokes();
			RunCoroutines(false);
			RunStarts();
			foreach (Component c in LiveBehaviours())
				if (live.Contains(c))
					Call(c, "LateUpdate");
			RunCoroutines(true);
			RunDestroys();
			SceneManagement.SceneManager.RunPendingLoads();
			if (RealTimeWhile != null && RealTimeWhile())
				System.Threading.Thread.Sleep((int)(Time.deltaTime * 1000f));
		}

		/// <summary>Runs frames for the given number of seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
			for (int i = 0; i < frames && !Application.QuitRequested; i++)
				Step();
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				Errors.Add(e);
				Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

		// ---- registry ----

		internal static void Register(GameObject go)
		{
			roots.Add(go);
		}

		internal static void AddRoot(GameObject go)
		{
			if (!go.isAsset && !roots.Contains(go))
				roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			roots.Remove(go);
		}

		internal static List<GameObject> Roots()
		{
			return roots.FindAll(go => !go.destroyed);
		}

		internal static List<GameObject> AllActive()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject root in Roots())
				result.AddRange(ActiveSubtree(root));
			return result;
		}

		internal static List<GameObject> ActiveSubtree(GameObject go)
		{
			List<GameObject> result = new List<GameObject>();
			CollectActive(go, result);
			return result;
		}

		static void CollectActive(GameObject go, List<GameObject> result)
		{
			if (!go.activeInHierarchy)
				return;
			result.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
				CollectActive(child.gameObject, result);
		}

		static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> result = new List<GameObject> { go };
			for (int i = 0; i < result.Count; i++)
				foreach (Transform child in result[i].transform.children)
					result.Add(child.gameObject);
			return result;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in AllActive())
			{
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.components.ToArray())
					if (type.IsInstanceOfType(c) && !c.destroyed)
						yield return c;
			}
		}

		static List<Component> LiveBehaviours()
		{
			List<Component> result = new List<Component>();
			foreach (GameObject go in AllActive())
				foreach (Component c in go.components)
					if (c is MonoBehaviour && live.Contains(c))
						result.Add(c);
			return result;
		}

		// ---- lifecycle ----

		internal static void ActivationChanged(GameObject go, List<GameObject> before)
		{
			foreach (GameObject g in before)
				if (!g.activeInHierarchy)
					coroutines.RemoveAll(co => co.owner != null && co.owner.gameObject == g);
			Sync(go);
		}

		internal static void ComponentAdded(Component component)
		{
			Sync(component.gameObject);
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			Sync(behaviour.gameObject);
		}

		internal static void ParentChanged(Transform transform)
		{
			foreach (Component c in transform.gameObject.components.ToArray())
				if (live.Contains(c))
					Call(c, "OnTransformParentChanged");
		}

		internal static void RectChanged(RectTransform rect)
		{
			if (buildDepth > 0 || rect.gameObject == null)
				return;
			foreach (Component c in rect.gameObject.components.ToArray())
				if (live.Contains(c))
					Call(c, "OnRectTransformDimensionsChange");
		}

		/// <summary>Brings every component below go in line with its object's active state: Awake, OnEnable, OnDisable.</summary>
		static void Sync(GameObject go)
		{
			if (buildDepth > 0)
				return;
			foreach (GameObject g in Subtree(go))
			{
				foreach (Component c in g.components.ToArray())
				{
					if (c.destroyed || g.destroyed)
						continue;
					bool active = g.activeInHierarchy;
					Behaviour b = c as Behaviour;
					bool shouldLive = active && (b == null || b.enabled);
					if (active && !c.awoken)
					{
						c.awoken = true;
						Call(c, "Awake");
					}
					if (shouldLive && !live.Contains(c) && (b == null || b.enabled) && g.activeInHierarchy)
					{
						live.Add(c);
						Call(c, "OnEnable");
					}
					else if (!shouldLive && live.Contains(c))
					{
						live.Remove(c);
						Call(c, "OnDisable");
					}
				}
			}
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (Component c in LiveBehaviours())
					if (!c.started && live.Contains(c))
					{
						c.started = true;
						any = true;
						Call(c, "Start");
					}
			}
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
					{
						found = m;
						break;
					}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a message by name on a component, whatever its access; false when it has no such method.</summary>
		public static bool Call(Component target, string name, object argument = null)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null)
				return false;
			Guard(() =>
			{
				object[] args = method.GetParameters().Length == 0 ? null : new[] { argument };
				object result = method.Invoke(target, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && target is MonoBehaviour)
					StartCoroutine((MonoBehaviour)target, routine);
			});
			return true;
		}

		internal static bool SendMessage(GameObject go, string name, object argument)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					received |= Call(c, name, argument);
			return received;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			Advance(co);
			if (!co.done)
				coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.done = true;
				coroutines.Remove(routine);
			}
		}

		static void Advance(Coroutine co)
		{
			Guard(() =>
			{
				while (co.stack.Count > 0)
				{
					IEnumerator top = co.stack.Peek();
					if (!top.MoveNext())
					{
						co.stack.Pop();
						continue;
					}
					object current = top.Current;
					if (current is IEnumerator)
					{
						co.stack.Push((IEnumerator)current);
						continue;
					}
					co.waitFor = current;
					if (current is WaitForSeconds)
						co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
					return;
				}
				co.done = true;
			});
			if (co.stack.Count == 0)
				co.done = true;
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object wait = co.waitFor;
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= co.resumeAt - 1e-5f;
			if (wait is Coroutine)
				return ((Coroutine)wait).done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			if (wait is CustomYieldInstruction)
				return !((CustomYieldInstruction)wait).keepWaiting;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
				{
					StopCoroutine(co);
					continue;
				}
				if (!Ready(co, endOfFrame))
					continue;
				Advance(co);
				if (co.done)
					coroutines.Remove(co);
			}
		}

		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.target == null)
				{
					invokes.Remove(e);
					continue;
				}
				if (Time.time < e.time - 1e-5f || !invokes.Contains(e))
					continue;
				if (e.repeat > 0f)
					e.time += e.repeat;
				else
					invokes.Remove(e);
				Call(e.target, e.method);
			}
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float delay)
		{
			if (obj != null)
				pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> pair in pendingDestroy.ToArray())
				if (Time.time >= pair.Value - 1e-5f)
				{
					pendingDestroy.Remove(pair);
					DestroyNow(pair.Key);
				}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = obj as Component;
				if (c == null)
				{
					obj.destroyed = true;
					return;
				}
				// Destroying a Transform removes its whole object here, while Unity refuses to
				// destroy a Transform and logs an error instead.
				if (c is Transform)
				{
					DestroyNow(c.gameObject);
					return;
				}
				Kill(c);
				c.gameObject.components.Remove(c);
				return;
			}
			List<GameObject> all = Subtree(go);
			foreach (GameObject g in all)
				foreach (Component c in g.components.ToArray())
					Kill(c);
			foreach (GameObject g in all)
				g.destroyed = true;
			if (go.transform.parentValue != null)
				go.transform.parentValue.children.Remove(go.transform);
			roots.Remove(go);
		}

		static void Kill(Component c)
		{
			if (c.destroyed)
				return;
			if (live.Remove(c))
				Call(c, "OnDisable");
			if (c.awoken)
				Call(c, "OnDestroy");
			c.destroyed = true;
			coroutines.RemoveAll(co => co.owner == c);
			invokes.RemoveAll(e => e.target == (object)c);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			buildDepth++;
			try
			{
				copy = CloneTree(source, map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component)
						CopyFields(pair.Key, pair.Value, map);
				copy.name = source.name + "(Clone)";
				if (parent != null)
					copy.transform.SetParent(parent, false);
				if (setPose)
				{
					copy.transform.position = position;
					copy.transform.rotation = rotation;
				}
			}
			finally
			{
				buildDepth--;
			}
			if (buildDepth == 0)
				Sync(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			Transform transform = source.transform is RectTransform ? new RectTransform() : new Transform();
			GameObject copy = new GameObject(source.name, transform);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfValue = source.activeSelfValue;
			map[source] = copy;
			map[source.transform] = transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.Attach(copy);
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				roots.Remove(childCopy);
				childCopy.transform.parentValue = transform;
				transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		static bool Serialized(FieldInfo field)
		{
			if (field.IsStatic || field.IsLiteral || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			return field.IsPublic || field.IsDefined(typeof(SerializeField), false)
				|| field.DeclaringType.Assembly == typeof(Engine).Assembly;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(field))
						continue;
					object value;
					if (CloneValue(field.GetValue(source), map, out value))
						field.SetValue(target, value);
				}
		}

		static bool CloneValue(object value, Dictionary<object, object> map, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsValueType)
				return true;
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				result = mapped;
				return true;
			}
			if (value is Object)
				return true;
			// Unity does not serialize delegate fields, so a Unity clone keeps the value its
			// constructor gives them; here each part of the invocation list is copied, rebound to
			// the clone of its target when that target was cloned.
			Delegate d = value as Delegate;
			if (d != null)
			{
				Delegate combined = null;
				foreach (Delegate part in d.GetInvocationList())
				{
					object target;
					Delegate rebound = part.Target != null && map.TryGetValue(part.Target, out target)
						? Delegate.CreateDelegate(part.GetType(), target, part.Method) : part;
					combined = Delegate.Combine(combined, rebound);
				}
				result = combined;
				return true;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object element;
					CloneValue(array.GetValue(i), map, out element);
					copy.SetValue(element, i);
				}
				result = copy;
				return true;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object element;
					CloneValue(item, map, out element);
					copy.Add(element);
				}
				result = copy;
				return true;
			}
			if (type.IsSerializable && !(value is IDictionary))
			{
				object copy = Activator.CreateInstance(type, true);
				// Mapping the original to its copy before filling it makes fields that shared one
				// object share one copy, where Unity's plain serialization gives each field its
				// own copy.
				map[value] = copy;
				CopyFields(value, copy, map);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
