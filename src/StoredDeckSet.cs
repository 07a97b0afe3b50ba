/*
 * A deck the player has saved: its name and the card copies in it, the list starting empty.
 */
using System.Collections.Generic;

public class StoredDeckSet
{
	public string DeckName;
	public List<StoredCardData> Cards = new List<StoredCardData>();
}
