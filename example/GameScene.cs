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
		var detail = Add<ClosingCard>(root);
		Shared[typeof(ClosingCard)] = detail;
		detail.BtnClose.gameObject.AddComponent<BackButtonApplyHandler>();
		detail.BtnClose.onClick.AddListener(() => detail.gameObject.SetActive(false));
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
		DialogPanel dialog = Add<DialogPanel>(root);
		Button(dialog.ToastPanel, "Close").onClick.AddListener(() => dialog.ClickConfirmSelect(true));
		Button(dialog.ConfirmPanel, "OK").onClick.AddListener(() => dialog.ClickConfirmSelect(true));
		Button(dialog.ConfirmPanel, "Cancel").onClick.AddListener(() => dialog.ClickConfirmSelect(false));
		Add<LoadingPanel>(root);
		foreach (Type screen in new[] { typeof(ClosingCard), typeof(FriendListManager), typeof(BonusCodeManager) })
		{
			root.transform.Find(screen.Name).gameObject.SetActive(false);
		}
		Parts(new GameObject("Parts"));
		root.SetActive(true);
		return root;
	}

	static Button Button(GameObject parent, string name)
	{
		return (Button)Add(parent, name, typeof(Button));
	}

	/// <summary>
	/// One object for each small component, with plain values. The hotfix check starts hidden: it asks the
	/// hotfix server (see WWW_REDIRECT) when shown.
	/// </summary>
	static void Parts(GameObject parts)
	{
		parts.SetActive(false);
		Add<Comment>(parts).Body = "Notes for the scene's editors.";
		Add<SetFontByAsset>(parts);
		Part<SetTextByLang>(parts, typeof(Text)).key = "WORD_OK";
		Add<SoundThrower>(parts).key = "gold";
		Part<TextureFromAsset>(parts, typeof(RawImage)).key = "card_bg";
		Add<DontDestroy>(parts);
		Add<MyExampleScript>(parts);
		Add<CampaignChecker>(parts);
		Add<DDD2DataTest>(parts);
		Add<ObvaTro.ScriptSample>(parts);
		Add<Untouchable>(parts);
		Part<Gamestrap.GradientEffect>(parts, typeof(Image)).top = new Color(1, 0.8f, 0);
		Add<FlexTouchBehavior>(parts);
		Add<LeagueRankRow>(parts).SetData(false);
		Part<ToggleButtonIcon>(parts).initialState = true;
		HotfixChecker hotfix = Add<HotfixChecker>(parts);
		hotfix.TargetVersions = new[] { "1.0" };
		hotfix.TargetAssets = new[] { "master.json" };
		hotfix.TargetPlatform = new[] { "android", "ios" };
		hotfix.gameObject.SetActive(false);
		parts.SetActive(true);
	}

	static T Part<T>(GameObject parent, params Type[] others) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(parent.transform);
		foreach (Type t in others) go.AddComponent(t);
		return go.AddComponent<T>();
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
		T row = Part<T>(prefabs, others);
		Wire(row);
		return row.gameObject;
	}

	/// <summary>
	/// Points each unset public field at a shared scene object of its type, or at a new child named after the field
	/// (UI parts and sub-grids). GameObjects (panels) start hidden, but for a grid's row area; the fields that follow
	/// a panel go inside it, but for buttons (Btn…), which stay on the component's own object.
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
				if (!f.Name.StartsWith("Btn")) holder = go.transform;
			}
			else if ((t.Namespace == "UnityEngine.UI" || t == typeof(RectTransform) || typeof(GridPanelBase).IsAssignableFrom(t)) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
			{
				f.SetValue(c, Add(f.Name.StartsWith("Btn") ? c.gameObject : holder.gameObject, f.Name, t));
			}
		}
	}
}
