using System.Collections.Generic;
using LitJson;
using UnityEngine;

public static class LangManager
{
	static Dictionary<string, string> Strings;

	/// <summary>
	/// The string for the key in the language data; the key itself where it has none.
	/// </summary>
	public static string GetString(string key)
	{
		if (Strings == null)
		{
			Strings = JsonMapper.ToObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Lang/English").text);
		}
		string ret;
		return Strings.TryGetValue(key, out ret) ? ret : key;
	}
}
