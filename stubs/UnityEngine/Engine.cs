// Stand-in for Unity's player loop: scene load, the frame loop (one call, one frame of 1/60 s),
// messages by reflection, coroutines, Instantiate's hierarchy clone and end-of-frame Destroy.
// Not a Unity API: host/ and the tests drive it through Engine.LoadScene, Frame and Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Frame advances time by exactly this much, unlike Unity, whose frame time follows
		/// the real clock.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		internal static List<GameObject> gameObjects = new List<GameObject>();
		internal static List<Object> assets = new List<Object>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int nextOrder;
		internal static int frame;
		internal static bool loading;
		static float fixedAccumulator;
		/// <summary>Steps run at each fixed update (the physics stand-ins add theirs).</summary>
		internal static List<Action<float>> fixedSteps = new List<Action<float>>();


		/// <summary>Builds a scene as Unity loads one: objects made in build get Awake/OnEnable after it, in creation order.</summary>
		public static void LoadScene(Action build)
		{
			loading = true;
			try { build(); }
			finally { loading = false; }
			// Awake and then OnEnable run object by object in creation order here; Unity leaves
			// the order between objects undefined.
			foreach (GameObject go in gameObjects.ToList())
				if (go.activeInHierarchy) AwakeObject(go);
		}

		/// <summary>Forgets every object and resets time and input, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in gameObjects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			foreach (Object o in assets) o.destroyed = true;
			gameObjects.Clear(); assets.Clear(); destroyQueue.Clear(); coroutines.Clear();
			frame = 0; fixedAccumulator = 0;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Physics2D.Reset();
		}

		/// <summary>OnApplicationPause(paused) to every active script, as the player sends it.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (Behaviour b in Behaviours().ToList()) SendMessageTo(b, "OnApplicationPause", paused);
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

		/// <summary>Runs one frame: Start, fixed steps, Update, coroutines, LateUpdate, end of frame, Destroy.</summary>
		public static void Frame()
		{
			frame++;
			Time.Advance(FrameTime);
			RunStarts();
			fixedAccumulator += FrameTime * Time.timeScale;
			// Fixed steps catch up with no limit per frame here; Unity bounds the time they may
			// cover through Time.maximumDeltaTime.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					ForEachBehaviour("FixedUpdate");
					foreach (Action<float> step in fixedSteps.ToList()) step(Time.fixedDeltaTime);
				}
				finally { Time.inFixedStep = false; }
			}
			ForEachBehaviour("Update");
			ResumeCoroutines(c => !(c.waitingOn is WaitForEndOfFrame));
			ForEachBehaviour("LateUpdate");
			ResumeCoroutines(c => c.waitingOn is WaitForEndOfFrame);
			// Objects are destroyed only here, after the end-of-frame coroutines, so those
			// coroutines still see them; in Unity, destruction comes before rendering and so
			// before WaitForEndOfFrame resumes.
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			Input.EndFrame();
		}

		static void RunStarts()
		{
			for (int guard = 0; guard < 10; guard++)
			{
				List<Behaviour> pending = Behaviours().Where(b => !b.started && b.isActiveAndEnabled).ToList();
				if (pending.Count == 0) return;
				foreach (Behaviour b in pending)
				{
					if (b.started || !b.isActiveAndEnabled) continue;
					b.started = true;
					SendMessageTo(b, "Start");
				}
			}
		}

		static IEnumerable<Behaviour> Behaviours()
		{
			foreach (GameObject go in gameObjects.ToList())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToList())
					if (c is Behaviour b && !b.destroyed) yield return b;
			}
		}

		static void ForEachBehaviour(string message)
		{
			foreach (Behaviour b in Behaviours().ToList())
				if (b.started && b.isActiveAndEnabled && !b.destroyed) SendMessageTo(b, message);
		}

		internal static void AwakeObject(GameObject go)
		{
			go.awoken = true;
			foreach (Component c in go.components.ToList())
			{
				if (c.destroyed || !go.activeInHierarchy) continue;
				if (!c.awoken) { c.awoken = true; SendMessageTo(c, "Awake"); }
				if (!go.activeInHierarchy || c.destroyed) continue;
				if (!(c is Behaviour b) || b.enabledFlag) SendMessageTo(c, "OnEnable");
			}
		}

		/// <summary>An object became active in the hierarchy: it and its active children get Awake (once) and OnEnable.</summary>
		internal static void Activate(GameObject go)
		{
			if (loading) return;
			AwakeObject(go);
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
			foreach (Component c in go.components.ToList())
			{
				if (c is Behaviour b && b.enabledFlag && c.awoken) SendMessageTo(c, "OnDisable");
				if (c is MonoBehaviour m) foreach (Coroutine co in coroutines) if (co.owner == m) co.stopped = true;
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToList())
				{
					if (active && c is Behaviour b && b.enabledFlag && c.awoken) SendMessageTo(c, "OnDisable");
					if (c.awoken) SendMessageTo(c, "OnDestroy");
					c.destroyed = true;
				}
				go.transform.parentTransform?.children.Remove(go.transform);
				go.destroyed = true;
				gameObjects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				if (c.go.activeInHierarchy && c is Behaviour b && b.enabledFlag && c.awoken) SendMessageTo(c, "OnDisable");
				if (c.awoken) SendMessageTo(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else
			{
				SendMessageTo(obj, "OnDestroy");
				obj.destroyed = true;
				assets.Remove(obj);
			}
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object))
			{
				foreach (GameObject go in gameObjects.ToList())
				{
					if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
					if (type.IsInstanceOfType(go)) yield return go;
					foreach (Component c in go.components.ToList())
						if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
			foreach (Object o in assets.ToList()) if (!o.destroyed && type.IsInstanceOfType(o)) yield return o;
		}

		internal static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) if (c is T tc && !c.destroyed) found.Add(tc);
			foreach (Transform child in t.children) Collect(child, includeInactive, found);
		}

		// ---- messages ----
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				if (found != null) break;
			}
			methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the named message on one object, as Unity does; an exception is logged and the frame goes on.</summary>
		internal static bool SendMessageTo(Object target, string name, object arg = null)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		internal static void SendMessageToObject(GameObject go, string name, object arg)
		{
			foreach (Component c in go.components.ToList())
				if (!c.destroyed) SendMessageTo(c, name, arg);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner };
			if (routine == null) { c.done = true; return c; }
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.waitingOn = null;
			while (!c.stopped)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); moved = false; c.stack.Clear(); }
				if (!moved)
				{
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is Coroutine)) { c.stack.Push(nested); continue; }
				if (current is WaitForSeconds w) current = new SecondsWait { until = Time.time + w.seconds };
				c.waitingOn = current;
				c.lastFrame = frame;
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}

		internal sealed class SecondsWait { public float until; }

		static bool Ready(Coroutine c)
		{
			switch (c.waitingOn)
			{
				case SecondsWait s: return Time.time >= s.until - 1e-5f;
				case Coroutine other: return other.done || other.stopped;
				case AsyncOperation op: return op.isDone;
				// Null and any other value not matched above resume after Update on a later frame,
				// and WaitForEndOfFrame resumes in the same frame's end phase; Unity resumes
				// WaitForFixedUpdate after the fixed step instead.
				default: return c.lastFrame < frame || c.waitingOn is WaitForEndOfFrame;
			}
		}

		static void ResumeCoroutines(Func<Coroutine, bool> phase)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.stopped = true;
				if (c.stopped) { coroutines.Remove(c); continue; }
				if (phase(c) && Ready(c)) Step(c);
			}
		}


		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Serializer.CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				assets.Add(copy);
				if (copy is ScriptableObject) { SendMessageTo(copy, "Awake"); SendMessageTo(copy, "OnEnable"); }
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneHierarchy(source, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component oc) Serializer.CopyFields(oc, pair.Value, map);
			Transform rt = root.transform;
			if (position.HasValue) rt.position = position.Value;
			if (rotation.HasValue) rt.rotation = rotation.Value;
			if (root.activeInHierarchy) Activate(root);
			return map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfFlag = source.activeSelfFlag;
			map[source] = copy;
			Transform st = source.transform, ct = copy.transform;
			ct.CopyFrom(st);
			map[st] = ct;
			foreach (Component c in source.components.Skip(1))
			{
				if (c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in st.children)
			{
				GameObject cg = CloneHierarchy(child.gameObject, map);
				cg.transform.parentTransform = ct;
				ct.children.Add(cg.transform);
			}
			return copy;
		}
	}
}
