public static class NumberHelper
{
	/// <summary>
	/// value, kept between min and max.
	/// </summary>
	public static int Range(int min, int value, int max)
	{
		return value < min ? min : value > max ? max : value;
	}

	public static double Range(double min, double value, double max)
	{
		return value < min ? min : value > max ? max : value;
	}
}
