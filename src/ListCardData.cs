/// <summary>
/// A card row's data: a card, or a reward.
/// </summary>
public class ListCardData : RowDataBase
{
	public StoredCardData ThisCard;
	public SelectionCard.CARD_TYPE ThisType;
	public SelectionCard.REWARD_TYPE ThisReward;
	public int RewardValue;
}
