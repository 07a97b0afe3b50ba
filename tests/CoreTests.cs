/*
 * Checks the game's saved user data across simulated relaunches, using GameTest to start each test
 * after one launch. It covers first and later launches, save checksums, resets of corrupted or
 * reset data, when gold reaches the save file, daily and weekly resets, and currency display.
 * NetworkTests repeats this against a local server, checking automatic backups and friend
 * requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using LitJson;
using UnityEngine;
using Xunit;

// Tests start after the first launch.
public abstract class GameTest : SceneTest
{
	/// <summary>
	/// GainedNewCards is reached through the type, so it is emptied here to keep one test's new
	/// cards out of the next.
	/// </summary>
	protected GameTest() { GameData.GainedNewCards.Clear(); Relaunch(); }
	/// <summary>
	/// Resets the engine and builds the scene again. The one frame lets startup code run before a
	/// test reads any state.
	/// </summary>
	protected static void Relaunch() { Engine.Reset(); GameScene.Build(); Frames(1); }
	protected static UserData U => UserData.Instance;
	protected static UserStoredBasic B => U.BasicData;
	protected static bool First => GameData.Instance.ThisIsFirstLaunch;
	protected static void Eq<T>(T a, T b) => Assert.Equal(a, b);
}

public class CoreTests : GameTest
{
	/// <summary>
	/// Gold as stored in UserBasic.json, or −1 when no such file has been written yet.
	/// </summary>
	static double Saved => StoredData.LoadData<UserStoredBasic>("UserBasic.json")?.GainedGold ?? -1;

	[Fact]
	public void FirstLaunch()
	{
		Assert.True(First);
		// (i + 1) / 2 for i = 1..12 gives 1, 1, 2, 2 … 6, 6, so the starting cards are C001 to
		// C006, two of each.
		Eq(Enumerable.Range(1, 12).Select(i => "C00" + (i + 1) / 2), U.CardData.PossCards.Select(c => c.CardID));
		var d = U.DeckData.Decks.Single();
		Eq(("Default Deck", 12, "D01", 100, 100, "Q01Q02Q03Q04"), (d.DeckName, d.Cards.Count, B.AvailableDungeons.Single(), B.PackOpenSeeds.Count, B.ArousalSeeds.Count, string.Concat(B.QuestList)));
	}

	[Fact]
	public void SecondLaunch()
	{
		U.GainGold(12);
		// Dating the weekly check eight days back makes the next launch run it, and afterwards it
		// should hold the current week's start.
		B.LastWeekCheck = DateTime.Now.AddDays(-8);
		U.SaveTotalImmediately();
		string id = B.LoginID;
		Relaunch();
		Eq((false, id, "12", 12, true, UserData.GetWeekStartDate(DateTime.Now)), (First, B.LoginID, MainHeaderManager.Instance.LblGold.text, U.CardData.PossCards.Count, B.CanGainDailyPack, B.LastWeekCheck));
		Assert.True(U.CheckCardSaveMD5() && U.CheckDeckSaveMD5());
		U.CardData.PossCards[0].Sold = true;
		U.DeckData.Decks[0].DeckName = "x";
		// Editing a card or a deck without saving must make the matching checksum fail.
		Eq((false, false), (U.CheckCardSaveMD5(), U.CheckDeckSaveMD5()));
		B.IsBetaPlayer = true;
		U.SaveTotalImmediately();
		Relaunch();
		// After saving as a beta player, the next launch is expected to start over: first launch,
		// no gold, new LoginID.
		Eq((true, 0.0, false), (First, U.CurrentGold, id == B.LoginID));
		U.GainGold(3);
		U.SaveTotalImmediately();
		// A card file holding just "{" cannot be parsed, and the next launch is expected to start
		// fresh with the default deck.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "UserCards.json"), "{");
		Relaunch();
		Eq((true, 0.0, "Default Deck", "D01"), (First, U.CurrentGold, U.DeckData.Decks.Single().DeckName, B.AvailableDungeons.Single()));
		U.SaveTotalImmediately(); U.SaveBasic(); U.DeleteAllSaveData();
		Engine.Quit();
		Relaunch();
		Assert.True(First);
	}

	[Fact]
	public void Saving()
	{
		// Under 60 frames in, no UserBasic.json is expected yet, so a is −1.
		Frames(58, 1);
		var a = Saved;
		Frames(2, 1); U.GainGold(5); Frames(60, 1);
		Engine.Pause(true);
		Eq((-1.0, 0.0), (a, Saved));
		U.SaveBasic(); Frames(60, 1);
		U.GainGold(1); U.SaveBasic();
		Engine.Pause(false);
		a = Saved;
		Engine.Pause(true);
		var b = Saved;
		U.GainGold(1); U.SaveBasic();
		Engine.Quit();
		// The gold saved just before unpausing reaches the file only at the next pause (6), and
		// the last gold only at quit (7).
		Eq((5.0, 6.0, 7.0), (a, b, Saved));
	}

	[Fact]
	public void DailyReset()
	{
		U.GainArousalStone(1);
		(B.MovieBonusCount, B.MasteryPlayed, B.CraftList, B.LastDayCheck) = (0, 3, null, DateTime.Now.AddDays(-1));
		U.SaveTotalImmediately();
		Relaunch();
		Assert.False(U.CheckDayChange());
		// The expected play counts are 5 only when the moment five hours back falls on a
		// Wednesday, and 0 otherwise.
		double w = DateTime.Now.AddHours(-5).DayOfWeek == DayOfWeek.Wednesday ? 5 : 0;
		Eq((true, 10, w, w, 16, 4), (B.CanGainDailyPack, B.MovieBonusCount, B.MasteryPlayed, B.RankingPlayed, B.CraftList.Count, B.QuestList.Count));
	}

	[Fact]
	public void WeekStart()
	{
		// The 16th in these strings is a Wednesday. At 04:00 it still belongs to the week begun on
		// the 9th; at 06:00 it starts its own week.
		Eq(new[] { 9, 9, 16 }, new[] { "15 12:00", "16 04:00", "16 06:00" }.Select(s => UserData.GetWeekStartDate(DateTime.Parse("2026-12-" + s)).Day));
		bool? done = null;
		U.DoWeeklyDeal(r => done = r);
		Assert.True(done);
	}

	[Fact]
	public void Currencies()
	{
		U.GainGold(100); U.UseGold(130);
		U.GainGem(10); U.GainPurchasedGem(5); U.UseGem(3);
		Eq((0.0, 12.0, true, false), (U.CurrentGold, U.CurrentGem, U.EnoughGem(12), U.EnoughGold(1)));
		U.GainGold(130);
		// The expected values put gold at 100 here. A +50 change shows as 150 in cyan, and the gem
		// change 12 − 15 shows as 0 in red.
		U.SetTempCurrency(50, -15, 0);
		MainHeaderManager.ReloadData();
		var h = MainHeaderManager.Instance;
		Eq(("<color=#0FF>150</color>", "<color=#F00>0</color>", "0"), (h.LblGold.text, h.LblGem.text, h.LblFame.text));
		U.ResetTempCurrency();
		var g = U.JustNowGold;
		U.SetTempCurrency(50, -5, 0);
		U.ApplyTempCurrency();
		// JustNowGold keeps the pre-change 100 until ApplyTempCurrency makes gold 150 and gems 12
		// − 5 = 7.
		Eq(("100", 150.0, 7.0, "150"), (g, U.CurrentGold, U.CurrentGem, U.JustNowGold));
	}
}

public class NetworkTests : GameTest, IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own local server, stopped
	/// in Dispose.
	/// </summary>
	readonly Server S = Serve();
	public void Dispose() => S.Stop();

	[Fact]
	public void Backup()
	{
		bool? ok = null;
		U.DoAutoBackup(r => ok = r);
		Until(() => S.Scores.Count > 0);
		var row = JsonMapper.ToObject<EPRowDataForStock>(S.Stock[0]);
		var d = JsonMapper.ToObject<Dictionary<string, string>>(row.data);
		// The stored backup row is expected to hold three entries, including the card and deck
		// JSON exactly as the user data stores them.
		Eq((true, "backup", B.LoginID, U.CardData.StoredJson(), U.DeckData.StoredJson(), 3), (ok, row.kind, row.user, d["Card"], d["Deck"], d.Count));
		Assert.Contains("ddd2-backup," + B.LoginID + "," + row.key, S.Scores[0]);
		var next = B.NextAutoBackup;
		Assert.True(next > DateTime.Now.AddHours(23.9));
		// The next backup is not yet due, so ok still being true shows this callback never ran and
		// no second row was stocked.
		U.DoAutoBackup(r => ok = null);
		Frames(20);
		Eq((1, true), (S.Stock.Count, ok));
		S.Stop();
		B.NextAutoBackup = next = DateTime.Now;
		// With the server stopped and the backup due now, the callback is expected to get false
		// and NextAutoBackup must stay unchanged.
		U.DoAutoBackup(r => ok = r);
		Until(() => ok == false);
		Eq((false, next), (ok, B.NextAutoBackup));
	}

	[Fact]
	public void Friends()
	{
		U.SaveTotalImmediately();
		var body = new StringContent("{\"from\":\"F1\",\"to\":\"" + B.LoginID + "\"}");
		// Posts the request from F1 repeatedly until the server's reply contains ":0".
		Until(() => new HttpClient().PostAsync(EndpointManager.ServerURL + "friends/request", body).Result.Content.ReadAsStringAsync().Result.Contains(":0"));
		Relaunch();
		Until(() => B.NewFriendRequest > 0);
		bool? a = null, b = null;
		ParseUserManager.SendRequestFriend("F1", false, r => a = r);
		ParseUserManager.SendRequestFriend("NOPE", false, r => b = r);
		Until(() => a != null && b != null);
		// The unknown ID must fail and leave the message in RecentError, while the known one
		// succeeds.
		Eq((1, true, false, "No user has the ID NOPE."), (B.NewFriendRequest, a, b, ParseUserManager.RecentError));
	}
}
