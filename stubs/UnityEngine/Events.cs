// Stand-in for UnityEngine.Events (UnityEvent, UnityAction) and UnityEditor.Events.UnityEventTools:
// listeners added through UnityEventTools are the persistent (scene) ones that Instantiate copies;
// AddListener's are run-time only, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<Delegate> persistent = new List<Delegate>();
		[NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

		internal IEnumerable<Delegate> Calls() { return persistent.Concat(runtime).ToList(); }
		public void RemoveAllListeners() { runtime.Clear(); }
		public int GetPersistentEventCount() { return persistent.Count; }

		internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (Delegate d in persistent)
				copy.persistent.Add(d.Target is Object o && map.TryGetValue(o, out Object mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d);
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { runtime.Add(call); }
		public void RemoveListener(UnityAction call) { runtime.Remove(call); }
		public void Invoke() { foreach (Delegate d in Calls()) ((UnityAction)d)(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { runtime.Remove(call); }
		public void Invoke(T0 arg0) { foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0); }
	}
}

namespace UnityEditor.Events
{
	using UnityEngine.Events;

	/// <summary>What the editor uses to store a scene's listeners; scene builders use it for buttons wired in a scene or prefab.</summary>
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.persistent.Add(call); }
		public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { unityEvent.persistent.Add(call); }
		// A call with a fixed argument, as the inspector stores one; Instantiate keeps it on the original target.
		public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) { unityEvent.persistent.Add((UnityAction)(() => call(argument))); }
		public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument) { unityEvent.persistent.Add((UnityAction)(() => call(argument))); }
	}
}
