// Stand-in only (no Unity counterpart): drives the frames and sends Unity's messages, for the host that plays Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool[] mouse = new bool[3];
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Levels asked for with Application.LoadLevelAdditiveAsync.</summary>
		public static List<string> LoadedLevels = new List<string>();

		/// <summary>The active root objects of the scene.</summary>
		public static IEnumerable<GameObject> Roots { get { return all.Where(g => g.transform.parent is null).ToList(); } }

		/// <summary>Holds a mouse button down or lets it go.</summary>
		public static void SetMouseButton(int button, bool down) { mouse[button] = down; }

		/// <summary>Presses a key for the next frame.</summary>
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		/// <summary>Runs one frame: Start, Update, coroutines, then the destroys asked for.</summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			var live = Behaviours();
			foreach (Behaviour b in live.Where(b => !b.started && b.isActiveAndEnabled))
			{
				b.started = true;
				Send(b, "Start");
			}
			foreach (Behaviour b in live.Where(b => b.started && b.isActiveAndEnabled)) Send(b, "Update");
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && Ready(co)) Advance(co);
			coroutines.RemoveAll(c => c.done);
			keysDown.Clear();
			EndOfFrame();
		}

		/// <summary>Sends OnApplicationPause to every active script.</summary>
		public static void Pause(bool paused)
		{
			foreach (Behaviour b in Behaviours().Where(b => b.gameObject.activeInHierarchy)) Send(b, "OnApplicationPause", paused);
		}

		/// <summary>Sends OnApplicationQuit to every active script and writes PlayerPrefs.</summary>
		public static void Quit()
		{
			foreach (Behaviour b in Behaviours().Where(b => b.gameObject.activeInHierarchy)) Send(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Forgets every object, coroutine and the time: a new, empty scene.</summary>
		public static void Reset()
		{
			all.Clear(); destroyQueue.Clear(); coroutines.Clear(); keysDown.Clear(); LoadedLevels.Clear();
			Array.Clear(mouse, 0, mouse.Length);
			Time.time = Time.deltaTime = 0;
			PlayerPrefs.loadedFrom = null;
		}

		static List<Behaviour> Behaviours()
		{
			return all.SelectMany(g => g.components).OfType<Behaviour>().ToList();
		}

		static void EndOfFrame()
		{
			var queue = destroyQueue.ToList();
			destroyQueue.Clear();
			foreach (Object o in queue)
			{
				if (o.destroyed) continue;
				if (o is GameObject g)
				{
					if (g.activeInHierarchy) Deactivate(g.transform);
					foreach (Transform t in Tree(g.transform)) Kill(t.gameObject);
					if (!(g.transform.parent_ is null)) g.transform.parent_.children.Remove(g.transform);
					g.transform.parent_ = null;
				}
				else if (o is Component c)
				{
					if (c is Behaviour b && b.awoken && b.isActiveAndEnabled) Send(b, "OnDisable");
					Kill(c);
					c.gameObject.components.Remove(c);
				}
			}
		}

		static void Kill(Object o)
		{
			if (o is GameObject g)
			{
				foreach (Component c in g.components) Kill(c);
				all.Remove(g);
			}
			else
			{
				if (o is Behaviour b && b.awoken) Send(b, "OnDestroy");
				foreach (Coroutine co in coroutines.Where(x => x.owner == (object)o)) co.done = true;
			}
			o.destroyed = true;
		}

		internal static IEnumerable<Transform> Tree(Transform t)
		{
			yield return t;
			foreach (Transform c in t.children.ToList())
				foreach (Transform d in Tree(c)) yield return d;
		}

		// Awake and OnEnable for each script that has just become active in the hierarchy.
		internal static void Activate(Transform root)
		{
			foreach (Transform t in Tree(root).ToList())
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components.ToList()) Wake(c);
			}
		}

		internal static void Wake(Component c)
		{
			if (!(c is Behaviour b)) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled_ && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		// OnDisable for each script that has just gone inactive; their coroutines stop, as in Unity.
		internal static void Deactivate(Transform root)
		{
			foreach (Behaviour b in root.gameObject.components.OfType<Behaviour>().ToList())
			{
				foreach (Coroutine co in coroutines.Where(x => x.owner == (object)b)) co.done = true;
				if (b.awoken && b.enabled_) Send(b, "OnDisable");
			}
			foreach (Transform t in root.children.ToList())
				if (t.gameObject.activeSelf) Deactivate(t);
		}

		/// <summary>Calls the most-derived method of that name, whatever its access; exceptions are logged, as Unity does.</summary>
		internal static void Send(Behaviour target, string name, params object[] args)
		{
			Type type = target.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= args.Length);
				methods[(type, name)] = m;
			}
			if (m == null) return;
			try
			{
				m.Invoke(target, args.Take(m.GetParameters().Length).ToArray());
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("Exception in {0}.{1}: {2}", type.Name, name, e.InnerException);
			}
		}

		static bool Ready(Coroutine co)
		{
			if (!co.owner || !co.owner.gameObject.activeInHierarchy) return false;
			switch (co.wait)
			{
				case WaitForSeconds _: return Time.time >= co.resumeAt;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				case Coroutine c: return c.done;
				default: return true;
			}
		}

		// Runs the coroutine to its next yield; a yielded IEnumerator runs nested, as in Unity.
		internal static void Advance(Coroutine co)
		{
			co.wait = null;
			while (co.stack.Count > 0)
			{
				bool more;
				try
				{
					more = co.stack.Peek().MoveNext();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("Exception in coroutine of {0}: {1}", co.owner.GetType().Name, e);
					break;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = co.stack.Peek().Current;
				if (y is IEnumerator inner)
				{
					co.stack.Push(inner);
					continue;
				}
				co.wait = y;
				if (y is WaitForSeconds s) co.resumeAt = Time.time + s.seconds;
				return;
			}
			co.done = true;
		}
	}
}
