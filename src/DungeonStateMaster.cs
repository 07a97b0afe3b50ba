/// <summary>
/// A state that a dungeon puts on its battles.
/// </summary>
public class DungeonStateMaster : MasterBase
{
	public string DispName;
	public string EffectEasyDesc;
}
