using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card row: a draft pick, or a card of the player's that opens its detail.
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

	public Text LblName;
	public RawImage CardImage;

	public StoredCardData ThisCard;
	public CARD_TYPE ThisType;
	/// <summary>
	/// The card detail panel, handed on by the CardList.
	/// </summary>
	public ClosingCard Detail;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(Click);
	}

	public override void SetData(RowDataBase Row)
	{
		ListCardData lcd = Row as ListCardData;
		if (lcd == null)
		{
			Destroy(this.gameObject);
			return;
		}
		ThisType = lcd.ThisType;
		ResetData(lcd.ThisCard);
		SetEnable(!ThisCard.Sold);
	}

	public void ResetData(StoredCardData card)
	{
		ThisCard = card;
		CardMaster cm = card.ThisMaster();
		LblName.text = cm.DispName;
		GameData.Instance.StartCoroutine(TextureManager.SetImage(CardImage, cm.DispImage, Color.white, null));
	}

	/// <summary>
	/// Greys the card out when disabled.
	/// </summary>
	public void SetEnable(bool enable)
	{
		LblName.color = CardImage.color = enable ? Color.white : Color.grey;
	}

	public void Click()
	{
		if (ThisType == CARD_TYPE.DRAFT)
		{
			ThisCard.Sold = !ThisCard.Sold;
			SetEnable(!ThisCard.Sold);
			BattlePickDeckManager.Instance.SetLblNum();
			return;
		}
		Detail.gameObject.SetActive(true);
		Detail.OpenCard(this, !ThisCard.Sold);
	}
}
