/// <summary>
/// One copy of a card that the player holds.
/// </summary>
public class StoredCardData
{
	public string CardID;
	/// <summary>
	/// Tells this copy from every other.
	/// </summary>
	public string OpenKey;
	public bool Awaken;
	public string AwakeID;
	public int AwakenLevel;
	public bool Sold;
	public bool Protected;
	public bool ThisIsNew;

	public static StoredCardData NewInstance(string id)
	{
		return NewInstance(id, false, 0, string.Empty, 0);
	}

	/// <param name="plus">Unused.</param>
	public static StoredCardData NewInstance(string id, bool awaken, int plus, string awakeID, int level)
	{
		return new StoredCardData() { CardID = id, OpenKey = S.R(16), Awaken = awaken, AwakeID = awakeID, AwakenLevel = level };
	}

	public CardMaster ThisMaster()
	{
		return CardMaster.GetByID(CardID);
	}

	/// <summary>
	/// The card's name, text and awaken effect; the name left out with WithoutName.
	/// </summary>
	public string FullText(bool WithoutName)
	{
		CardMaster m = ThisMaster();
		string text = WithoutName ? m.DispDesc : m.DispName + "\n" + m.DispDesc;
		CardAwakenMaster cam = Awaken ? Masters.GetOneByCond<CardAwakenMaster>((CardAwakenMaster a) => { return a.ID == AwakeID; }) : null;
		if (cam != null)
		{
			text += "\n" + string.Format(cam.DispName, cam.GetValueByLevel(AwakenLevel));
		}
		return text;
	}

	public double SellPrice()
	{
		return ThisMaster().SellPrice;
	}

	public double AddArousalPrice()
	{
		return ThisMaster().ArousalPrice;
	}
}
