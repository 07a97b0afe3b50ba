public class CardMaster : MasterBase
{
	public string DispName;
	public string DispDesc;
	/// <summary>
	/// The rarity as shown, for example "★★".
	/// </summary>
	public string CardRarity;
	/// <summary>
	/// 1 to 4.
	/// </summary>
	public int Rarity;
	public int Order;
	public int SeriesNo;
	/// <summary>
	/// Copies a new player starts with.
	/// </summary>
	public int FirstCard;
	public bool OnDict;
	public string BGImage;
	public string DispImage;
	public double SellPrice;
	public double ArousalPrice;

	public static CardMaster GetByID(string id)
	{
		return Masters.GetOneByCond<CardMaster>((CardMaster m) => { return m.ID == id; });
	}
}
