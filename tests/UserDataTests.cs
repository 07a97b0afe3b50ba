/*
 * Checks the card, deck, pack, awakening, quest, tutorial, dungeon, news, bonus, expedition,
 * craft, league and battle-save rules by calling methods on U. Results are compared with Eq, and
 * stored fields are read through B. Each test asserts on whole tuples at once, so a single failure
 * shows every related value from that step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class UserDataTests : GameTest
{
	static List<StoredCardData> Poss => U.CardData.PossCards;
	/// <summary>
	/// Every card made here has AwakeID "A01" and the same remaining arguments, so tests differ
	/// only in ID and awake flag.
	/// </summary>
	static StoredCardData Card(string id, bool awake = false) => StoredCardData.NewInstance(id, awake, 0, "A01", 1);
	/// <summary>
	/// IDs are joined without separators, so a whole ordered list compares as one string, such as
	/// "C003C007C001".
	/// </summary>
	static string Ids(IEnumerable<string> l) => string.Concat(l);

	[Fact]
	public void NewCards()
	{
		var c = new[] { Card("C009"), Card("C007", true), Card("C003", true), Card("C004") };
		foreach (var x in c) U.AddNewCard(x);
		// The two awakened cards lead the owned list, ahead of C001, the plain C004 lands at index
		// 8 and C009 at 15, and past its first six entries GainedNewCards holds only C009 and
		// C007.
		Eq(("C003C007C001", 8, 15, "C007", "C009C007"), (Ids(Poss.Take(3).Select(x => x.CardID)), Poss.IndexOf(c[3]), Poss.IndexOf(c[0]), B.DictCards[6], Ids(GameData.GainedNewCards.Skip(6))));
		Poss[2].Protected = true;
		var p = new[] { Card("C001"), Card("C002"), Card("C001") };
		U.AddNewCard(p[0]); U.AddNewCard(p[1]); U.AddNewCard(p[2], false);
		// A new C001 inherits protection from the protected C001, C002 does not, and passing false
		// skips that inheritance.
		Eq((true, false, false), (p[0].Protected, p[1].Protected, p[2].Protected));
	}

	[Fact]
	public void DecksAndAvatar()
	{
		var e = Masters.GetAll<EnemyMaster>()[0];
		U.AddNewEnemy(e); U.AddNewEnemy(e);
		var n = Card("C009");
		// Adding the same enemy twice keeps one entry, and with no avatar set AvatarCard is null.
		Eq((1, true, true, false, null), (B.DictEnemys.Count, U.HasEnemyDict("E01"), U.HasCardInDecks(Poss[0].OpenKey), U.IsIncludedInAnyDeck(n), U.AvatarCard()));
		U.AddNewDeckSet("B", new() { n });
		B.CurrentDeckCards.Add(Card("C005"));
		// Once a current deck card exists, the avatar falls back to it, C005; setting AvatarImage
		// then selects C009.
		Eq((true, "C005"), (U.IsIncludedInAnyDeck(n), U.AvatarCard().ID));
		B.AvatarImage = "C009";
		Eq("C009", U.AvatarCard().ID);
	}

	[Fact]
	public void BulkSell()
	{
		var a = new[] { "C001", "C001", "C009", "C009", "C002", "C004" }.Select(x => Card(x)).Append(Card("C003", true)).ToArray();
		foreach (var c in a) U.AddNewCard(c);
		(a[4].Protected, a[5].Sold) = (true, true);
		U.AddNewDeckSet("B", new() { a[1] });
		// With a protected card, a sold card, an awakened card and a deck card all excluded, only
		// a[0] and one C009 are sold.
		var l = U.BulkSellCards();
		Eq((2, a[0], "C009"), (l.Count, l[0], l[1].CardID));
	}

	[Fact]
	public void Packs()
	{
		var s = B.PackOpenSeeds.ToList();
		Eq(5, U.PublishDailyCards().Count(c => c.ThisMaster().SeriesNo == 0));
		// Publishing the daily cards gives five series-0 cards and drops the first six seeds,
		// while the seed list stays at 100 entries.
		Eq(s.Skip(6).Append(100), B.PackOpenSeeds.Take(94).Append(B.PackOpenSeeds.Count));
		for (int i = 1; i < 8; i++)
		{
			var g = U.PublishGemCards(1).Select(c => c.ThisMaster());
			// Each gem pack holds five series-1 cards. Its best rarity is at least 3 for the first
			// five packs and at least 2 after that, and the Star3Proof flag counts up to a cap of
			// 5.
			Eq((5, true, Math.Min(i, 5)), (g.Count(m => m.SeriesNo == 1), g.Max(m => m.Rarity) >= (i < 6 ? 3 : 2), (int)U.GetFreeFlg("Star3Proof")));
		}
	}

	[Fact]
	public void Awakening()
	{
		var f = U.PublishGainedCard("C002", true);
		var c = Poss[5];
		var k = new[] { new StoredCardData { OpenKey = c.OpenKey }, new StoredCardData { OpenKey = c.OpenKey } };
		U.AddNewDeckSet("B", new() { k[0] });
		B.CurrentDeckCards.Add(k[1]);
		U.SetArousalRandom(c);
		// The gained card is awakened at level 3. SetArousalRandom moves c to the front with
		// AwakeID "A01" and a level from 1 to 3, out of 12 owned cards.
		Eq((true, 3, "A01", c, 12, "A01", true), (f.Awaken, f.AwakenLevel, f.AwakeID, Poss[0], Poss.Count, c.AwakeID, c.AwakenLevel is > 0 and < 4));
		// Deck copies that share c's OpenKey take on the same awaken state.
		Assert.All(k, x => Eq((true, c.AwakenLevel), (x.Awaken, x.AwakenLevel)));
	}

	[Fact]
	public void QuestsAndTutorial()
	{
		U.GainArousalStone(1);
		var m = B.StockedMails.Single();
		// Getting a stone clears a daily quest, whose mail pays 50 gold and 10 fame.
		Eq(("Daily quest cleared: Get an awaken stone", 50.0, 10.0, 3), (m.title, m.Gold, m.Fame, B.NewQuest));
		U.UseArousalStone(1);
		m = B.StockedMails[1];
		// Using a stone clears main quest Q02, whose mail pays 50 gems, while Q01 stays open.
		Eq(("Quest cleared: Awaken a card", 50.0, "Q01", "Q02"), (m.title, m.Gem, Ids(B.QuestList), Ids(B.ClearedMainQuests)));
		U.CheckQuestStates("Init", "");
		U.CheckQuestStates("Appear", "D01");
		B.CanGainDailyPack = true;
		Eq(("Q01Q03Q04", "Q01", 7), (Ids(B.QuestList), U.RecentQuest().ID, U.TownAlertCount()));
		U.RefreshDailyQuest();
		Eq((1, 1), (B.QuestList.Count, B.NewQuest));
		var d = DescPanel.Instance;
		U.OpenTutorial(10, 8);
		var a = d.TutorialObj.activeSelf;
		U.OpenTutorial(8);
		Eq((false, true, "Pick the cards you take into this battle."), (a, d.TutorialObj.activeSelf, d.LblTutorial.text));
		U.CloseTutorial();
		U.OpenTutorial(8);
		a = d.TutorialObj.activeSelf;
		U.OpenTutorial(10, 8);
		// OpenTutorial(10, 8) shows nothing until tutorial 8 has been shown and closed. After
		// that, 8 does not reopen, and 10 does.
		Eq((false, true), (a, d.LblTutorial.text.StartsWith("This card is")));
	}

	[Fact]
	public void DungeonsAndNews()
	{
		var now = DateTime.Now;
		var a = B.AvailableDungeons;
		// The bonus dungeon D10 is expected except on Fridays and on days of the month where day %
		// 4 is 2.
		var bonus = now.DayOfWeek != DayOfWeek.Friday && now.Day % 4 != 2 ? "D10" : "";
		U.ResetDungeonList();
		var d = U.GetDailyDungeon();
		Eq(("D01" + bonus, "D03D04D05D06D07"), (Ids(a), Ids(d.Select(x => x.ID).Order())));
		// The daily dungeon list is five of D03 to D07 and stays the same across calls.
		Eq(d, U.GetDailyDungeon());
		U.ClearDungeon(DungeonMaster.GetByID("D01"), 0);
		// Clearing D01 unlocks D02, clears Q01 and mails 100 gold, while ClearedDifficulty stays
		// -1.
		Eq(("D01D02" + bonus, "Q01", 100.0, -1), (Ids(a), Ids(B.ClearedMainQuests), B.StockedMails[0].Gold, B.ClearedDifficulty));
		U.ClearDungeon(DungeonMaster.GetByID("D02"), 0);
		// Clearing D02 unlocks D08 and D09, puts the first daily dungeon at index 2, sets
		// ClearedDifficulty to 0 and records "D01-0D02-0".
		Eq(("D01D02D08D09" + bonus, d[0].ID, 0, "D01-0D02-0"), (Ids(a.Where(x => x != a[2])), a[2], B.ClearedDifficulty, Ids(B.ClearedDungeonDiffs)));
		B.ClearedDifficulty = 1;
		U.ResetDungeonList();
		Eq(Ids(new[] { "D01", "D02", d[0].ID, d[1].ID, "D09", "D11", bonus }.Order()), Ids(a));
		for (int i = 0; i < 25; i++) U.AddNews("n" + i);
		// News keeps the newest 20 entries, n5 to n24, so n4 counts as unseen again.
		Eq((20, "n5", true, false), (B.RecentNews.Count, B.RecentNews[0], U.CanSeeNews("n4"), U.CanSeeNews("n24")));
	}

	[Fact]
	public void BonusesAndExpedition()
	{
		B.BonusDate = DateTime.Now.AddDays(-1);
		var a = U.BonusPoint;
		U.GainStockSoul(2);
		U.UseBonusPoint();
		// A day after BonusDate, 5 points are available; one is used and 2 stocked souls are
		// added, giving 4 left and a total of 6.
		Eq((5, 4, 6), (a, U.BonusPoint, U.TotalBonusPoint));
		B.BonusDate = DateTime.Now.AddHours(-2.5);
		a = U.BonusPoint;
		U.BonusPoint = 0;
		U.UseBonusPoint();
		U.GainBonusOfWatchMovie();
		U.GainBonusOfShareGame();
		Eq((2, 0, 1.0, 9, 0, 20.0, "20"), (a, U.BonusPoint, B.StockedBonus, B.MovieBonusCount, B.SharedBonusCount, U.CurrentGem, MainHeaderManager.Instance.LblGem.text));
		U.StartExpedition(2, DateTime.MaxValue);
		Eq((true, 2), (B.InExpedition, B.ExpeditionLevel));
		var r = U.FinishExpedition();
		// An expedition yields five rewards, and their sum plus the 20 gems held before matches
		// gold + fame + gems.
		Eq((false, 5, r.Sum(x => x.RewardValue) + 20.0), (B.InExpedition, r.Count, U.CurrentGold + U.CurrentFame + U.CurrentGem));
	}

	[Fact]
	public void CraftList()
	{
		var l = B.CraftList.ToList();
		var r = l.Select(id => CardMaster.GetByID(id).Rarity);
		// The craft list has 16 distinct cards: six of rarity 1 and two of rarity 4.
		Eq((16, 16, 6, 2), (l.Count, l.Distinct().Count(), r.Count(x => x == 1), r.Count(x => x == 4)));
		U.ResetCraftCardList();
		Eq(l, B.CraftList);
		l.Take(6).ToList().ForEach(U.AddCraftCard);
		// Adding six cards appends them and drops the two oldest.
		Eq(l.Skip(2).Concat(l.Take(6)), B.CraftList);
	}

	[Fact]
	public void League()
	{
		Eq((false, 10.0), (U.GetRewardForMaster(10), B.MasteryScoreSum));
		(B.MasteryPlayed, B.RecentSet, B.MasterLeagueRank, B.MasterLeagueRankMax) = (5, true, 7, 2);
		Eq((true, false), (U.GetRewardForMaster(20), B.RecentSet));
		U.SetMasterLeagueRate(3);
		B.MasterLeagueRank = 1;
		U.SetMasterLeagueRate(3);
		// Rank 1 raises the recorded best from 2 to 5, and the rate change is 3.
		Eq((5, 3), (B.MasterLeagueRankMax, U.LeagueRateVary));
		Func<int, float, int> R = UserData.CalcedGainedRate;
		// Worked values: 1000 at factor 1 gives -100, 300 gives 0, 2400 gives -300, and 0 at
		// factor 0.5 gives 250.
		Eq((-100, 0, -300, 250), (R(1000, 1), R(300, 1), R(2400, 1), R(0, .5f)));
	}

	[Fact]
	public void BattleResume()
	{
		string p = BattleStoredBasic.StoredPlace(), s = "";
		SaveHelper.Save(p, "");
		// An empty save does not count as existing, so the state is 0.
		Eq((0, false), (U.InBattleState(), SaveHelper.ExistSave(p)));
		(B.InBattle, B.BattleSaveKey) = (true, "k");
		foreach (var k in new[] { null, "", "{\"BattleSaveKey\":\"x\"}", "{\"BattleSaveKey\":\"k\"}" }) { if (k != null) SaveHelper.Save(p, k); s += U.InBattleState(); }
		// In battle, a missing or empty save gives -2, a non-matching key gives -1, and the
		// matching key gives 1.
		Eq("-2-2-11", s);
	}
}
