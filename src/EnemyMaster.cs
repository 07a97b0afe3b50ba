/// <summary>
/// A master table row that gives an enemy its display name.
/// </summary>
public class EnemyMaster : MasterBase
{
	public string DispName;
}
