/// <summary>
/// A card row.
/// </summary>
public class SelectionCard : GridRowBase
{
	public enum CARD_TYPE
	{
		NORMAL,
		DRAFT,
	}

	public enum REWARD_TYPE
	{
		CARD,
		GOLD,
		FAME,
		GEM,
	}

	public StoredCardData ThisCard;
}
