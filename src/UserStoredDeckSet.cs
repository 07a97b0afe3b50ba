/*
 * The player's saved decks, kept as JSON under the name StoredPlace returns.
 */
using System.Collections.Generic;

public class UserStoredDeckSet : StoredData
{
	public List<StoredDeckSet> Decks = new List<StoredDeckSet>();

	public static string StoredPlace()
	{
		return "UserDecks.json";
	}
}
