/// <summary>
/// One row of a master table.
/// </summary>
public class MasterBase
{
	public string ID;

	/// <summary>
	/// The value of a bool column, by its name.
	/// </summary>
	public bool GetBool(string column)
	{
		return (bool)GetType().GetField(column).GetValue(this);
	}

	public static implicit operator bool(MasterBase m)
	{
		return m != null;
	}
}
