/*
 * Keeps one player's save state in three stored blocks (basic profile, owned cards, decks) and
 * runs the game rules that change it: currencies, card packs and awakening, quests, dungeon
 * unlocks, bonus timers, daily and weekly resets and backups. Most methods only change BasicData,
 * CardData or DeckData in memory and set the NeedAutoSave flag through SaveBasic. The flag is
 * flushed to disk by a 60-second coroutine, by SaveTotalImmediately, or when the app pauses or
 * quits. Before any of this runs, LoadUser (or SetInitAllStored) must fill the three blocks, then
 * Init for a new profile, then AfterLoad. Pack and awakening rolls draw their seeds from stored
 * seed lists, so a roll's outcome is fixed by saved state.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using LitJson;

public class UserData : Singleton<UserData>
{
	#region Static Params
	/// <summary>
	/// Bonus points refill one per BONUS_CHARGE_SEC seconds, up to BONUS_MAX; see BonusPoint for
	/// how both are used.
	/// </summary>
	public static double BONUS_CHARGE_SEC = 3600;
	public static double BONUS_MAX = 5;
	public static double DECK_POSS_MAX = 24;
	public static double DECK_INCLUDE_CARD_MAX = 10;
	public static double DRINK_COST_GEM = 100;
	public static double PACK_COST_GEM = 100;
	public static double DRINK_COST_FAME = 100;
	/// <summary>
	/// Shifts times by this many hours before taking the date, so the game day turns over at 05:00
	/// and not at midnight; 03:00 on the 10th still counts as the 9th.
	/// </summary>
	public static double DAY_CHANGE_CHECK_HOUR = -5;
	public static double PACK_CARD_NUM = 5;
	public static double SAME_CARD_POSS_MAX = 2;
	public static double RECENT_NEWS_POSS_MAX = 20;

    public static double POSS_LIMIT_OPEN_MAX = 1500;
    public static double POSS_LIMIT_PER_OPEN = 50;

    public static double MASTERY_PLAY_NUM = 5;
    public static double RANKING_PLAY_NUM = 5;

	/// <summary>
	/// Number of seeds kept in each of the pack and awakening seed lists.
	/// </summary>
	public static int SEED_COUNT_MAX = 100;

	public static double FAME_COST_ADD_AROUSAL = 100;
	#endregion

	#region AutoSave
	public float AutoSaveTime = 60.0f;
	#endregion

	#region Stored Datas
	/// <summary>
	/// The three stored blocks are written separately; BasicData also holds MD5 checksums of the
	/// other two, which are set in DoSaveDelayed.
	/// </summary>
	public UserStoredBasic BasicData;
	public UserStoredCards CardData;
	public UserStoredDeckSet DeckData;
	#endregion

	#region Total User's Singleton Data
	public static UserData Instance 
	{ 
		get { return mInstance; }
		set { mInstance = value; }
	}
	#endregion

	#region Temporary Values
	/// <summary>
	/// Pending currency changes shown by the JustNow* getters until ApplyTempCurrency commits them
	/// or ResetTempCurrency drops them.
	/// </summary>
	public double TempGoldAdd = 0;
	public double TempGemAdd = 0;
	public double TempFameAdd = 0;
	#endregion
	#region Rankings
	public int LeagueRankVary = 0;
	public int LeagueRateVary = 0;
	#endregion

	#region Constractor
	// Use this for initialization
	void Awake () 
	{
		// Registers this component as the shared instance before the autosave loop starts.
		Instance = this;
		StartCoroutine(_WaitForSave());

	}

	/// <summary>
	/// Checks every 60 seconds and saves only once GameData reports loading is prepared, so an
	/// autosave cannot write the blocks before they are loaded.
	/// </summary>
	private IEnumerator _WaitForSave()
    {
        while (true)
        {
            yield return new WaitForSeconds(60.0f);
            if (GameData.Instance.LoadingPrepared)
            {
                DoSaveDelayed();
            }
        }
    }

	/// <summary>
	/// Writes all three blocks only when something is marked dirty. Cards and decks are written
	/// first, then their checksums go into BasicData, and BasicData is written last, so the basic
	/// block always carries hashes of the child data written in the same pass.
	/// </summary>
	private void DoSaveDelayed()
	{
		if (!NeedAutoSave) return;
		AutoSaveTime = 60.0f;
		NeedAutoSave = false;
		CardData.SaveData(UserStoredCards.StoredPlace());
		DeckData.SaveData(UserStoredDeckSet.StoredPlace());
		// The salt is appended to the JSON before hashing, so CheckCardSaveMD5 and
		// CheckDeckSaveMD5 must hash with the same salt to match.
		BasicData.DeckListMd5 = StringHelper.Md5Sum( DeckData.StoredJson() + CHILD_DATA_MD5_SALT );
		BasicData.CardListMd5 = StringHelper.Md5Sum( CardData.StoredJson() + CHILD_DATA_MD5_SALT );
		BasicData.SaveData( UserStoredBasic.StoredPlace());
		// Flushes PlayerPrefs to disk at once instead of waiting for Unity to do it.
		PlayerPrefs.Save();
	}
	#endregion
	#region For Server Stuff
	/// <summary>
	/// Uploads at most one backup per 24 hours, holding the three stored JSON blocks in one JSON
	/// dictionary. OnEnd gets the upload result; if the next backup is not yet due, nothing is sent
	/// and OnEnd is not called.
	/// </summary>
	public void DoAutoBackup(UnityEngine.Events.UnityAction<bool> OnEnd = null)
	{
		if(Instance.BasicData.NextAutoBackup < GameData.RealTime)
		{
			EPDataForPostStock data = new EPDataForPostStock();
			string key = S.R(16);
			data.AddPostPut(GameServerHelper.StockTable, EPRowDataForStock.NewInstance(key, Instance.BasicData.LoginID, "backup", LitJson.JsonMapper.ToJson(new Dictionary<string, string>(){{"Basic",Instance.BasicData.StoredJson()},{"Card",Instance.CardData.StoredJson()},{"Deck",Instance.DeckData.StoredJson()}}), GameData.RealTime));
			GameServerHelper.PostStock(data, (bool r)=> {
				if(r)
				{
					// The next backup is scheduled only after a successful upload, so a failed
					// upload is retried on the next call.
					Instance.BasicData.NextAutoBackup = GameData.RealTime.AddHours(24);
					EPDataForPostScore dd = new EPDataForPostScore();
					// Posts a second row that names the backup key with the login ID, so the
					// stored backup can be found again later; its result is ignored.
					dd.AddPostPut("ddd2-backup", EPRowDataForPostScore.NewInstance(S.R(16), Instance.BasicData.LoginID, 0, S.F("ddd2-backup,{0},{1}", Instance.BasicData.LoginID, key), key));
					GameServerHelper.PostScore(dd, (bool r2)=> {

					});
				}
				else
				{

				}
				AsyncManager.RunBoolReturn(OnEnd, r);
			});
		}
	}
	#endregion
	#region Saves
	/// <summary>
	/// Replaces all three blocks with fresh, empty data.
	/// </summary>
	public void SetInitAllStored()
	{
		BasicData = new UserStoredBasic();
		CardData = new UserStoredCards();
		DeckData = new UserStoredDeckSet();
	}

	/// <summary>
	/// 基本情報
	/// </summary>
	public void SaveBasic() //ユーザー情報を保存します。
	{
		// SaveCards, SaveDecks and SaveTotal all come here; each one only marks the data dirty,
		// and DoSaveDelayed writes all three blocks together.
		NeedAutoSave = true;
	}


	/// <summary>
	/// カード情報
	/// </summary>
	public void SaveCards() //カード情報を保存します。
	{
		SaveBasic();
	}


	/// <summary>
	/// デッキ情報
	/// </summary>
	public void SaveDecks() //デッキ情報を保存します。
	{
		SaveBasic();
	}

	/// <summary>
	/// 全情報
	/// </summary>
	public void SaveTotal() //全情報を保存します。
	{
		SaveBasic();

	}
	/// <summary>
	/// Marks dirty and writes at once, instead of waiting up to 60 seconds for the coroutine.
	/// </summary>
	public void SaveTotalImmediately()
	{
		SaveTotal();

		DoSaveDelayed();
	}

    /// <summary>
    /// Returns true when the stored card checksum matches the current card JSON.
    /// </summary>
    public bool CheckCardSaveMD5()
    {
        return BasicData.CardListMd5 == StringHelper.Md5Sum( CardData.StoredJson() + CHILD_DATA_MD5_SALT );
    }

    public bool CheckDeckSaveMD5()
    {
        return BasicData.DeckListMd5 == StringHelper.Md5Sum( DeckData.StoredJson() + CHILD_DATA_MD5_SALT );
    }
    /// <summary>
    /// とりあえずセーブを削除する処理（デバッグ用）
    /// </summary>
    public void DeleteAllSaveData()
    {


        // Also removes the in-battle save and the Parse settings file; clearing NeedAutoSave stops
        // a pending autosave from writing the old data back.
        SaveHelper.Delete(UserStoredBasic.StoredPlace());
        SaveHelper.Delete(UserStoredCards.StoredPlace());
        SaveHelper.Delete(UserStoredDeckSet.StoredPlace());
        SaveHelper.Delete(BattleStoredBasic.StoredPlace());
        SaveHelper.Delete("Parse.settings");
		NeedAutoSave = false;
    }


    /// <summary>
    /// ローカルデータを使用する。
    /// </summary>
    public bool LoadUser() //ローカルデータを取得
    {
        // Returns false when any block could not be loaded and was replaced with an empty one.
        bool ret = true;

        BasicData = StoredData.LoadData<UserStoredBasic>(UserStoredBasic.StoredPlace());
        if (ReferenceEquals(BasicData, null)) { BasicData = new UserStoredBasic(); ret = false; }
        //セーブデータが読み込めなかったからinit
        CardData = StoredData.LoadData<UserStoredCards>(UserStoredCards.StoredPlace()); 
		if (ReferenceEquals(CardData, null)) { CardData = new UserStoredCards();ret = false; }
        //セーブデータが読み込めなかったからinit
        DeckData = StoredData.LoadData<UserStoredDeckSet>(UserStoredDeckSet.StoredPlace());
		if (ReferenceEquals(DeckData, null)) { DeckData = new UserStoredDeckSet(); ret = false; }
		//セーブデータが読み込めなかったからinit

		if (BasicData.IsBetaPlayer == true) 
		{ 
			BasicData = new UserStoredBasic(); 
			CardData = new UserStoredCards();
			DeckData = new UserStoredDeckSet();
			ret = false;
		}
        return ret;
    }

    #endregion

    #region Init After Load
	public void Init()
	{
		// Sets up a brand-new profile: random 8-character login credentials and the week and day
		// checks set to now.
		BasicData.DeviceLang = Application.systemLanguage.ToString();
		BasicData.LoginID = StringHelper.RandomString(8);
		BasicData.LoginPS = StringHelper.RandomString(8);
		BasicData.LastWeekCheck = BasicData.LastDayCheck = GameData.RealTime;
		// Sets BonusDate BONUS_CHARGE_SEC * BONUS_MAX seconds (5 hours) in the past, so BonusPoint
		// starts full at 5.
		BasicData.BonusDate = GameData.RealTime.AddSeconds(-BONUS_CHARGE_SEC * BONUS_MAX);
	}
	#region ゲーム初期化
    /// <summary>
    /// First-launch setup: unlocks the easy-only dungeon, gives each card master's FirstCard
    /// copies, and builds a default deck from all owned cards.
    /// </summary>
    public void InitAfterLoad()
    {

		CheckQuestStates("Init", string.Empty);
		AddDungeonList(Masters.GetOneByCond<DungeonMaster>((DungeonMaster m) => { return m.EasyOnly; }).ID);
		BasicData.MovieBonusCount = 10;
		BasicData.SharedBonusCount = 1;

		BasicData.MasterLeagueRating = 1000;
		BasicData.MasterLeagueRank = BasicData.MasterLeagueRankMax = 0;

		ResetCraftCardList();
		foreach(CardMaster m in Masters.GetByCond<CardMaster>((CardMaster m) => {return m.FirstCard > 0;}))
		{
			for (int i = 0; i < m.FirstCard; i++)
			{
				// Adding with CheckProtect false skips copying the protect flag; each new card ID
				// still goes into the card dictionary.
				AddNewCard(StoredCardData.NewInstance(m.ID), false);
			}
		}
		// Starting cards should not appear as new, so AddNewCard's ThisIsNew marks are cleared
		// here.
		CardData.PossCards.ForEach((StoredCardData c) => {c.ThisIsNew = false;});
		// The deck gets a new list object holding the same card objects as PossCards.
		AddNewDeckSet("Default Deck", CardData.PossCards.ToList<StoredCardData>());
    }

	/// <summary>
	/// Runs after every load: refills empty seed lists, runs first-launch setup when needed,
	/// applies one-time data changes, then marks everything for saving.
	/// </summary>
	public void AfterLoad()
	{
		// PackOpenSeeds is read without a null check here, so the loaded block must hold a list.
		if(BasicData.PackOpenSeeds.Count <= 0)
		{
		 	BasicData.PackOpenSeeds = null;
		 	BasicData.PackOpenSeeds = new List<int>();
			for (int i = 0; i < SEED_COUNT_MAX; i++)
			{
				BasicData.PackOpenSeeds.Add(UnityEngine.Random.Range(0, 100000000));
			}
		}

		if
		(
			BasicData.ArousalSeeds == null || BasicData.ArousalSeeds.Count <= 0
		)
		{
		 	BasicData.ArousalSeeds = null;
		 	BasicData.ArousalSeeds = new List<int>();
		}
		
		if(BasicData.ArousalSeeds.Count <= 0)
		{
			// Starts from the current count, which is 0 inside this branch, so this fills the list
			// with SEED_COUNT_MAX seeds.
			for (int i = BasicData.ArousalSeeds.Count; i < SEED_COUNT_MAX; i++)
			{
				BasicData.ArousalSeeds.Add(UnityEngine.Random.Range(0, 100000000));
			}
		}

		if(GameData.Instance.ThisIsFirstLaunch) 
		{
			Instance.InitAfterLoad();
		}

		// One-time change gated by a free flag: scores are zeroed and every cleared-difficulty
		// record at difficulty 5 or higher is dropped.
		if(GetFreeFlg(FREE_FLG_BESTSCORE_RESET_v110) <= 0)
		{
			SetFreeFlg(FREE_FLG_BESTSCORE_RESET_v110, 1);
			BasicData.BestScore = BasicData.WeeklyBestScore = 0;
			BasicData.ClearedDungeonDiffs = BasicData.ClearedDungeonDiffs.Where((string d) => { return CheckDiff(d, 5); }).ToList();
		}


		// Restores default league values when a loaded profile has no rating.
		if(BasicData.MasterLeagueRating <= 0)
		{
			BasicData.MasterLeagueRating = 1000;
			BasicData.MasterLeagueRank = BasicData.MasterLeagueRankMax = 0;
		}

		ParseUserManager.Instance.OpenApp();
		SaveTotal();
	}

	/// <summary>
	/// Keys have the form "id-diff". Returns false when the second hyphen-separated part parses to
	/// a number of at least val: with val 5, "abc-5" gives false and "abc-3" gives true. A key with
	/// no hyphen gives true.
	/// </summary>
	bool CheckDiff(string key, int val)
	{
		string[] parts = key.Split('-');
		if(parts.Length >= 2)
		{
			int diff = int.Parse(parts.Skip(1).First());
			if(diff >= val)
			{
				return false;
			}
		}
		return true;
	}
	#endregion
	#endregion
	#region ゲーム日付判定
	/// <summary>
	/// Compares game days (shifted by DAY_CHANGE_CHECK_HOUR) of the last check and now, and runs
	/// the daily reset when they differ.
	/// </summary>
	public bool CheckDayChange()
	{
		if(BasicData.LastDayCheck.AddHours(DAY_CHANGE_CHECK_HOUR).Date != GameData.RealTime.AddHours(DAY_CHANGE_CHECK_HOUR).Date)
		{
			DoDailyDeal();
			return true;
		}
		else
		{
            return false;
		}
	}
	/// <summary>
	/// CheckWeekly also stores the new week start, so a second call in the same week returns false.
	/// </summary>
	public bool CheckWeekChange()
	{
        if (CheckWeekly())
        {
            return true;
        }
        else
        {
            return false;
        }
	}
	#endregion
	#region 毎日、毎週のLogin処理
	/// <summary>
	/// Daily reset: restores bonus counts and the daily pack, clears daily play counters, craft
	/// stars and restricted card lists, rerolls the craft list, drops daily quests and rebuilds the
	/// dungeon list.
	/// </summary>
	public void DoDailyDeal()
	{
		BasicData.LastDayCheck = GameData.RealTime;
		LoadingPanel.Open(string.Empty);
		BasicData.CanGainDailyPack = true;
		BasicData.MovieBonusCount = 10;
		BasicData.SharedBonusCount = 1;
		BasicData.SendAnalytics = true;
		BasicData.RecentDungeon = string.Empty;
		BasicData.RecentDiff = 0;
		BasicData.LimitedCraftStars = 0;
		BasicData.RecentSet = false;
		BasicData.MasteryPlayed = 0;
		BasicData.MasteryScoreSum = 0;
		BasicData.RankingPlayed = 0;
		BasicData.NewRankingPlayed = 0;
		// On a game-day Wednesday, the mastery and ranking play counters are set to the play limit
		// instead of 0.
		if(GameData.RealTime.AddHours(DAY_CHANGE_CHECK_HOUR).Date.DayOfWeek == DayOfWeek.Wednesday)
		{
			BasicData.MasteryPlayed = BasicData.RankingPlayed = BasicData.NewRankingPlayed = RANKING_PLAY_NUM;
		}
		BasicData.NotoriousCleared = false;
		ResetCraftCardList();
		RefreshDailyQuest();

		BasicData.RankingRestrictCards = null;
		BasicData.NewRankingRestrictCards = null;


		ResetDungeonList();
		LoadingPanel.Close();
		SaveBasic();
	}
	
	/// <summary>
	/// Weekly reset runs the daily reset first, clears both ranking restriction lists, saves and
	/// reports true to OnEnd.
	/// </summary>
	public void DoWeeklyDeal(UnityAction<bool> OnEnd)
	{
        DoDailyDeal();
		BasicData.RankingRestrictCards = null;
		DoWeeklyDeal2(OnEnd);

	}	
    void DoWeeklyDeal2(UnityAction<bool> OnEnd)
    {

        DoWeeklyDeal3(OnEnd);
    }
    void DoWeeklyDeal3(UnityAction<bool> OnEnd)
	{
        DoWeeklyDeal4(OnEnd);
	}
    public void DoWeeklyDeal4(UnityAction<bool> OnEnd)
	{
		BasicData.NewRankingRestrictCards = null;
        FinishWeeklyDeal(OnEnd);
	}
    void FinishWeeklyDeal(UnityAction<bool> OnEnd)
	{
		SaveTotal();

		AsyncManager.RunBoolReturn(OnEnd, true);
	}
	#endregion

	#region Calced
	/// <summary>
	/// Returns 100 minus a value based on rate and CurrentValue. CurrentValue at most 500 lowers
	/// that value, and 2000 or more raises it. With rate 0.5: CurrentValue 1000 gives 100-100=0;
	/// 300 gives 100-(100-100)=100; 2500 gives 100-(100+250)=-250.
	/// </summary>
	public static int CalcedGainedRate(int CurrentValue, float rate)
	{
		int BaseRate = 100;
		int BaseRateOrg = 200;
		int BaseRateCalced = Mathf.RoundToInt(BaseRateOrg * rate);
		if(CurrentValue <= 500)
		{
			BaseRateCalced -= Mathf.RoundToInt((500-CurrentValue) * 0.5f);
		}
		if(CurrentValue >= 2000)
		{
			BaseRateCalced += Mathf.RoundToInt((CurrentValue-2000) * 0.5f);
		}

		return BaseRate - BaseRateCalced;
	}

    void AddRankerRewardCard(int type)
    {

    }


    #endregion

    #region Getter Setter
	#region BGM SE
	/// <summary>
	/// Stored as an integer percent; setting 0.75 stores 75 and reading it back gives 0.75.
	/// </summary>
	public float BGMVolume 
	{
		get { return BasicData.BGMVolume * 0.01f; }
		set { BasicData.BGMVolume = Mathf.RoundToInt( value * 100 ); }
	}

	public float SEVolume 
	{
		get { return BasicData.SEVolume * 0.01f; }
		set { BasicData.SEVolume = Mathf.RoundToInt( value * 100 ); }
	}
	#endregion
	#region Currency
	#region Gain

	/// <summary>
	/// 取得　こういうのがもしかしたら可変でいるかも
	/// </summary>
	/// <param name="val">Value.</param>

	public void GainGold(double val) //マナを増やす。
	{
		// Currencies are kept as running totals of gained and used amounts; the Current* getters
		// take the difference.
		BasicData.GainedGold += val;
	}

	public void GainGem(double val) //ジェムを増やす。
	{
		BasicData.GainedGem += val;
	}

	public void GainFame(double val) //フェイムを増やす
	{
		BasicData.GainedFame += val;
	}

	public void GainPurchasedGem(double val) //課金ジェムを増やす
	{
		BasicData.PurchasedGem += val;
	}

	public void GainArousalStone(double val)
	{
		BasicData.GainedArousalStone += val;
		// Each arousal stone gain raises the "GainArousal" quest event.
		CheckQuestStates("GainArousal", "1");
	}

	/// <summary>
	/// True once any purchased gem has been recorded.
	/// </summary>
	public bool PurchasedUser
	{
		get{return BasicData.PurchasedGem > 0;}
	}
	#endregion
	#region Use

	/// <summary>
	/// つかう
	/// </summary>
	/// <param name="value">Value.</param>

	public void UseGold(double val) //マナを使用する。
	{
		BasicData.UsedGold += val;
	}

	public void UseGem(double val) //ジェムを使用する。
	{
		BasicData.UsedGem += val;
	}

	public void UseFame(double val) //フェイムを使用する。
	{
		BasicData.UsedFame += val;
	}

	public void UseArousalStone(double val)
	{
		BasicData.UsedArousalStone += val;
		// Spending stones raises the "AddArousal" quest event.
		CheckQuestStates("AddArousal", "1");
	}

	public void UseCraftStar(int value)
	{
		// Craft stars are counted as used stars, and the daily reset sets the count back to 0;
		// CurrentCraftStar subtracts it from LIMITED_CRAFT_STARS_MAX.
		BasicData.LimitedCraftStars += value;
	}

	#endregion
	#region Gain to Stock Like Ranking
	/// <summary>
	/// とっとく系
	/// </summary>
	/// <param name="val">Value.</param>
	public void GainStockSoul(double val)
	{
		BasicData.StockedBonus += val;
	}
	#endregion
	#region Current
	/// <summary>
	/// 所持数
	/// </summary>
	/// <value>The current gold.</value>

	public double CurrentGold //現在の所持マナを取得する
	{
		// Gained minus used, kept from going below 0 by NumberHelper.Range.
		get { return NumberHelper.Range(0, BasicData.GainedGold - BasicData.UsedGold, double.MaxValue); }
	}

	public double CurrentGem //現在の所持ジェムを取得する
	{
		// Purchased gems add to gained gems; one used total covers both.
		get { return NumberHelper.Range(0, BasicData.GainedGem + BasicData.PurchasedGem - BasicData.UsedGem, double.MaxValue); }
	}

	public double CurrentFame //現在の所持フェイムを取得する
	{
		get { return NumberHelper.Range(0, BasicData.GainedFame - BasicData.UsedFame, double.MaxValue); }
	}

	public double CurrentArousalStone
	{
		get { return NumberHelper.Range(0, BasicData.GainedArousalStone - BasicData.UsedArousalStone, double.MaxValue); }
	}

	public int CurrentCraftStar
	{
		// With the max of 20 and 7 stars used, this returns 13.
		get { return LIMITED_CRAFT_STARS_MAX - BasicData.LimitedCraftStars; }
	}
	#endregion
	#region Has
	/// <summary>
	/// 足りているか
	/// </summary>
	/// <returns><c>true</c>, if enough gold was ed, <c>false</c> otherwise.</returns>
	/// <param name="value">Value.</param>

	public bool EnoughGold(double value) //足りるかどうか
	{
		return CurrentGold >= value;
	}

	public bool EnoughGem(double value) //足りるかどうか
	{
		return CurrentGem >= value;
	}

	public bool EnoughFame(double value) //足りるかどうか
	{
		return CurrentFame >= value;
	}

	public bool EnoughArousalStone(double value) //足りるかどうか
	{
		return CurrentArousalStone >= value;
	}
	
	public bool EnoughCraftStar(int value)
	{
		return CurrentCraftStar >= value;
	}
	#endregion
	#endregion
	#region StoredCards
	/// <summary>
	/// Delete the card.
	/// </summary>
	/// <param name="Target">Target.</param>
	/// カードを削除
	public void DeleteCard(StoredCardData Target)
	{
		// Removes only from PossCards; decks keep their own references to the card.
		CardData.PossCards.Remove(Target);
	}
	#endregion
	#region StoredDeckSet
	/// <summary>
	/// Adds the new deck set.
	/// </summary>
	/// <param name="InputName">Input name.</param>
	/// <param name="CardList">Card list.</param>
	/// 新しいデッキを追加します。
	public void AddNewDeckSet(string InputName, List<StoredCardData> CardList)
	{
		// The deck keeps the list it is given as is, so the caller should not reuse that list for
		// anything else.
		DeckData.Decks.Add(new StoredDeckSet(){DeckName = InputName, Cards = CardList});
	}

	/// <summary>
	/// Deletes the deck set.
	/// </summary>
	/// <param name="Target">Target.</param>
	/// デッキを削除
	public void DeleteDeckSet(StoredDeckSet Target)
	{
		DeckData.Decks.Remove(Target);
	}

	/// <summary>
	/// Inserts the card in display order and returns whether it was new to the card dictionary.
	/// With CheckProtect, a card whose ID already has a protected copy is protected too.
	/// </summary>
	public bool AddNewCard(StoredCardData card, bool CheckProtect = true)
	{
		if(CheckProtect)
		{
			if(ProtectedSameCardID(card.CardID))
			{
				card.Protected = true;
			}
		}
		int sort = 0;
		// PossCards keeps awakened cards first, each group ordered by master Order. An awakened
		// card goes after the awakened cards with a lower Order. A plain card counts every
		// awakened card plus the plain cards with a lower Order, so it lands inside the plain
		// group.
		if(card.Awaken)
		{
			sort = CardData.PossCards.Where((StoredCardData c) => {return c.Awaken && c.ThisMaster().Order < card.ThisMaster().Order;}).Count();
		}
		else
		{
			sort = CardData.PossCards.Where((StoredCardData c) => {return c.Awaken || c.ThisMaster().Order < card.ThisMaster().Order;}).Count();
		}
		CardData.PossCards.Insert(sort, card);
		BasicData.NeedSortCards = true;
		if(AddCardDict(card))
		{
			card.ThisIsNew = true;
		}
		// Returns ThisIsNew as set before the call when the ID is already in the dictionary.
		return card.ThisIsNew;
	}

	public bool ProtectedSameCardID(string CardID)
	{
		foreach(StoredCardData cd in CardData.PossCards)
		{
			if(cd.Protected && cd.CardID == CardID)
			{
				return true;
			}
		}
		return false;
	}
	#region Protect
	public void ProtectCard(StoredCardData scd, bool val)
	{
		scd.Protected = val;
	}
	#endregion
	#region Sort
	/// <summary>
	/// Awakened cards first, then higher rarity, then ascending master Order.
	/// </summary>
	public void SortPossCard()
	{
		CardData.PossCards.Sort
		(
			(a,b) => 
			{
				if(a.Awaken && !b.Awaken) return -1;
				if(!a.Awaken && b.Awaken) return 1;
				if(a.ThisMaster().Rarity > b.ThisMaster().Rarity) return -1;
				if(a.ThisMaster().Rarity < b.ThisMaster().Rarity) return 1;
				return a.ThisMaster().Order - b.ThisMaster().Order;
			}
		);
	}
	#endregion
	#region Dict
	public bool HasCardDict(string key)
	{
		return BasicData.DictCards.Contains(key);
	}
	#endregion
	#region Search Cards in decks
	/// <summary>
	/// Cards are matched across decks by OpenKey, not by CardID, so two copies of one card are told
	/// apart.
	/// </summary>
	public bool HasCardInDecks(string key)
	{

		foreach(StoredDeckSet sds in DeckData.Decks)
		{
			foreach(StoredCardData scd in sds.Cards)
			{
				if(scd.OpenKey == key) return true;
			}
		}
		return false;
	}
	public bool IsIncludedInAnyDeck(StoredCardData cd)
	{
		foreach(StoredDeckSet sds in DeckData.Decks)
		{
			foreach(StoredCardData scd in sds.Cards)
			{
				if(scd.OpenKey == cd.OpenKey) return true;
			}
		}
		return false;
	}
	#endregion
	#region for BulkSell List
	/// <summary>
	/// Builds the list of cards that can be sold in bulk. Candidates are unsold, unprotected and
	/// not awakened, and cards in a deck are visited first so they count as the kept copies. Up to
	/// SAME_CARD_POSS_MAX copies of each ID are kept, or one copy for rarity 4 and above; the
	/// remaining copies are listed unless they are in a deck. Example: three rarity-2 copies in no
	/// deck means two are kept and the third is listed.
	/// </summary>
	public List<StoredCardData> BulkSellCards()
	{
		List<string> dupped_check = new List<string>();
		List<StoredCardData> list = new List<StoredCardData>();
        var sames = CardData.PossCards.Where((StoredCardData c) => { return c.Sold == false && c.Protected == false && c.Awaken == false; }).ToList();
		sames = sames.OrderBy((StoredCardData c) => {return IsIncludedInAnyDeck(c) ? 0 : 1;}).ToList();
        foreach (var cd in sames)
        {
			if(dupped_check.Where((string id) => { return id == cd.CardID; }).Count() >= SAME_CARD_POSS_MAX)
			{
				// Deck cards past the limit are skipped and do not count toward the kept copies.
				if(IsIncludedInAnyDeck(cd)) continue;
				list.Add(cd);
			}
			else if(cd.ThisMaster().Rarity >= 4 && dupped_check.Contains(cd.CardID))
			{
				if(IsIncludedInAnyDeck(cd)) continue;
				list.Add(cd);
			}
			else
			{
				dupped_check.Add(cd.CardID);
			}

        }
		dupped_check.Clear();
		dupped_check = null;

		return list;
	}
	#endregion
	#region Dict
	/// <summary>
	/// Adds a card ID the first time it is seen, keeps the dictionary in master Order, and records
	/// the ID in GameData.GainedNewCards.
	/// </summary>
	public bool AddCardDict(StoredCardData card)
	{
		if(!HasCardDict(card.CardID))
		{
			BasicData.DictCards.Add(card.CardID);
			BasicData.DictCards.Sort((string a, string b) => {return CardMaster.GetByID(a).Order - CardMaster.GetByID(b).Order;});
			GameData.GainedNewCards.Add(card.CardID);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns a new card instance for every master shown in the dictionary, ordered by descending
	/// Order.
	/// </summary>
	public List<StoredCardData> DictCards()
	{
		List<StoredCardData> list = new List<StoredCardData>();
		var dict_list = Masters.GetByCond<CardMaster>((CardMaster m) => {return m.OnDict;});
        var cs = dict_list.OrderByDescending((CardMaster m) => { return m.Order; });
        foreach (var c in cs)
		{
			list.Add(StoredCardData.NewInstance(c.ID));
		}
		cs.ToList().Clear();
		cs = null;
		return list;
	}

	public bool HasEnemyDict(string key)
	{
		return BasicData.DictEnemys.Contains(key);
	}

	public void AddNewEnemy(EnemyMaster master)
	{
		if(!HasEnemyDict(master.ID))
		{
			BasicData.DictEnemys.Add(master.ID);
		}
	}
	#endregion


	#region Publish
    /// <summary>
    /// Makes a card, maybe awakened. The awakening roll uses a pack seed: the chance is 4 *
    /// AwakeRate percent, so AwakeRate 1 gives 4%. The level comes from Unity's random: under 10
    /// gives 3 (10%), under 40 gives 2 (30%), otherwise 1. ForceAwake gives level 3. Only the first
    /// CardAwakenMaster is used, and the awakening is cancelled when its value at the rolled level
    /// is not positive.
    /// </summary>
    public StoredCardData PublishGainedCard(string id, bool ForceAwake = false, int AwakeRate = 1)
	{
		System.Random r = new System.Random(GetPackSeedStock());
		bool isArouse = r.Next(0, 100) < 4 * AwakeRate;
		if(ForceAwake)
		{
			isArouse = true;
		}
		string alID = "";
		int level = 0;
		if(isArouse)
		{
			CardAwakenMaster cam = Masters.GetFirst<CardAwakenMaster>(true);
			alID = cam.ID;
			level = 1;
			int lvRnd = UnityEngine.Random.Range(0, 100);
			if(lvRnd < 10) level = 3;
			else if(lvRnd < 40) level = 2;
			if(ForceAwake)
			{
				level = 3;
			}
			if (cam.GetValueByLevel(level) <= 0)
			{
				isArouse = false;
				alID = "";
				level = 0;
			}
		}
		return StoredCardData.NewInstance(id, isArouse, 0, alID, level);

	}
	#region Arousal Sets
	/// <summary>
	/// Gives the card a random awakening. The seed is the next arousal seed plus the card master's
	/// Order, so the same seed gives different results for different cards. The level is rolled as
	/// in PublishGainedCard, then raised until the chosen master gives a positive value, and kept
	/// at most 3.
	/// </summary>
	public void SetArousalRandom(StoredCardData scd)
	{
		bool wasNotArousalCard = !scd.Awaken;
		List<CardAwakenMaster> list = Masters.GetAll<CardAwakenMaster>();
		int arousalSeed = GetArousalSeedStock() + scd.ThisMaster().Order;
		System.Random r = new System.Random(arousalSeed);
		CardAwakenMaster cam = list[r.Next(0, list.Count)];
		int level = 1;
		int lvRnd = r.Next(0, 100);
		if(lvRnd < 10) level = 3;
		else if(lvRnd < 40) level = 2;
		while(cam.GetValueByLevel(level) <= 0)
		{
			level++;
		}
		if(level > 3)
		{
			level = 3;
		}
		scd.Awaken = true;
		scd.AwakeID = cam.ID;
		scd.AwakenLevel = level;
		// Deck entries are separate objects with the same OpenKey, so each one is updated to the
		// new awakening.
		foreach(StoredDeckSet sds in DeckData.Decks)
		{
			SetCardNewArousalToDeck(scd, sds.Cards);
		}
		// A card that has just awakened must move to the awakened block of PossCards, so it is
		// removed and added again.
		if(wasNotArousalCard)
		{
			DeleteCard(scd);
			AddNewCard(scd);
		}

		SetCardNewArousalToDeck(scd, BasicData.CurrentDeckCards);
		
	}

	void SetCardNewArousalToDeck(StoredCardData scd, List<StoredCardData> list)
	{
		foreach(StoredCardData c in list)
		{
			if(c.OpenKey == scd.OpenKey)
			{
				c.Awaken = scd.Awaken;
				c.AwakeID = scd.AwakeID;
				c.AwakenLevel = scd.AwakenLevel;
			}

		}
	}
	#endregion

    /// <summary>
    /// Rolls PACK_CARD_NUM cards of the given series from one seeded random. Each card also takes
    /// its own seed for awakening, so one pack uses 6 pack seeds. Candidate lists are built once
    /// per rarity and reused.
    /// </summary>
    public List<StoredCardData> PublishDailyCards(int series = 0)
    {
		System.Random r = new System.Random(GetPackSeedStock());
        List<StoredCardData> ret = new List<StoredCardData>();
        //同じカードのリスト代わり
		Dictionary<int, List<CardMaster>> singles = new Dictionary<int, List<CardMaster>>();
        for (int i = 0; i < PACK_CARD_NUM; i++)
        {
			int rarity = RarityDailyPack(r);
			if(!singles.ContainsKey(rarity))
			{
				singles[rarity] = Masters.GetByCond<CardMaster>((CardMaster c2) => { return c2.Rarity == rarity && c2.SeriesNo == series; }).Select((CardMaster c) => { return c; }).ToList();
			}
            //このレアリティのカードの数
			int product = r.Next(0, singles[rarity].Count);
			CardMaster select = singles[rarity][product];
            ret.Add(PublishGainedCard(select.ID, false, 1));
        }
		singles.Clear();
		singles = null;
        return ret;
    }

    /// <summary>
    /// Gem pack: like the daily pack, but it guarantees at least one card at BorderRarity or
    /// higher, by raising the last card's rarity when no earlier card reached it.
    /// </summary>
    public List<StoredCardData> PublishGemCards(int series = 0)
    {
		List<StoredCardData> ret = new List<StoredCardData>();
		bool CouldNotFindRareCards = true;
		int BorderRarity = GameData.InPackRarityBonus() ? 3 : 2;
		// The first five gem packs use border 3 even without the pack bonus; each one adds to the
		// flag count.
		if(GetFreeFlg(FREE_FLG_STAR3_PROOF) < 5 && BorderRarity <= 2)
		{
			AddFreeFlg(FREE_FLG_STAR3_PROOF, 1);
			BorderRarity = 3;
		}
		System.Random r = new System.Random(GetPackSeedStock());
        //同じカードのリスト代わり
		Dictionary<int, List<CardMaster>> singles = new Dictionary<int, List<CardMaster>>();

        for (int i = 0; i < PACK_CARD_NUM; i++)
        {
            int rarity = RarityGemPack(r);
			if(rarity >= BorderRarity)
			{
				CouldNotFindRareCards = false;
			}
			if(i == PACK_CARD_NUM - 1 && CouldNotFindRareCards)
			{
				if(rarity < BorderRarity)
				{
					rarity = BorderRarity;
				}
			}
			if(!singles.ContainsKey(rarity))
			{
				singles[rarity] = Masters.GetByCond<CardMaster>((CardMaster c2) => { return c2.Rarity == rarity && c2.SeriesNo == series; }).Select((CardMaster c) => { return c; }).ToList();
			}
            //このレアリティのカードの数
			int product = r.Next(0, singles[rarity].Count);
			CardMaster select = singles[rarity][product];
            ret.Add(PublishGainedCard(select.ID, false, 1));
        }
        // Shuffled with Unity's random so the guaranteed card is not always last.
        ret = ret.OrderBy((StoredCardData c) => {return UnityEngine.Random.Range(0f, 1f);}).ToList();
		singles.Clear();
		singles = null;
        return ret;
    }

	#region Seeds
	/// <summary>
	/// Takes the oldest seed and appends a fresh one, so the list stays at SEED_COUNT_MAX seeds and
	/// seeds are used first in, first out.
	/// </summary>
	public int GetPackSeedStock()
	{
		int seed = BasicData.PackOpenSeeds.FirstOrDefault();
		BasicData.PackOpenSeeds.Add(UnityEngine.Random.Range(0, 100000000));
		BasicData.PackOpenSeeds = BasicData.PackOpenSeeds.Skip(1).Take(SEED_COUNT_MAX).ToList();
		return seed;
	}

	/// <summary>
	/// Tops the list up to SEED_COUNT_MAX first, then removes the first seed. The list drops to 99
	/// after a call and is topped up again on the next one.
	/// </summary>
	public int GetArousalSeedStock()
	{
		int seed = 0;
		if(BasicData.ArousalSeeds == null)
		{
			BasicData.ArousalSeeds = new List<int>();
		}
		if(BasicData.ArousalSeeds.Count < SEED_COUNT_MAX)
		{
			for (int i = BasicData.ArousalSeeds.Count; i < SEED_COUNT_MAX; i++)
			{
				BasicData.ArousalSeeds.Add(UnityEngine.Random.Range(0, 100000000));
			}
		}

		seed = BasicData.ArousalSeeds.FirstOrDefault();

		BasicData.ArousalSeeds = BasicData.ArousalSeeds.Skip(1).ToList();
		return seed;
	}
	#endregion
    public int RarityDailyPack(System.Random r)
    {
        int ret = r.Next(0, 1000);
        if (ret < 1) return 4;//0.1% 星4
        if (ret < 50) return 3;//4.9% 星3
		if (ret < 200) return 2;//15% 星2
        return 1;//80% 星1
    }

	public int RarityGemPack(System.Random r)
	{
		int ret = r.Next(0, 1000);
		if (ret < 10) return 4;//1% 星4
		if (ret < 100) return 3;//9% 星3
		if (ret < 400) return 2;//30% 星2
		return 1;//60% 星1
	}
	#endregion
	#endregion
	#endregion
	#region Just Now values

	/// <summary>
	/// Shows gold with the pending change applied, as rich text: cyan when it goes up, red when it
	/// goes down, and plain when it does not change. "N0" adds thousands separators with no
	/// decimals.
	/// </summary>
	public string JustNowGold
	{
		get 
		{ 
			double gold = NumberHelper.Range(0, CurrentGold + TempGoldAdd, double.MaxValue);
			if(gold > CurrentGold) return string.Format("<color=#0FF>{0}</color>", gold.ToString("N0")); 
			else if(gold < CurrentGold) return string.Format("<color=#F00>{0}</color>", gold.ToString("N0"));
			else return gold.ToString("N0");

		} 
	}

	public string JustNowGem
	{
		get 
		{ 
			double gem = NumberHelper.Range(0, CurrentGem + TempGemAdd, double.MaxValue); 
			if(gem > CurrentGem) return string.Format("<color=#0FF>{0}</color>", gem.ToString("N0")); 
			else if(gem < CurrentGem) return string.Format("<color=#F00>{0}</color>", gem.ToString("N0"));
			else return gem.ToString("N0");
		} 
	}

	public string JustNowFame
	{
		get 
		{ 
			double fame = NumberHelper.Range(0, CurrentFame + TempFameAdd, double.MaxValue); 
			if(fame > CurrentFame) return string.Format("<color=#0FF>{0}</color>", fame.ToString("N0")); 
			else if(fame < CurrentFame) return string.Format("<color=#F00>{0}</color>", fame.ToString("N0"));
			else return fame.ToString("N0");
		}
	}
	#endregion
	#region TempCuurency
	public void SetTempCurrency(double gold, double gem, double fame)
	{
		TempGoldAdd = gold;
		TempGemAdd = gem;
		TempFameAdd = fame;
	}
	
	public void ResetTempCurrency()
	{
		TempGoldAdd = TempGemAdd = TempFameAdd = 0;
	}

	/// <summary>
	/// A positive amount is added as a gain and a negative one as a use of its absolute value, so
	/// the gained and used totals only grow; zero changes nothing.
	/// </summary>
	public void ApplyTempCurrency()
	{
		if (TempGoldAdd > 0) { GainGold(TempGoldAdd); } if (TempGoldAdd < 0) { UseGold(-TempGoldAdd); }
		if (TempGemAdd > 0) { GainGem(TempGemAdd); } if (TempGemAdd < 0) { UseGem(-TempGemAdd); }
		if (TempFameAdd > 0) { GainFame(TempFameAdd); } if (TempFameAdd < 0) { UseFame(-TempFameAdd); }
		ResetTempCurrency();
	}

	#endregion
	#region Date Time / Weekly / DaiyLy
    //週も一緒
    //戻り値はそれっぽい
	public bool CheckWeekly() //週が変わったなら
	{
		// Returns true when the week start for now is later than the stored week; the check also
		// stores the new week start.
		DateTime thisTimeWeekStart = GetWeekStartDate(GameData.RealTime);
		if(thisTimeWeekStart > BasicData.LastWeekCheck.Date)
		{
			BasicData.LastWeekCheck = thisTimeWeekStart;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Weeks start on Wednesday of the shifted game day. Subtracting DayOfWeek (Sunday is 0) gives
	/// Sunday, and adding 3 gives Wednesday. Before that Wednesday, the one 7 days earlier is used:
	/// on a Monday it returns the Wednesday five days before.
	/// </summary>
	public static DateTime GetWeekStartDate(DateTime CurrentDay)
	{
		DateTime thisTimeMidnight = CurrentDay.AddHours(DAY_CHANGE_CHECK_HOUR).Date; 
		DateTime thisTimeWeekStart = thisTimeMidnight.AddDays(- (int)thisTimeMidnight.DayOfWeek).AddDays(3);
        if (CurrentDay.AddHours(DAY_CHANGE_CHECK_HOUR).Date >= thisTimeWeekStart)
        {
            return thisTimeWeekStart.Date;
        }
        else
        {
            return thisTimeWeekStart.AddDays(-7).Date;
        }
	}
	#endregion
	#region For Video ADs

	/// <summary>
	/// 動画を見たら報酬を出します
	/// </summary>
	/// 
	public void GainBonusOfWatchMovie()
	{
		// The count is lowered without a lower bound check, so callers must make sure a bonus is
		// left.
		BasicData.MovieBonusCount--;
		SetTempCurrency(0, 10, 0);
		ApplyTempCurrency();
		MainHeaderManager.ReloadData();
		SaveBasic();
	}


	public void GainBonusOfShareGame()
	{
		BasicData.SharedBonusCount--;
		SetTempCurrency(0, 10, 0);
		ApplyTempCurrency();
		MainHeaderManager.ReloadData();
		SaveBasic();
	}
	#endregion
	#region Craft
	/// <summary>
	/// The seed comes only from the game date (Year*365 + Month*31 + Day), so the craft list is the
	/// same all through one game day. Rarity r gets CRAFT_LIST_MAX*(5-r)/10 cards: 8, 6, 4 and 2,
	/// which makes 20.
	/// </summary>
	public void ResetCraftCardList()
	{
		DateTime thisdate = GameData.RealTime.AddHours(DAY_CHANGE_CHECK_HOUR).Date;
		System.Random rand = new System.Random(thisdate.Year*365 + thisdate.Month*31 + thisdate.Day);
		List<CardMaster> list = Masters.GetAll<CardMaster>().OrderBy((CardMaster m) => { return rand.Next(); }).ToList();
		BasicData.CraftList = new List<string>();
		for (int rarity = 1; rarity <= 4; rarity++)
		{
			AddCraftCardsSet(list, rarity, CRAFT_LIST_MAX * (5 - rarity) / 10);
		}
	}
	/// <summary>
	/// Keeps only the last CRAFT_LIST_MAX entries, dropping the oldest.
	/// </summary>
	public void AddCraftCard(string id)
	{
		if(BasicData.CraftList == null)
		{
			BasicData.CraftList = new List<string>();
		}
		BasicData.CraftList.Add(id);
		if(BasicData.CraftList.Count > CRAFT_LIST_MAX)
		{
			BasicData.CraftList = BasicData.CraftList.Skip(BasicData.CraftList.Count - CRAFT_LIST_MAX).Take(CRAFT_LIST_MAX).ToList();
		}
	}

	private void AddCraftCardsSet(List<CardMaster> list, int Rarity, int num)
	{
		foreach(CardMaster cm in list.Where((CardMaster m) => {return m.Rarity == Rarity;}).Take(num))
		{
			BasicData.CraftList.Add(cm.ID);
		}
	}
	#endregion
	#region Deck
	public List<string> CurrentDeckCardIDList()
	{
		List<string> ret = new List<string>();
		foreach(StoredCardData s in BasicData.CurrentDeckCards)
		{
			ret.Add(s.CardID);
		}
		return ret;
	}
	#endregion

	#region Quest
	public bool ClearedMainQuest(string id)
	{
		return BasicData.ClearedMainQuests.Contains(id);
	}

	public bool ProgressingQuest(string id)
	{
		return BasicData.QuestList.Contains(id);
	}

	public void AddQuest(string id)
	{
		BasicData.QuestList.Add(id);
		BasicData.NewQuest++;
	}

	/// <summary>
	/// Starts every quest master that matches the event: main quests that are neither cleared nor
	/// in progress, and daily quests not in progress. The list is then kept in master Order.
	/// </summary>
	public void AddQuests(string key, string value)
	{
		foreach(QuestMaster qm in Masters.GetAll<QuestMaster>())
		{
			if(qm.IsAdding(key, value))
			{
				switch(qm.QuestType)
				{
					case QuestMaster.QUEST_TYPE.MAIN:
						if(!ClearedMainQuest(qm.ID) && !ProgressingQuest(qm.ID))
						{
							AddQuest(qm.ID);
						}
					break;
					case QuestMaster.QUEST_TYPE.DAILY:
						if(!ProgressingQuest(qm.ID))
						{
							AddQuest(qm.ID);
						}
					break;
				}
			}
		}
		BasicData.QuestList.Sort((string a, string b) => { return QuestMaster.GetByID(a).Order - QuestMaster.GetByID(b).Order;});
	}

	/// <summary>
	/// Exists only while ClearQuests runs; ClearQuest adds to it, so ClearQuest must be called from
	/// there.
	/// </summary>
	private List<string> _CachedClear;
	/// <summary>
	/// Records a main clear, removes one new-quest mark, and sends the rewards as a mail instead of
	/// paying them at once.
	/// </summary>
	public void ClearQuest(QuestMaster qm)
	{
		if(qm.QuestType == QuestMaster.QUEST_TYPE.MAIN && !ClearedMainQuest(qm.ID))
		{
			BasicData.ClearedMainQuests.Add(qm.ID);
		}
		_CachedClear.Add(qm.ID);
		string body = string.Format(LangManager.GetString("TEXT_MAIL_BODY_QUEST"), LangManager.GetString(qm.QuestType == QuestMaster.QUEST_TYPE.DAILY ? "WORD_QUEST_DAILY" : "WORD_QUEST_MAIN"), qm.DispName);
		if(BasicData.NewQuest > 0) BasicData.NewQuest--;
		AddMail(string.Format(LangManager.GetString("TEXT_MAIL_TITLE_QUEST_" + (qm.QuestType == QuestMaster.QUEST_TYPE.DAILY ? "D" : "M") ), qm.DispName), body, qm.RewardGold, qm.RewardGem, qm.RewardFame, qm.RewardSoul, null);

	}

	/// <summary>
	/// Cleared IDs are collected first and removed after the loop, because QuestList cannot change
	/// while it is being enumerated.
	/// </summary>
	public void ClearQuests(string key, string value)
	{
		_CachedClear = new List<string>();
		foreach(string qid in BasicData.QuestList)
		{
			QuestMaster qm = QuestMaster.GetByID(qid);
			if(qm.Cleared(key, value))
			{
				ClearQuest(qm);
			}
		}
		BasicData.QuestList = BasicData.QuestList.Where((string q) => {return !_CachedClear.Contains(q);}).ToList();
		_CachedClear = null;
	}

	/// <summary>
	/// Adds before clearing, so a quest started by this event can be finished by the same event.
	/// </summary>
	public void CheckQuestStates(string key, string value)
	{
		AddQuests(key, value);
		ClearQuests(key, value);
	}

	public void RefreshDailyQuest()
	{

		if(BasicData.NewQuest > 0)
		{
			// New-quest marks are lowered by the number of daily quests being dropped, with 0 as
			// the floor.
			BasicData.NewQuest -= BasicData.QuestList.Where((string q) => {return QuestMaster.GetByID(q).QuestType == QuestMaster.QUEST_TYPE.DAILY;}).Count();
			if(BasicData.NewQuest < 0) 
			{
				BasicData.NewQuest = 0;
			}
		}
		BasicData.QuestList = BasicData.QuestList.Where((string q) => {return (QuestMaster.GetByID(q).QuestType != QuestMaster.QUEST_TYPE.DAILY);}).ToList();
	}

	public QuestMaster 	RecentQuest()
	{
		if(BasicData.QuestList.Count <= 0) return null;
		// Returns the quest in progress with the highest Pri.
		string id = BasicData.QuestList.OrderByDescending((string q) => {return QuestMaster.GetByID(q).Pri;}).FirstOrDefault();
		if(id == string.Empty || id == null) return null;
		return QuestMaster.GetByID(id);
	}

	#endregion


	#region Mail
	public void AddMail(string title, string body, double gold = 0, double gem = 0, double fame = 0, double soul = 0,StoredCardData card = null)
	{
		BasicData.StockedMails.Add(new StoredMailData(){title = title, body = body, Gold = gold, Gem = gem, Fame = fame, Soul = soul, Card = card});
	}
	#endregion

	/// <summary>
	/// Badge count: unread mails, the daily pack if it can be taken, new quests and friend
	/// requests.
	/// </summary>
	public int TownAlertCount()
	{
		return BasicData.StockedMails.Count + (BasicData.CanGainDailyPack ? 1 : 0) + BasicData.NewQuest  + Instance.BasicData.NewFriendRequest;
	}

	#region Tutorial
	public void SetFreeFlg(string key, double value)
	{
		BasicData.FreeFlgs[key] = value;
	}
	public void AddFreeFlg(string key, double value)
	{
		double val = GetFreeFlg(key) + value;
		SetFreeFlg(key, val);
	}
	/// <summary>
	/// A flag that was never set reads as 0.
	/// </summary>
	public double GetFreeFlg(string key)
	{
		if(BasicData.FreeFlgs.ContainsKey(key))
		{
			return BasicData.FreeFlgs[key];
		}
		return 0;
	}
	/// <summary>
	/// Shows each tutorial once. When cond is positive, the tutorial opens only after tutorial
	/// number cond has been shown.
	/// </summary>
	public void OpenTutorial(int no, int cond = -1)
	{
		if(cond > 0)
		{
			string flgCond = string.Format(FLG_FOR_TUTORIAL, cond.ToString());
			if(GetFreeFlg(flgCond) == 0) return;
		}
		string flgKey = string.Format(FLG_FOR_TUTORIAL, no.ToString());
		if(GetFreeFlg(flgKey) == 0)
		{
			DescPanel.OpenTutorial(no);
			SetFreeFlg(flgKey, 1);
			SaveBasic();
		}
	}
	
	public static class TUTORIAL_TYPES
	{
		public const int S08_STAGE = 8;
	}

	public void CloseTutorial()
	{
		DescPanel.CloseAllTutorial();

	}
	#endregion
	#region Dungeons
	/// <summary>
	/// Records a clear and unlocks what it earns. The first clear of the easy-only dungeon unlocks
	/// the second dungeon in master order. Clearing a higher difficulty in a normal dungeon unlocks
	/// today's daily dungeons up to index 3. Example: at ClearedDifficulty -1, clearing difficulty
	/// 1 adds daily dungeons 0 and 1, plus the challenge and mastery dungeons.
	/// </summary>
	public void ClearDungeon(DungeonMaster master, int diff)
	{
		if(master.EasyOnly && !BasicData.ClearedDungeon.Contains(master.ID))
		{
			AddDungeonList(Masters.GetAll<DungeonMaster>().Skip(1).FirstOrDefault().ID);
		}
		
		if(!BasicData.ClearedDungeon.Contains(master.ID))
		{
			BasicData.ClearedDungeon.Add(master.ID);
		}

		// Per-dungeon difficulty key in the "id-diff" form that CheckDiff reads.
		string diffCheck = master.ID + "-" + diff.ToString();
		if(!BasicData.ClearedDungeonDiffs.Contains(diffCheck))
		{
			BasicData.ClearedDungeonDiffs.Add(diffCheck);
		}
		if(
			diff > BasicData.ClearedDifficulty &&
			!master.EasyOnly
		)
		{
			if
			(
				diff > BasicData.ClearedDifficulty && 
				BasicData.ClearedDifficulty < 4
			)
			{
				for(int i = BasicData.ClearedDifficulty + 1; i <= diff; i++)
				{
					if(i < 4)
					{
						AddDungeonList(GetDailyDungeon().Skip(i).FirstOrDefault().ID);
					}
				}
			}


			if(diff >= 0 && BasicData.ClearedDifficulty < 0)
			{
				AddDungeonList(Masters.GetOneByCond<DungeonMaster>((DungeonMaster dm) => { return dm.Challenge; }).ID);
				AddDungeonList(Masters.GetOneByCond<DungeonMaster>((DungeonMaster dm) => { return dm.Mastery; }).ID);
			}
		

			BasicData.ClearedDifficulty = diff;
		}

	}

	/// <summary>
	/// Adds without checking for duplicates, keeps the list in master Order and raises the "Appear"
	/// quest event for the dungeon.
	/// </summary>
	public void AddDungeonList(string id)
	{
		BasicData.AvailableDungeons.Add(id);
		BasicData.AvailableDungeons.Sort((string a, string b) => { return DungeonMaster.GetByID(a).Order - DungeonMaster.GetByID(b).Order;});
		CheckQuestStates("Appear", id);
	}

	/// <summary>
	/// Rebuilds the list of available dungeons from the clear history. ClearedDifficulty d adds
	/// min(d+1, 4) of today's daily dungeons, plus the score, mastery, ranking and current season
	/// dungeons. A season dungeon marked NoLowDiff needs difficulty 4.
	/// </summary>
	public void ResetDungeonList()
	{
		Debug.Log("ResetDungeonList");
		BasicData.AvailableDungeons.Clear();
		DungeonMaster master = Masters.GetOneByCond<DungeonMaster>((DungeonMaster m) => { return m.EasyOnly; });
		AddDungeonList(master.ID);
		DungeonMaster dmt = Masters.GetAll<DungeonMaster>().Skip(1).FirstOrDefault();
		if(BasicData.ClearedDungeon.Contains(master.ID))
		{
			AddDungeonList(dmt.ID);
			DungeonMaster rogue = Masters.GetOneByCond<DungeonMaster>((DungeonMaster m) => { return m.Rogue && !m.Mastery; });
			if(rogue != null)
			{
				AddDungeonList(rogue.ID);
			}
		}
		

		if(BasicData.ClearedDifficulty >= 0)
		{
			int diff = Mathf.Min(BasicData.ClearedDifficulty + 1, 4);
			foreach(var v in GetDailyDungeon().Take(diff))
			{
				AddDungeonList(v.ID);
			}
		}
		


		if(BasicData.ClearedDifficulty >= 0)
		{
			DungeonMaster Score = Masters.GetOneByCond<DungeonMaster>((DungeonMaster m) => { return m.ScoreByRealtime; });
			if(Score != null)
			{
				AddDungeonList(Score.ID);
			}
			DungeonMaster Mastery = Masters.GetOneByCond<DungeonMaster>((DungeonMaster m) => { return m.Mastery; });
			if(Mastery != null) AddDungeonList(Mastery.ID);
			DungeonMaster Ranking = Masters.GetOneByCond<DungeonMaster>((DungeonMaster m) => { return m.Ranking; });
			if(Ranking != null) AddDungeonList(Ranking.ID);
			Debug.Log("Season?");
			List<DungeonMaster> list = Masters.GetByCond<DungeonMaster>((DungeonMaster m) => { return m.Season && m.InSeason(); });
			Debug.Log("Season? " + list.Count);
			list.ForEach((DungeonMaster m) => { if(!m.NoLowDiff || BasicData.ClearedDifficulty >= 4) AddDungeonList(m.ID); });
			list.Clear();
			list = null;
		}

		DungeonMaster dmForBonus = null;
		// Bonus dungeons follow the real weekday, not the shifted game day: fame on Monday and
		// Thursday, cards on Wednesday and Sunday, gold on Tuesday and Saturday. No bonus dungeon
		// is added when the day of the month mod 4 is 2.
		if(GameData.RealTime.DayOfWeek == System.DayOfWeek.Monday || GameData.RealTime.DayOfWeek == System.DayOfWeek.Thursday)
		{

			if(GameData.RealTime.Day % 4 != 2)
			{
				Debug.Log("Bonus Dungeon Fame");
				dmForBonus = Masters.GetOneByCond<DungeonMaster>((DungeonMaster m) => { return m.Bonus && m.BonusFame; });
				if(dmForBonus != null) AddDungeonList(dmForBonus.ID);	
			}
		}
		if(GameData.RealTime.DayOfWeek == System.DayOfWeek.Wednesday || GameData.RealTime.DayOfWeek == System.DayOfWeek.Sunday)
		{
			if(GameData.RealTime.Day % 4 != 2)
			{
				Debug.Log("Bonus Dungeon Card");	
				dmForBonus = Masters.GetOneByCond<DungeonMaster>((DungeonMaster m) => { return m.Bonus && m.BonusCard; });
				if(dmForBonus != null) AddDungeonList(dmForBonus.ID);			
			}
		}
		if(GameData.RealTime.DayOfWeek == System.DayOfWeek.Tuesday || GameData.RealTime.DayOfWeek == System.DayOfWeek.Saturday)
		{
			if(GameData.RealTime.Day % 4 != 2)
			{
				Debug.Log("Bonus Dungeon Gold");
				dmForBonus = Masters.GetOneByCond<DungeonMaster>((DungeonMaster m) => { return m.Bonus && m.BonusGold; });
				if(dmForBonus != null) AddDungeonList(dmForBonus.ID);	
			}
		}
		
	}
	/// <summary>
	/// 日替わりダンジョンを取得する関数
	/// </summary>
	/// <returns></returns>
	public List<DungeonMaster> GetDailyDungeon()
	{
		// Seeded from the game date like the craft list, so ClearDungeon and ResetDungeonList see
		// the same order all day.
		DateTime thisdate = GameData.RealTime.AddHours(DAY_CHANGE_CHECK_HOUR).Date;
		int seed = thisdate.Year*365 + thisdate.Month*31 + thisdate.Day;
		System.Random rand = new System.Random(seed);
		List<DungeonMaster> list = Masters.GetByCond<DungeonMaster>((DungeonMaster m) => { return !m.EasyOnly && !m.Challenge && m.ForRandom; } );
		list = list.OrderBy((DungeonMaster m) => { return rand.Next(); } ).ToList();
		return list;
	}
	#endregion


	#region Recent
	public bool CanSeeNews(string key)
	{
		return !BasicData.RecentNews.Contains(key);
	}

	/// <summary>
	/// Keeps only the last RECENT_NEWS_POSS_MAX keys.
	/// </summary>
	public void AddNews(string key)
	{
		BasicData.RecentNews.Add(key);
		if(BasicData.RecentNews.Count > RECENT_NEWS_POSS_MAX)
		{
			BasicData.RecentNews = BasicData.RecentNews.Skip(BasicData.RecentNews.Count - (int)RECENT_NEWS_POSS_MAX).Take((int)RECENT_NEWS_POSS_MAX).ToList();
		}
	}
	#endregion
	#region Bonus
	/// <summary>
	/// Points are whole hours since BonusDate, capped at BONUS_MAX: 2.5 hours gives 2, and 6 hours
	/// gives 5. Setting the value moves BonusDate so that exactly that many hours have passed.
	/// </summary>
	public int BonusPoint
	{
		get
		{
			if((GameData.RealTime - BasicData.BonusDate).TotalSeconds > BONUS_CHARGE_SEC * BONUS_MAX) 
			{
				return (int)BONUS_MAX;
			}
			double sPassed = (GameData.RealTime - BasicData.BonusDate).TotalSeconds;
			int ret = Mathf.FloorToInt((float)(sPassed/BONUS_CHARGE_SEC));
			return ret;
		}

		set
		{
			BasicData.BonusDate = GameData.RealTime.AddSeconds(-BONUS_CHARGE_SEC * value);
		}
	}

	public int TotalBonusPoint
	{
		get
		{
			return (int)(this.BonusPoint + BasicData.StockedBonus);
		}
 	}

	/// <summary>
	/// First caps BonusDate at the full level so time past full is not counted, then moves it
	/// forward by val hours. From full, using 1 leaves BonusDate 4 hours ago, which is 4 points.
	/// </summary>
	public void ReduceTimerSoul(int val)
	{
		if(BonusPoint >= BONUS_MAX) BonusPoint = (int)BONUS_MAX;
		BasicData.BonusDate = BasicData.BonusDate.AddSeconds(BONUS_CHARGE_SEC * val);
		if(BonusPoint < 0) BonusPoint = 0;
	}

	public bool HasBonus
	{
		get
		{
			return BonusPoint > 0 || BasicData.StockedBonus > 0;
		}
	}

	/// <summary>
	/// Timer points are spent before stocked ones.
	/// </summary>
	public void UseBonusPoint(int val = 1)
	{
		if(BonusPoint > 0)
		{
			ReduceTimerSoul(val);
		}
		else if(BasicData.StockedBonus > 0)
		{
			BasicData.StockedBonus -= val;
		}
	}
	#endregion

	#region Avatar
	/// <summary>
	/// アバターのカードデータを返します	String.Empty かnullがありうる
	/// </summary>
	/// <returns></returns>
	public CardMaster AvatarCard()
	{
		if(!String.IsNullOrEmpty(BasicData.AvatarImage))
		{
			return CardMaster.GetByID(BasicData.AvatarImage);
		}
		else
		{
			// Falls back to the master of the first current-deck card that the predicate accepts.
			var s = Instance.BasicData.CurrentDeckCards.Where((StoredCardData c) => { return CardMaster.GetByID(c.CardID); }).FirstOrDefault();
			if(s != null)
			{
				return s.ThisMaster();
			}
			else return null;
		}
	}
	#endregion

	#region Season Mastery
	// 終了時、報酬を返します
	public bool GetRewardForMaster(double score)
	{
		// The score is always added. True means the mastery play limit has been reached, and
		// RecentSet is cleared.
		BasicData.MasteryScoreSum += score;
		if(BasicData.MasteryPlayed >= MASTERY_PLAY_NUM)
		{
			BasicData.RecentSet = false;
			return true;
		}
		else
		{
			return false;
		}
	}
	
	#endregion
	#region AutoSaveStates
	#region Battle
	/// <summary>
	/// Result codes: 0 means not in battle (any old battle save is deleted); -2 means the battle
	/// save is missing or unreadable; -1 means it belongs to another battle key; 1 means it matches
	/// the current battle.
	/// </summary>
	public int InBattleState()
	{
		if(BasicData.InBattle)
		{
			if(!SaveHelper.ExistSave(BattleStoredBasic.StoredPlace()))
			{
				return -2;
			}
			BattleStoredBasic bsb = StoredData.LoadData<BattleStoredBasic>(BattleStoredBasic.StoredPlace());
			if(bsb == null)
			{
				return -2;
			}
			if(bsb.BattleSaveKey != BasicData.BattleSaveKey)
			{
				return -1;
			}
			return 1;
		}
		else
		{
			SaveHelper.Delete(BattleStoredBasic.StoredPlace());
			return 0;
		}

	}
	#endregion

	#endregion
	#region Expedition
	public void StartExpedition(int level, DateTime EndTime)
	{
		BasicData.InExpedition = true;
		BasicData.ExpeditionLevel = level;
		BasicData.ExpeditionEndTime = EndTime;
		// Debug mode ends the expedition 10 seconds from now.
		if(GameData.IsDebugMode) 
		{
			BasicData.ExpeditionEndTime = GameData.RealTime.AddSeconds(10);
		}
		SaveBasic();
	}

	/// <summary>
	/// Gives five rolled rewards and marks the expedition over.
	/// </summary>
	public List<ListCardData> FinishExpedition()
	{
		BasicData.InExpedition = false;
		List<ListCardData> rets = new List<ListCardData>();
		for(int i = 0; i < 5; i++)
		{
			rets.Add(GainExpeditionReward());
		}
		SaveBasic();
		return rets;
	}

	public ListCardData GainExpeditionReward()
	{
		ListCardData lcd = new ListCardData(){ThisReward = SelectionCard.REWARD_TYPE.GOLD, RewardValue = 10};
		int rnd = UnityEngine.Random.Range(0, 100);
		// Chance weights in percent for 10, 30 and 100 gold, 10 and 50 fame, and 10 and 50 gems;
		// each table adds up to 100. Levels other than 1 to 3 use the default table. At level 2,
		// rolls 0-29 give 30 gold because the first weight is 0.
		int[] rates = new int[]{55, 15, 0, 20, 0, 10, 0};
		switch(BasicData.ExpeditionLevel)
		{
			case 1: rates = new int[]{ 20, 40, 10, 13,  7,  7, 3 }; break;
			case 2: rates = new int[]{  0, 30, 30, 20, 10,  5, 5 }; break;
			case 3: rates = new int[]{  0, 15, 45, 12, 18,  0,10 }; break;
		}
		if(rnd < rates[0])
		{
			lcd.RewardValue = 10;
			GainGold(10);
		}
		else if(rnd < rates[0] + rates[1])
		{
			lcd.RewardValue = 30;
			GainGold(30);
		}
		else if(rnd < rates[0] + rates[1] + rates[2])
		{
			lcd.RewardValue = 100;
			GainGold(100);
		}
		else if(rnd < rates[0] + rates[1] + rates[2] + rates[3])
		{
			lcd.ThisReward = SelectionCard.REWARD_TYPE.FAME;
			lcd.RewardValue = 10;
			GainFame(10);
		}
		else if(rnd < rates[0] + rates[1] + rates[2] + rates[3] + rates[4])
		{
			lcd.ThisReward = SelectionCard.REWARD_TYPE.FAME;
			lcd.RewardValue = 50;
			GainFame(50);
		}
		else if(rnd < rates[0] + rates[1] + rates[2] + rates[3] + rates[4] + rates[5])
		{
			lcd.ThisReward = SelectionCard.REWARD_TYPE.GEM;
			lcd.RewardValue = 10;
			GainGem(10);
		}		
		else
		{
			lcd.ThisReward = SelectionCard.REWARD_TYPE.GEM;
			lcd.RewardValue = 50;
			GainGem(50);
		}
		return lcd;
	}
	#endregion
	#region Master League
	public static string MASTER_LEAGUE_ICON_IMAGE5 = "equip_17048";
	public static string MASTER_LEAGUE_ICON_IMAGE4 = "equip_30126";
	public static string MASTER_LEAGUE_ICON_IMAGE3 = "equip_17036";
	public static string MASTER_LEAGUE_ICON_IMAGE2 = "equip_17037";
	public static string MASTER_LEAGUE_ICON_IMAGE1 = "equip_17035";
	public static string MASTER_LEAGUE_ICON_IMAGE0 = "equip_17034";
	public static int MASTER_LEAGUE_MAX_RANK = 5;
	#endregion

	#region Contact
	public void SetMasterLeagueRate(int val)
	{
		LeagueRateVary = val;
		// Sets the rank max from the current rank with NumberHelper.Range, giving the old max and
		// MASTER_LEAGUE_MAX_RANK as its bounds.
		BasicData.MasterLeagueRankMax = NumberHelper.Range(BasicData.MasterLeagueRankMax, BasicData.MasterLeagueRank, MASTER_LEAGUE_MAX_RANK);
	}
	#endregion
	#region FRIEND
	public static int FRIEND_LIMIT_NUM = 20;
	#endregion

	#region Exception
	public static string CHILD_DATA_MD5_SALT = "CHILD_DATA_SALT_PLACEHOLDER";
	#endregion

	#region FreeFlags
	public static string FREE_FLG_STAR3_PROOF = "Star3Proof";
	public static string FREE_FLG_AGREE_EULA = "AgreementEULA";
	public static string FREE_FLG_BESTSCORE_RESET_v110 = "BestScoreResetv110";
	public static string FREE_FLG_BESTSCORE_RESET_FREE = "ResetBasicScoreByVersion";
	public static string FREE_FLG_STOP_BATTLE_VERSION = "StopBattleByVersion";
	public static string FREE_FLG_ALREADY_DIRECT_SELL = "AlreadyDirectSell";
	public static string FREE_FLG_CACHE_RESET_FLG = "CacheResetFlg";
	
	#endregion

	public static int LIMITED_CRAFT_STARS_MAX = 20;
	public static int CRAFT_LIST_MAX = 20;

	public static string FLG_FOR_TUTORIAL = "TutorialProgress_{0}";

	#region Analytics
	public static string ANALYTICS_CHALLENGE = "Challenge";
	public static string ANALYTICS_CLEAR = "Clear";
	public static string ANALYTICS_OPEN_DAILY_PACK = "OpenDailyPack";
	public static string ANALYTICS_OPEN_GEM_PACK = "OpenGemPack";
	public static string ANALYTICS_CRAFT = "Craft";
	public static string ANALYTICS_FAME_EXC = "FameExc";
	#endregion

	#region Applocation
	/// <summary>
	/// Writes dirty data when the app goes to the background, where it may be ended without another
	/// callback.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			DoSaveDelayed();
		}
	}

	void OnApplicationQuit()
	{
		DoSaveDelayed();
	}
	#endregion
	/// <summary>
	/// Dirty flag set by the Save* methods and cleared when DoSaveDelayed writes or save data is
	/// deleted.
	/// </summary>
	private bool NeedAutoSave;
}
