/// <summary>
/// A score line on the server, pointing at a stocked row.
/// </summary>
public class EPRowDataForPostScore
{
	public string key;
	public string user;
	public int score;
	public string text;
	public string stockKey;

	public static EPRowDataForPostScore NewInstance(string key, string user, int score, string text, string stockKey)
	{
		return new EPRowDataForPostScore() { key = key, user = user, score = score, text = text, stockKey = stockKey };
	}
}
