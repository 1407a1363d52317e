// The engine stand-in's frame loop and message dispatch (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy), coroutines and Invoke. A host program calls Frame() or Run(); Unity itself
// has no such public class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		class State
		{
			public bool awake, enabledSent, started;
		}

		class PendingInvoke
		{
			public MonoBehaviour target;
			public string method;
			public float due, repeat;
		}

		static readonly Dictionary<Component, State> states = new Dictionary<Component, State>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrame;

		public static bool QuitRequested { get; internal set; }

		/// <summary>Runs frames at Application.targetFrameRate until Application.Quit or the time is up;
		/// beforeFrame, if given, runs before each frame.</summary>
		public static void Run(double seconds, Action beforeFrame = null)
		{
			double end = clock.Elapsed.TotalSeconds + seconds;
			while (!QuitRequested && clock.Elapsed.TotalSeconds < end)
			{
				double start = clock.Elapsed.TotalSeconds;
				if (beforeFrame != null)
					beforeFrame();
				Frame();
				int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
				double wait = 1.0 / fps - (clock.Elapsed.TotalSeconds - start);
				if (wait > 0)
					Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
		}

		/// <summary>The app goes to the background (true) or comes back (false): each active behaviour gets OnApplicationPause.</summary>
		public static void SetPaused(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.isActiveAndEnabled)
					Invoke(b, "OnApplicationPause", paused);
			}
		}

		/// <summary>A key of the host's keyboard was released: the game sees it on the next frame.</summary>
		public static void ReleaseKey(KeyCode key)
		{
			Input.Release(key);
		}

		/// <summary>
		/// Unlike Unity's player loop, a frame here sends no FixedUpdate, OnGUI or physics
		/// messages. Only Start, Update, pending Invokes, coroutines, LateUpdate and the destroy
		/// queue run, in that order.
		/// </summary>
		public static void Frame()
		{
			double now = clock.Elapsed.TotalSeconds;
			float real = lastFrame == 0 ? 0.02f : (float)(now - lastFrame);
			lastFrame = now;
			Time.Advance(Math.Min(real, Time.maximumDeltaTime));
			Input.NextFrame();

			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				State s;
				if (states.TryGetValue(b, out s) && !s.started && b.isActiveAndEnabled)
				{
					s.started = true;
					IEnumerator routine = Invoke(b, "Start", null) as IEnumerator;
					if (routine != null)
						StartCoroutine(b, routine, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.isActiveAndEnabled && states[b].started)
					Invoke(b, "Update", null);
			}
			RunInvokes();
			StepCoroutines(false);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.isActiveAndEnabled && states[b].started)
					Invoke(b, "LateUpdate", null);
			}
			StepCoroutines(true);
			RunDestroyQueue();
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				Invoke(b, "OnApplicationQuit", null);
			QuitRequested = true;
		}

		// ---- messages ----

		static MethodInfo Find(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (candidate.Name == name && candidate.GetParameters().Length == args)
					{
						m = candidate;
						break;
					}
				}
			}
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message by name; exceptions are logged, as Unity does.</summary>
		internal static object Invoke(Component target, string name, object arg)
		{
			// As in Unity, a message with a value also reaches a method that takes none.
			MethodInfo m = Find(target.GetType(), name, arg == null ? 0 : 1) ?? Find(target.GetType(), name, arg == null ? 1 : 0);
			if (m == null)
				return null;
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool Call(Component target, string name, object arg)
		{
			if (Find(target.GetType(), name, 0) == null && Find(target.GetType(), name, 1) == null)
				return false;
			Invoke(target, name, arg);
			return true;
		}

		internal static void Activate(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
				return;
			State s;
			if (!states.TryGetValue(b, out s))
			{
				states[b] = s = new State();
				behaviours.Add(b);
			}
			if (!s.awake)
			{
				s.awake = true;
				Invoke(b, "Awake", null);
			}
			if (b.enabled && !s.enabledSent && b.isActiveAndEnabled)
			{
				s.enabledSent = true;
				Invoke(b, "OnEnable", null);
			}
		}

		static void Deactivate(Component c)
		{
			State s;
			if (c is MonoBehaviour && states.TryGetValue(c, out s) && s.enabledSent)
			{
				s.enabledSent = false;
				Invoke(c, "OnDisable", null);
			}
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (!b.gameObject.activeInHierarchy)
				return;
			if (b.enabled)
				Activate(b);
			else
				Deactivate(b);
		}

		internal static void OnActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive)
				return;
			Walk(go, now, true);
		}

		/// <summary>Sends the messages down from the object whose flag changed (changed), and on to its children that are active themselves.</summary>
		static void Walk(GameObject go, bool activate, bool changed = false)
		{
			if (!changed && !go.activeSelf)
				return;
			foreach (Component c in go.components.ToArray())
			{
				if (activate)
					Activate(c);
				else
					Deactivate(c);
			}
			if (!activate)
				StopCoroutines(null, co => co.owner.gameObject == go);
			foreach (Transform child in go.transform.children.ToArray())
				Walk(child.gameObject, activate);
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> pair in destroyQueue.ToArray())
			{
				if (pair.Value <= Time.time)
				{
					destroyQueue.Remove(pair);
					if (pair.Key)
						DestroyNow(pair.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy)
					Walk(go, false);
				DestroyTree(go);
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component c = obj as Component;
			// A Transform is only flagged destroyed here and stays attached, as is any object that
			// is neither a GameObject nor a Component. Unity instead refuses to destroy a
			// Transform and logs an error.
			if (c == null || c is Transform)
			{
				obj.destroyed = true;
				return;
			}
			if (c.gameObject.activeInHierarchy)
				Deactivate(c);
			Forget(c);
			c.gameObject.components.Remove(c);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
				Forget(c);
			go.destroyed = true;
			GameObject.all.Remove(go);
		}

		static void Forget(Component c)
		{
			State s;
			if (states.TryGetValue(c, out s))
			{
				if (s.awake)
					Invoke(c, "OnDestroy", null);
				states.Remove(c);
				behaviours.Remove((MonoBehaviour)c);
				StopCoroutines((MonoBehaviour)c, co => true);
				CancelInvoke((MonoBehaviour)c, null);
			}
			c.destroyed = true;
		}

		/// <summary>Destroys every root object not marked DontDestroyOnLoad, as a scene change does.</summary>
		public static void UnloadScene()
		{
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
					DestroyNow(go);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if ((owner == null || ReferenceEquals(c.owner, owner)) && match(c))
				{
					c.done = true;
					coroutines.Remove(c);
				}
			}
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && c.endOfFrame == endOfFrame && c.IsReady())
					c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			invokes.Add(new PendingInvoke { target = target, method = method, due = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Exists(i => ReferenceEquals(i.target, target) && i.method == method);
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke i in invokes.ToArray())
			{
				if (i.due > Time.time || !invokes.Contains(i))
					continue;
				if (i.repeat > 0f)
					i.due += i.repeat;
				else
					invokes.Remove(i);
				if (i.target.isActiveAndEnabled || i.repeat <= 0f)
					Invoke(i.target, i.method, null);
			}
		}
	}
}
