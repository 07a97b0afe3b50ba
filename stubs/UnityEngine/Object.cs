// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj) Engine.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Levels are only added here, never unloaded: every object already stays.
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject src = original is Component c ? c.gameObject : (GameObject)(Object)original;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(src, map);
			foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			clone.name = src.name + "(Clone)";
			clone.transform.SetParent(parent);
			foreach (GameObject go in map.Values.OfType<GameObject>()) Engine.all.Add(go);
			if (clone.activeInHierarchy) Engine.Activate(clone.transform);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false);
			go.active = src.activeSelf;
			map[src] = go;
			foreach (Component c in src.components)
			{
				Component n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				n.name = c.name;
				if (!(c is Transform)) go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.parent_ = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		// Copies what Unity serializes (public fields), pointing references into the original at the clone's own objects.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// Private fields marked SerializeField are not copied here, though Unity copies them.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to).enabled_ = b.enabled;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			// A UnityEvent comes out new and empty here, whereas Unity carries its persistent
			// listeners over to the copy.
			if (v is Events.UnityEvent e) return Activator.CreateInstance(e.GetType());
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object i in l) n.Add(Remap(i, map));
				return n;
			}
			// Other values, class instances among them, are shared by reference with the original;
			// Unity gives the copy its own instances of serializable classes.
			return v;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string name = "New Game Object") : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			// Every object gets a RectTransform here, whereas new GameObject in Unity gets a plain
			// Transform.
			var t = new RectTransform() { gameObject = this, name = name };
			components.Add(t);
			if (register) Engine.all.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (transform.parent_ is null || transform.parent_.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy)
			{
				if (value) Engine.Activate(transform); else Engine.Deactivate(transform);
			}
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			if (activeInHierarchy) Engine.Wake(c);
			return c;
		}

		/// <summary>Calls the named method, whatever its access, on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value)
		{
			// A method name no script has is skipped silently here; with Unity's default
			// RequireReceiver an error is logged.
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
				Engine.Send(m, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabled_ = true;
		internal bool awoken, started;

		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value) return;
				enabled_ = value;
				if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return enabled_ && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Unity refuses with an error when the object is inactive; this stub runs the routine
			// to its first yield whatever the state.
			var co = new Coroutine() { owner = this };
			co.stack.Push(routine);
			Engine.Advance(co);
			if (!co.done) Engine.coroutines.Add(co);
			return co;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parent_;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parent_; }
			set { SetParent(value); }
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p)
		{
			bool before = gameObject.activeInHierarchy;
			if (!(parent_ is null)) parent_.children.Remove(this);
			parent_ = p;
			if (!(p is null)) p.children.Add(this);
			bool after = gameObject.activeInHierarchy;
			if (before != after)
			{
				if (after) Engine.Activate(this); else Engine.Deactivate(this);
			}
		}

		/// <summary>Finds a child by name, or by a path of names joined by '/'.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t is null) return null;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal bool done;
	}
}
