using System;

public class DungeonMaster : MasterBase
{
	public int Order;
	public string DispName;
	public string DispImage;
	/// <summary>
	/// The ID of its DungeonStateMaster row, or empty.
	/// </summary>
	public string State;
	public bool EasyOnly;
	public bool Challenge;
	public bool Mastery;
	public bool Rogue;
	public bool ScoreByRealtime;
	public bool Ranking;
	public bool Season;
	/// <summary>
	/// The season's first and last days, for example "2016-01-01".
	/// </summary>
	public string SeasonStart;
	public string SeasonEnd;
	public bool NoLowDiff;
	public bool Bonus;
	public bool BonusFame;
	public bool BonusCard;
	public bool BonusGold;
	public bool ForRandom;

	public static DungeonMaster GetByID(string id)
	{
		return Masters.GetOneByCond<DungeonMaster>((DungeonMaster m) => { return m.ID == id; });
	}

	public bool InSeason()
	{
		DateTime today = GameData.RealTime.Date;
		return today >= DateTime.Parse(SeasonStart) && today <= DateTime.Parse(SeasonEnd);
	}
}
