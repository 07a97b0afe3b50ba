/*
 * Drives the friend screen. Enabling it shows the first category, and the tab buttons switch
 * categories through ResetList. SendIDRequest sends a friend request for a typed ID and reports
 * the outcome with a toast or an error dialog.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class FriendListManager : Singleton<FriendListManager> {
	public static FriendListManager Instance{
		get{
			return mInstance;
		}
		 set{
			mInstance = value;
		}
	}
	public const int FRIEND_LIST_MAX = 50;
	public const int RECOMMEND_LIST_MAX = 20;
	public FriendList list;

	public Button[] BtnTabs;
	
	[Header("ID Request")]
	public GameObject RequestPanel;
	public UnityEngine.UI.InputField IPFid;
	
	public static System.DateTime NextGetTimeFriend = System.DateTime.MinValue;
	public static System.DateTime NextGetTimeRequest = System.DateTime.MinValue;
	public static System.DateTime NextGetTimeRequesting = System.DateTime.MinValue;
	public static System.DateTime NextGetTimeRecommend = System.DateTime.MinValue;
	
	// Use this for initialization
	void OnEnable() {
		// Category 0 is ListCategory.FRIEND.
		ResetList(0);
	}

	public void ResetList(int Category) {
		list.ResetList(Category);
		for(int i = 0; i < BtnTabs.Length; i++){
			// Tab index i must match the ListCategory value, because the tab for the shown
			// category is the one that gets disabled.
			BtnTabs[i].interactable = (Category != i);
		}
	}
	
	public void SendIDRequest(){
		string fid = IPFid.text.Trim();
		if(string.IsNullOrEmpty(fid)){
			DialogPanel.OpenToast( LangManager.GetString("TEXT_FRIEND_SEND_CONFIRM") );
			return;
		}

		LoadingPanel.Open(string.Empty);
		// Inside the callback, the loading overlay closes and the request panel hides whether or
		// not the request succeeded.
		ParseUserManager.SendRequestFriend(fid,false,(b)=>{
			LoadingPanel.Close();
			RequestPanel.SetActive(false);
			if(b){
				DialogPanel.OpenToast( LangManager.GetString("TEXT_FRIEND_SEND_FINISH") );
			}else{
				DialogPanel.OpenDialog(ParseUserManager.RecentError,null);
			}
		});
	}

	public void ShareID(){
		GeneralSharingiOSBridge._SocialSharingGeneralShareIOS(UserData.Instance.BasicData.LoginID, LangManager.GetString("WORD_OK"));
	}
}
