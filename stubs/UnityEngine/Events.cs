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
		/// <summary>The scene's listeners, each with the argument the scene gives it (or none).</summary>
		internal List<(Delegate call, object[] args)> persistent = new List<(Delegate, object[])>();
		[NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

		internal void InvokeAll(object[] args)
		{
			foreach ((Delegate call, object[] given) in persistent.ToList()) Call(call, given ?? args);
			foreach (Delegate call in runtime.ToList()) Call(call, args);
		}

		static void Call(Delegate call, object[] args)
		{
			try { call.DynamicInvoke(args); }
			catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
		public void RemoveAllListeners() { runtime.Clear(); }

		internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach ((Delegate d, object[] args) in persistent)
				copy.persistent.Add((d.Target is Object o && map.TryGetValue(o, out Object mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d, args));
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { runtime.Add(call); }
		public void Invoke() { InvokeAll(new object[0]); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
	}
}

namespace UnityEditor.Events
{
	using UnityEngine.Events;

	/// <summary>What the editor uses to store a scene's listeners; scene builders use it for buttons wired in a scene or prefab.</summary>
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.persistent.Add((call, null)); }
		public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { unityEvent.persistent.Add((call, null)); }
		public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) { unityEvent.persistent.Add((call, new object[] { argument })); }
		public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) { unityEvent.persistent.Add((call, new object[] { argument })); }
		public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument) { unityEvent.persistent.Add((call, new object[] { argument })); }
	}
}
