// The game's scene, built in code as the scene file would build it.
using System;
using System.Reflection;
using UnityEngine;

public static class GameScene
{
	/// <summary>
	/// Builds the scene under an inactive root, wires it, then wakes it: Awake and OnEnable, as a scene load does.
	/// </summary>
	public static GameObject Build()
	{
		var root = new GameObject("Game");
		root.SetActive(false);
		Add<GameData>(root);
		Add<UserData>(root);
		Add<ParseUserManager>(root);
		Add<AudioManager>(root);
		Add<MainHeaderManager>(root);
		Add<DescPanel>(root);
		Add<DialogPanel>(root);
		Add<LoadingPanel>(root);
		root.SetActive(true);
		return root;
	}

	public static T Add<T>(GameObject parent) where T : Component
	{
		return (T)Add(parent, typeof(T).Name, typeof(T));
	}

	static Component Add(GameObject parent, string name, Type type)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		Component c = type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
		Wire(c);
		return c;
	}

	/// <summary>
	/// Points each unset public field of an object or component type at a new child named after the field:
	/// GameObjects (panels) start hidden, but for a grid's row area; the fields that follow one go inside it.
	/// </summary>
	public static void Wire(Component c)
	{
		Transform holder = c.transform;
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(c) as UnityEngine.Object) continue;
			if (f.FieldType == typeof(GameObject))
			{
				var go = new GameObject(f.Name);
				go.transform.SetParent(c.transform);
				go.SetActive(f.Name == "GridList");
				f.SetValue(c, go);
				holder = go.transform;
			}
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType != typeof(Camera))
			{
				f.SetValue(c, Add(holder.gameObject, f.Name, f.FieldType));
			}
		}
	}
}
