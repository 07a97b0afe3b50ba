using UnityEngine.UI;

/// <summary>
/// The header that shows the player's currencies.
/// </summary>
public class MainHeaderManager : Singleton<MainHeaderManager>
{
	public Text LblGold;
	public Text LblGem;
	public Text LblFame;

	public static void ReloadData()
	{
		if (Instance == null) return;
		Instance.LblGold.text = UserData.Instance.JustNowGold;
		Instance.LblGem.text = UserData.Instance.JustNowGem;
		Instance.LblFame.text = UserData.Instance.JustNowFame;
	}
}
