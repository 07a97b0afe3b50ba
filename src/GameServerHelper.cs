/*
 * Sends stock and score rows to the server and passes only success or failure to the caller; the
 * answer's text is dropped.
 */
using UnityEngine.Events;

/// <summary>
/// Uploads rows to the game's server.
/// </summary>
public static class GameServerHelper
{
	public static string StockTable = "ddd2-stock";

	public static void PostStock(EPDataForPostStock data, UnityAction<bool> OnEnd)
	{
		EndpointManager.Post("stock", data, (bool ok, string json) => { AsyncManager.RunBoolReturn(OnEnd, ok); });
	}

	public static void PostScore(EPDataForPostScore data, UnityAction<bool> OnEnd)
	{
		EndpointManager.Post("score", data, (bool ok, string json) => { AsyncManager.RunBoolReturn(OnEnd, ok); });
	}
}
