using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

/// <summary>
/// The player's account and friends on the game's server.
/// </summary>
public class ParseUserManager : Singleton<ParseUserManager>
{
	/// <summary>
	/// The message of the last call that failed.
	/// </summary>
	public static string RecentError = string.Empty;

	static string LoginID
	{
		get { return UserData.Instance.BasicData.LoginID; }
	}

	/// <summary>
	/// Registers the player and keeps the count of friend requests waiting.
	/// </summary>
	public void OpenApp()
	{
		EndpointManager.Post("users/open", new Dictionary<string, string>() { { "id", LoginID } }, (bool ok, string json) => {
			if (!ok)
			{
				RecentError = json;
				return;
			}
			UserData.Instance.BasicData.NewFriendRequest = (int)JsonMapper.ToObject(json)["data"];
		});
	}

	/// <param name="Recommended">Unused.</param>
	public static void SendRequestFriend(string id, bool Recommended, UnityAction<bool> OnEnd)
	{
		EndpointManager.Post("friends/request", new Dictionary<string, string>() { { "from", LoginID }, { "to", id } }, (bool ok, string json) => {
			if (!ok) RecentError = json;
			AsyncManager.RunBoolReturn(OnEnd, ok);
		});
	}

	/// <summary>
	/// The user IDs of a FriendList.ListCategory; calls back null where the call failed.
	/// </summary>
	public static void GetFriendList(int category, UnityAction<List<string>> OnEnd)
	{
		EndpointManager.Post("friends/list", new Dictionary<string, object>() { { "id", LoginID }, { "category", category } }, (bool ok, string json) => {
			if (!ok) RecentError = json;
			OnEnd(ok ? JsonMapper.ToObject<ListResult>(json).data : null);
		});
	}

	class ListResult
	{
		public int code;
		public List<string> data;
	}
}
