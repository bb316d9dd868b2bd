// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	public abstract class UnityEventBase
	{
		List<Delegate> calls = new List<Delegate>();

		protected void Add(Delegate call) { calls.Add(call); }
		protected void Remove(Delegate call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }

		// The listeners as they stand, so a listener may add or remove others while the event runs.
		protected Delegate[] Calls { get { return calls.ToArray(); } }

		// A copy for Instantiate: same type, each listener's target replaced by remap(target).
		internal UnityEventBase CloneRemapped(Func<object, object> remap)
		{
			var copy = (UnityEventBase)MemberwiseClone();
			copy.calls = new List<Delegate>();
			foreach (Delegate call in calls)
			{
				Delegate result = null;
				foreach (Delegate part in call.GetInvocationList())
				{
					object target = part.Target == null ? null : remap(part.Target);
					result = Delegate.Combine(result, ReferenceEquals(target, part.Target) ? part : Delegate.CreateDelegate(part.GetType(), target, part.Method));
				}
				copy.calls.Add(result);
			}
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { foreach (Delegate d in Calls) ((UnityAction)d)(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (Delegate d in Calls) ((UnityAction<T0>)d)(arg0); }
	}
}
