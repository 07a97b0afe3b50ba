using System.Linq;
using UnityEngine.UI;

/// <summary>
/// A grid of card rows.
/// </summary>
public class CardList : GridPanelBase
{
	public Text LblNum;
	public ClosingCard Detail;

	/// <summary>
	/// Shows how many cards the player holds and has not sold.
	/// </summary>
	public void SetNum()
	{
		LblNum.text = UserData.Instance.CardData.PossCards.Count((StoredCardData c) => { return !c.Sold; }).ToString();
	}

	public override void SetDataForType(GridRowBase row)
	{
		((SelectionCard)row).Detail = Detail;
	}
}
