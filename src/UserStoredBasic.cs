/*
 * Holds the player's basic save as public fields, which the StoredData base turns to and from JSON
 * with LitJson. Currencies and arousal stones are kept as separate gained and used totals, with
 * score and league figures beside them. Every list and the flag dictionary start empty, except the
 * two ranking restrict lists.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The player's basic data: currencies, progress, flags and settings.
/// </summary>
public class UserStoredBasic : StoredData
{
	public string LoginID;
	public string LoginPS;
	public string DeviceLang;
	public bool IsBetaPlayer;
	public DateTime LastDayCheck;
	public DateTime LastWeekCheck;
	public DateTime NextAutoBackup;
	public string CardListMd5;
	public string DeckListMd5;

	public double GainedGold;
	public double UsedGold;
	public double GainedGem;
	public double UsedGem;
	public double PurchasedGem;
	public double GainedFame;
	public double UsedFame;
	public double GainedArousalStone;
	public double UsedArousalStone;
	public int LimitedCraftStars;
	public double StockedBonus;
	public DateTime BonusDate;

	public List<int> PackOpenSeeds = new List<int>();
	public List<int> ArousalSeeds = new List<int>();
	public bool CanGainDailyPack;
	public int MovieBonusCount;
	public int SharedBonusCount;
	public bool SendAnalytics;

	public List<string> DictCards = new List<string>();
	public List<string> DictEnemys = new List<string>();
	public bool NeedSortCards;
	public List<StoredCardData> CurrentDeckCards = new List<StoredCardData>();
	public List<string> CraftList = new List<string>();
	public string AvatarImage;
	public int AvatarX;
	public int AvatarY;

	public List<string> QuestList = new List<string>();
	public List<string> ClearedMainQuests = new List<string>();
	public int NewQuest;
	public List<StoredMailData> StockedMails = new List<StoredMailData>();
	public Dictionary<string, double> FreeFlgs = new Dictionary<string, double>();
	public List<string> RecentNews = new List<string>();
	public int NewFriendRequest;

	public List<string> AvailableDungeons = new List<string>();
	public List<string> ClearedDungeon = new List<string>();
	public List<string> ClearedDungeonDiffs = new List<string>();
	public int ClearedDifficulty = -1;
	public string RecentDungeon;
	public int RecentDiff;
	public bool RecentSet;
	public bool NotoriousCleared;
	public bool InBattle;
	public string BattleSaveKey;
	public bool InExpedition;
	public int ExpeditionLevel;
	public DateTime ExpeditionEndTime;

	public double BestScore;
	public double WeeklyBestScore;
	public double MasteryPlayed;
	public double MasteryScoreSum;
	public double RankingPlayed;
	public double NewRankingPlayed;
	/// <summary>
	/// This and NewRankingRestrictCards have no initializer, so they are null on a new object and
	/// stay null after LoadData when the JSON lacks them.
	/// </summary>
	public List<string> RankingRestrictCards;
	public List<string> NewRankingRestrictCards;
	public int MasterLeagueRating;
	public int MasterLeagueRank;
	public int MasterLeagueRankMax;

	/// <summary>
	/// LitJson fills only the fields present in the JSON, so a save without the volumes keeps 100
	/// here.
	/// </summary>
	public int BGMVolume = 100;
	public int SEVolume = 100;

	/// <summary>
	/// A bare file name; given to SaveHelper as the place, it lands directly under
	/// Application.persistentDataPath.
	/// </summary>
	public static string StoredPlace()
	{
		return "UserBasic.json";
	}
}
