public class QuestMaster : MasterBase
{
	public enum QUEST_TYPE
	{
		MAIN,
		DAILY,
	}

	public QUEST_TYPE QuestType;
	public int Order;
	public int Pri;
	public string DispName;
	public double RewardGold;
	public double RewardGem;
	public double RewardFame;
	public double RewardSoul;
	/// <summary>
	/// The event that adds the quest and the one that clears it; an empty value matches any.
	/// </summary>
	public string AddKey;
	public string AddValue;
	public string ClearKey;
	public string ClearValue;

	public static QuestMaster GetByID(string id)
	{
		return Masters.GetOneByCond<QuestMaster>((QuestMaster m) => { return m.ID == id; });
	}

	public bool IsAdding(string key, string value)
	{
		return AddKey == key && (string.IsNullOrEmpty(AddValue) || AddValue == value);
	}

	public bool Cleared(string key, string value)
	{
		return ClearKey == key && (string.IsNullOrEmpty(ClearValue) || ClearValue == value);
	}
}
