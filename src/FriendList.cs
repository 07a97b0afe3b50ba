using UnityEngine;

public class FriendList : GridPanelBase {
	/// <summary>
	/// FriendListManager uses the category as the tab index, so tab order must match this order.
	/// </summary>
	public enum ListCategory{
		FRIEND,REQUEST,RECOMMEND,REQUESTING
	}
	public int CurrentListCategory;
	
	public void ResetList(int Category){

	}
	
	public override void SetDataForType(GridRowBase row) {
		
	}
}
