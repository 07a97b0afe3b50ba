using System.Collections.Generic;

/// <summary>
/// Rows to put into the server's tables, in one post.
/// </summary>
public class EPDataForPost
{
	public class Put
	{
		public string table;
		public object row;
	}

	public List<Put> puts = new List<Put>();

	public void AddPostPut(string table, object row)
	{
		puts.Add(new Put() { table = table, row = row });
	}
}
