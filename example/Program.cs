// The start: a console host that plays Unity's part. It builds the scene, runs the frames and passes on the
// player's input, one command a line; it holds no game logic.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Each host frame advances the game by this many seconds, and "wait" counts in these steps.
	/// </summary>
	const float FRAME = 0.1f;

	public static void Main(string[] args)
	{
		// The invariant culture lets float.Parse in "wait" and the numbers printed by "show" read
		// the same on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		GameScene.Build();
		Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try
			{
				// The line splits into at most three words: the command, an object path, and the
				// rest kept whole, so typed text and call arguments can hold spaces.
				Run(line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				// Invoke wraps a method's exception in TargetInvocationException, so the inner
				// exception is printed to show the game's own message.
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			// A frame follows every command, including one that failed.
			Frame();
		}
		Engine.Quit();
	}

	static void Frame()
	{
		Engine.Step(FRAME);
		Thread.Sleep(20);
	}

	static void Run(string[] a)
	{
		switch (a[0])
		{
			case "call":
				// The rest of the line splits again into the method name and one string of
				// arguments.
				Call(Find(a[1]), a[2].Split(' ', 2, StringSplitOptions.RemoveEmptyEntries));
				break;
			case "click":
				Find(a[1]).GetComponent<Button>().onClick.Invoke();
				break;
			case "type":
				// "type" with no text clears the field.
				Find(a[1]).GetComponent<InputField>().text = a.Length > 2 ? a[2] : "";
				break;
			case "active":
				Find(a[1]).SetActive(bool.Parse(a[2]));
				break;
			case "key":
				if (a[1] != "escape") throw new ArgumentException("unknown key " + a[1]);
				Engine.PressKey(KeyCode.Escape);
				break;
			case "mouse":
				// Only button 0 is used here; any word other than "down" releases it.
				Engine.SetMouseButton(0, a[1] == "down");
				break;
			case "wait":
				// "wait 1" runs about nine frames here, and the frame that follows every command
				// brings the total to about ten frames of 0.1 s.
				for (float t = FRAME; t < float.Parse(a[1]); t += FRAME) Frame();
				break;
			case "show":
				foreach (GameObject g in Engine.Roots) Show(g, g.name);
				break;
			default:
				throw new ArgumentException("unknown command " + a[0]);
		}
	}

	/// <summary>
	/// Object names from the root joined by '/'; a number picks the n-th child.
	/// </summary>
	static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		// The first word names a root object; an unknown root leaves t null, and the lookup then
		// throws below.
		GameObject root = Engine.Roots.FirstOrDefault(g => g.name == parts[0]);
		Transform t = root == null ? null : root.transform;
		foreach (string p in parts.Skip(1))
		{
			int n;
			// Once a step misses, the rest of the path is skipped.
			if (t == null) break;
			// A number picks a child by index, and an index out of range gives null; any other
			// word is looked up by name. "Game/0" is the root's first child, GameData.
			t = !int.TryParse(p, out n) ? t.Find(p) : n < t.childCount ? t.GetChild(n) : null;
		}
		if (t == null) throw new ArgumentException("no object " + path);
		return t.gameObject;
	}

	static void Call(GameObject go, string[] a)
	{
		// Arguments split on single spaces, so no single argument can hold a space.
		string[] args = a.Length > 1 ? a[1].Split(' ') : new string[0];
		foreach (Component c in go.GetComponents<Component>())
		{
			// Takes the first matching method on the first component that has one. It needs at
			// least as many parameters as arguments, and each parameter left over must have a
			// default or take null. Foo(int a, string b) matches one argument; Foo(int a, int b)
			// does not.
			MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == a[0] && x.GetParameters().Length >= args.Length
				&& x.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue || !p.ParameterType.IsValueType));
			if (m == null) continue;
			ParameterInfo[] ps = m.GetParameters();
			// Each argument word is converted to its parameter's type; parameters left over get
			// their default or null.
			object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
			object result = m.Invoke(c, values);
			// Null and IConvertible results such as numbers and strings print as they are, and
			// anything else prints as JSON.
			if (m.ReturnType != typeof(void)) Console.WriteLine(result == null || result is IConvertible ? result : LitJson.JsonMapper.ToJson(result));
			return;
		}
		throw new ArgumentException("no method " + a[0] + " on " + go.name);
	}

	static object Convert(string s, Type t)
	{
		if (t.IsEnum) return Enum.Parse(t, s);
		// Master rows are found by ID in the table named after the type; an ID with no row makes
		// First throw.
		if (typeof(MasterBase).IsAssignableFrom(t)) return Masters.Instance.AllMasterList[t.Name].First(m => m.ID == s);
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	static void Show(GameObject g, string path)
	{
		// Inactive objects are skipped along with all their children.
		if (!g.activeSelf) return;
		var parts = new List<string>();
		foreach (Component c in g.GetComponents<Component>())
		{
			if (c is Text text) parts.Add("text=\"" + text.text.Replace("\n", "\\n") + "\"");
			if (c is InputField field) parts.Add("input=\"" + field.text + "\"");
			if (c is RawImage raw && raw.texture != null) parts.Add("texture=" + raw.texture.name);
			if (c is Graphic gr && !gr.color.Equals(Color.white)) parts.Add("color=" + gr.color);
			if (c is Selectable s && !s.interactable) parts.Add("disabled");
		}
		// Every object shown must carry a RectTransform, or this cast throws.
		var rt = (RectTransform)g.transform;
		if (!rt.sizeDelta.Equals(default(Vector2))) parts.Add("size=" + rt.sizeDelta);
		if (!rt.anchoredPosition.Equals(default(Vector2))) parts.Add("pos=" + rt.anchoredPosition);
		Console.WriteLine(path + (parts.Count > 0 ? "  " + string.Join(" ", parts) : ""));
		// Child paths extend the parent's path with '/', the same form that Find reads.
		foreach (Transform child in g.transform) Show(child.gameObject, path + "/" + child.gameObject.name);
	}
}
