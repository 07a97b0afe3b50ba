// The game's scene, built in code as the scene file would build it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
	// Grid row prefabs by grid type, and scene objects that other objects' fields point at, by type.
	static Dictionary<Type, GameObject> RowPrefabs;
	static Dictionary<Type, Component> Shared;

	/// <summary>
	/// Builds the scene under an inactive root, wires it, then wakes it: Awake and OnEnable, as a scene load does.
	/// </summary>
	public static GameObject Build()
	{
		RowPrefabs = new Dictionary<Type, GameObject>();
		Shared = new Dictionary<Type, Component>();
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		RowPrefabs[typeof(CardList)] = Prefab<SelectionCard>(prefabs, typeof(Button));
		RowPrefabs[typeof(CardPackList)] = Prefab<CardPackRow>(prefabs, typeof(Button), typeof(MainHeaderDesc));
		RowPrefabs[typeof(FriendList)] = Prefab<FriendRow>(prefabs);

		var root = new GameObject("Game");
		root.SetActive(false);
		Add<GameData>(root);
		Add<UserData>(root);
		Add<ParseUserManager>(root);
		Add<AudioManager>(root);
		Add<BattleController>(root);
		Add<MainHeaderManager>(root);
		Add<MainMenu>(root);
		Add<CardPackList>(root);
		Add<LevelLoader>(root).TargetLevel = "battle";
		Shared[typeof(ClosingCard)] = Add<ClosingCard>(root);
		Add<BuyPackManager>(root);
		Add<BattlePickDeckManager>(root);
		Add<BossAppearPanelManager>(root);
		FriendListManager friends = Add<FriendListManager>(root);
		friends.BtnTabs = new Button[4];
		for (int i = 0; i < 4; i++)
		{
			int tab = i;
			friends.BtnTabs[i] = (Button)Add(friends.gameObject, "Tab" + i, typeof(Button));
			friends.BtnTabs[i].onClick.AddListener(() => friends.ResetList(tab));
		}
		Add<BonusCodeManager>(root);
		Add<DescPanel>(root);
		Add<DialogPanel>(root);
		Add<LoadingPanel>(root);
		foreach (Type screen in new[] { typeof(ClosingCard), typeof(FriendListManager), typeof(BonusCodeManager) })
		{
			root.transform.Find(screen.Name).gameObject.SetActive(false);
		}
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
	/// A row prefab: a hidden object with the row component, the other components given, and its fields wired.
	/// </summary>
	static GameObject Prefab<T>(GameObject prefabs, params Type[] others) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(prefabs.transform);
		foreach (Type t in others) go.AddComponent(t);
		Wire(go.AddComponent<T>());
		return go;
	}

	/// <summary>
	/// Points each unset public field at a shared scene object of its type, or at a new child named after the field
	/// (UI parts and sub-grids). GameObjects (panels) start hidden, but for a grid's row area; the fields that follow
	/// one go inside it.
	/// </summary>
	public static void Wire(Component c)
	{
		if (c is GridPanelBase grid) grid.RowPrefab = RowPrefabs[c.GetType()];
		Transform holder = c.transform;
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			if (f.GetValue(c) as UnityEngine.Object) continue;
			if (Shared.ContainsKey(t))
			{
				f.SetValue(c, Shared[t]);
			}
			else if (t == typeof(GameObject))
			{
				var go = new GameObject(f.Name);
				go.transform.SetParent(c.transform);
				go.SetActive(f.Name == "GridList");
				f.SetValue(c, go);
				holder = go.transform;
			}
			else if ((t.Namespace == "UnityEngine.UI" || t == typeof(RectTransform) || typeof(GridPanelBase).IsAssignableFrom(t)) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
			{
				f.SetValue(c, Add(holder.gameObject, f.Name, t));
			}
		}
	}
}
