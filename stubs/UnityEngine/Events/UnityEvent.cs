// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction): a serializable list of listeners, called in order.
// The example wires a scene's "persistent" calls with AddListener; Instantiate copies the list and re-binds it to the clones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[Serializable]
		class PersistentCall
		{
			public Object target;
			public string method;
			public object argument;
		}

		[SerializeField] List<UnityAction> m_Calls = new List<UnityAction>();
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary>Stand-in only: a call set up in the scene, as Unity's inspector does, with one constant argument.</summary>
		public void AddPersistentListener(Object target, string method, object argument)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument });
		}

		public void AddListener(UnityAction call)
		{
			m_Calls.Add(call);
		}

		public override void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		public void Invoke()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
				call.target.GetType().GetMethod(call.method).Invoke(call.target, new[] { call.argument });
			foreach (UnityAction call in m_Calls.ToArray())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[SerializeField] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			m_Calls.Add(call);
		}

		public override void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Calls.ToArray())
				call(arg0);
		}
	}
}
