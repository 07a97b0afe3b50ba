using UnityEngine.UI;

/// <summary>
/// A row of the friend list: one user's ID.
/// </summary>
public class FriendRow : GridRowBase
{
	public Text LblID;

	public override void SetData(RowDataBase Row)
	{
		FriendRowData fr = Row as FriendRowData;
		if (fr == null)
		{
			Destroy(this.gameObject);
			return;
		}
		LblID.text = fr.UserID;
	}

	public class FriendRowData : RowDataBase
	{
		public string UserID;
	}
}
