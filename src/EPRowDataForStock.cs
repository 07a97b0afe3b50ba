using System;

/// <summary>
/// A row of data kept on the server, such as the user's backup.
/// </summary>
public class EPRowDataForStock
{
	public string key;
	public string user;
	public string kind;
	public string data;
	public string date;

	public static EPRowDataForStock NewInstance(string key, string user, string kind, string data, DateTime date)
	{
		return new EPRowDataForStock() { key = key, user = user, kind = kind, data = data, date = date.ToString("o") };
	}
}
