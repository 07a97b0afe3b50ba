using System.Collections.Generic;
using LitJson;

/// <summary>
/// The cards a battler brings: copies of the player's deck, made once, since the draft marks them.
/// </summary>
public class BattleCardList
{
	List<StoredCardData> Cards;

	public List<StoredCardData> TotalCards()
	{
		if (Cards == null)
		{
			UserStoredBasic basic = UserData.Instance.BasicData;
			List<StoredCardData> deck = basic.CurrentDeckCards.Count > 0 ? basic.CurrentDeckCards : UserData.Instance.DeckData.Decks[0].Cards;
			Cards = JsonMapper.ToObject<List<StoredCardData>>(JsonMapper.ToJson(deck));
		}
		return Cards;
	}
}
