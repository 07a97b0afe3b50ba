/*
 * Starts the game by loading the player's data, or creating it on a failed load, and then runs the
 * day and week checks before refreshing the header. It also routes the Escape key to the
 * back-button handler registered last. Its static members give the time, the platform and whether
 * a pack bonus is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's start, and what every screen shares.
/// </summary>
public class GameData : Singleton<GameData>
{
	public static List<string> GainedNewCards = new List<string>();
	public static bool IsDebugMode = false;

	public bool LoadingPrepared;
	public bool ThisIsFirstLaunch;

	List<BackButtonApplyHandler> BackButtons = new List<BackButtonApplyHandler>();

	public static DateTime RealTime
	{
		get { return DateTime.Now; }
	}

	public static bool TouchDevice
	{
		get { return Application.isMobilePlatform; }
	}

	/// <summary>
	/// True while a pack on sale carries the RarityBonus flag.
	/// </summary>
	public static bool InPackRarityBonus()
	{
		// SellStart is compared by date, so a pack whose sale starts tomorrow gives no bonus yet.
		return Masters.GetOneByCond<CardPackMaster>((CardPackMaster m) => { return m.RarityBonus && m.SellEnable && RealTime.Date >= DateTime.Parse(m.SellStart); }) != null;
	}

	void Start()
	{
		UserData ud = UserData.Instance;
		// A failed load counts as the first launch, and the player gets fresh stored data.
		if (!ud.LoadUser())
		{
			ThisIsFirstLaunch = true;
			ud.SetInitAllStored();
			ud.Init();
		}
		ud.AfterLoad();
		ud.CheckDayChange();
		if (ud.CheckWeekChange())
		{
			ud.DoWeeklyDeal(null);
		}
		MainHeaderManager.ReloadData();
		LoadingPrepared = true;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && BackButtons.Count > 0)
		{
			// Only the most recently added handler gets Escape.
			BackButtons[BackButtons.Count - 1].PressBackHandler();
		}
	}

	public void AddBackButton(BackButtonApplyHandler handler)
	{
		// Removing the handler first moves a re-added handler to the end, so no handler is held
		// twice.
		BackButtons.Remove(handler);
		BackButtons.Add(handler);
	}

	public void RemoveBackButton(BackButtonApplyHandler handler)
	{
		BackButtons.Remove(handler);
	}
}
