/*
 * Fills a grid with friend rows for one list category, fetching user IDs asynchronously and
 * keeping at most 20 for the recommend category or 50 for the others.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FriendList : GridPanelBase {
	public enum ListCategory{
		FRIEND,REQUEST,RECOMMEND,REQUESTING
	}
	public int CurrentListCategory;
	
	public void ResetList(int Category){
		CurrentListCategory = Category;
		int max = Category == (int)ListCategory.RECOMMEND ? FriendListManager.RECOMMEND_LIST_MAX : FriendListManager.FRIEND_LIST_MAX;
		LoadingPanel.Open(string.Empty);
		ParseUserManager.GetFriendList(Category, (List<string> ids) => {
			// A null result becomes an empty list, so SetData always receives a list.
			SetData((ids ?? new List<string>()).Take(max).Select(id => (RowDataBase)new FriendRow.FriendRowData(){UserID = id}).ToList());
		});
	}
	
	public override void SetDataForType(GridRowBase row) {
		
	}
}
