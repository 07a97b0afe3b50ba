using System.IO;
using UnityEngine;

/// <summary>
/// Save files under Application.persistentDataPath, by place name.
/// </summary>
public static class SaveHelper
{
	static string FullPath(string place)
	{
		return Path.Combine(Application.persistentDataPath, place);
	}

	public static bool ExistSave(string place)
	{
		return File.Exists(FullPath(place));
	}

	public static void Delete(string place)
	{
		File.Delete(FullPath(place));
	}

	public static void Save(string place, string text)
	{
		File.WriteAllText(FullPath(place), text);
	}

	/// <summary>
	/// The saved text, or null where there is none.
	/// </summary>
	public static string Load(string place)
	{
		return ExistSave(place) ? File.ReadAllText(FullPath(place)) : null;
	}
}
