/// <summary>
/// The battle: the player's side and the dungeon it is fought in (BasicData.RecentDungeon).
/// </summary>
public class BattleController : Singleton<BattleController>
{
	public Battler PlayerBattler = new Battler();

	DungeonMaster ThisDungeon
	{
		get { return DungeonMaster.GetByID(UserData.Instance.BasicData.RecentDungeon); }
	}

	public string DungeonEasyName
	{
		get
		{
			DungeonMaster dm = ThisDungeon;
			return dm != null ? dm.DispName : string.Empty;
		}
	}

	/// <summary>
	/// The state that the dungeon puts on the battle, or null.
	/// </summary>
	public DungeonStateMaster ThisDungeonState
	{
		get
		{
			DungeonMaster dm = ThisDungeon;
			return dm == null ? null : Masters.GetOneByCond<DungeonStateMaster>((DungeonStateMaster m) => { return m.ID == dm.State; });
		}
	}
}
