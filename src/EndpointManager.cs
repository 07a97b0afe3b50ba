using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// Posts JSON to the game's server. Answers are {"code":0,"data":...} on success, else a code and a message.
/// </summary>
public static class EndpointManager
{
	public static string ServerURL = "http://localhost:8780/";

	/// <summary>
	/// Calls back whether the call succeeded, with the answer's JSON (or the error's text).
	/// </summary>
	public static void Post(string path, object body, Action<bool, string> OnEnd)
	{
		GameData.Instance.StartCoroutine(_Post(path, JsonMapper.ToJson(body), OnEnd));
	}

	static IEnumerator _Post(string path, string json, Action<bool, string> OnEnd)
	{
		WWW w = new WWW(ServerURL + path, Encoding.UTF8.GetBytes(json), new Dictionary<string, string>() { { "Content-Type", "application/json" } });
		yield return w;
		if (!string.IsNullOrEmpty(w.error))
		{
			OnEnd(false, w.error);
			yield break;
		}
		JsonData result = JsonMapper.ToObject(w.text);
		bool ok = (int)result["code"] == 0;
		OnEnd(ok, ok ? w.text : (string)result["message"]);
	}

	public static void PostRanking(string name, float score, string data, Action<bool, string> OnEnd)
	{
		Post("ranking", new Dictionary<string, object>() { { "name", name }, { "score", (double)score }, { "data", data } }, OnEnd);
	}
}
