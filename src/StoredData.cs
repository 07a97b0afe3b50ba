using System;
using LitJson;

/// <summary>
/// Data kept on the device as JSON.
/// </summary>
public class StoredData
{
	/// <summary>
	/// The saved data, or null where it is missing or cannot be read.
	/// </summary>
	public static T LoadData<T>(string place) where T : StoredData
	{
		try
		{
			string json = SaveHelper.Load(place);
			return json == null ? null : JsonMapper.ToObject<T>(json);
		}
		catch (Exception)
		{
			return null;
		}
	}

	public void SaveData(string place)
	{
		SaveHelper.Save(place, StoredJson());
	}

	public string StoredJson()
	{
		return JsonMapper.ToJson(this);
	}
}
