/// <summary>
/// Short names of StringHelper.RandomString and string.Format.
/// </summary>
public static class S
{
	public static string R(int length)
	{
		return StringHelper.RandomString(length);
	}

	public static string F(string format, params object[] args)
	{
		return string.Format(format, args);
	}
}
