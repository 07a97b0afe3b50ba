/// <summary>
/// One mail: a title, a body, amounts of gold, gem, fame and soul, and one card copy.
/// </summary>
public class StoredMailData
{
	public string title;
	public string body;
	public double Gold;
	public double Gem;
	public double Fame;
	public double Soul;
	public StoredCardData Card;
}
