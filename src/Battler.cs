/// <summary>
/// One side of a battle.
/// </summary>
public class Battler
{
	public BattleCardList CardList = new BattleCardList();
}
