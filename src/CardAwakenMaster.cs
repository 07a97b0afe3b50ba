public class CardAwakenMaster : MasterBase
{
	/// <summary>
	/// The effect, with {0} for its value.
	/// </summary>
	public string DispName;
	public int Value1;
	public int Value2;
	public int Value3;

	/// <summary>
	/// The effect's value at awaken level 1 to 3; 0 otherwise.
	/// </summary>
	public int GetValueByLevel(int level)
	{
		switch (level)
		{
			case 1: return Value1;
			case 2: return Value2;
			case 3: return Value3;
			default: return 0;
		}
	}
}
