/*
 * The player's held card copies, kept as JSON under the name StoredPlace returns.
 */
using System.Collections.Generic;

public class UserStoredCards : StoredData
{
	public List<StoredCardData> PossCards = new List<StoredCardData>();

	public static string StoredPlace()
	{
		return "UserCards.json";
	}
}
