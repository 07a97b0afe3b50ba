public class CardPackMaster : MasterBase
{
	public bool SellEnable;
	/// <summary>
	/// The first day on sale, for example "2016-01-01".
	/// </summary>
	public string SellStart;
	public int SeriesNo;
	public string DispDesc;
	/// <summary>
	/// Hex digits, for example "FC0".
	/// </summary>
	public string PackColor;
	public string DispImage;
	public bool RarityBonus;
}
