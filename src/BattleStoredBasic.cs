/// <summary>
/// The battle in progress, kept to resume it.
/// </summary>
public class BattleStoredBasic : StoredData
{
	public string BattleSaveKey;

	public static string StoredPlace()
	{
		return "BattleBasic.json";
	}
}
