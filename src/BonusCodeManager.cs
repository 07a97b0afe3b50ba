/*
 * Issues a one-time bonus code. After the player confirms, it posts the player's login ID, best
 * score and purchased gems as JSON, then stores the returned code in PlayerPrefs. The stored code
 * is shown in the input field, and once it exists no further request is sent.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusCodeManager : MonoBehaviour {
	public InputField IPFCode;
	public const string PLAYER_PREF_BONUS_CODE = "BonusCode-Old2";

	public void OpenWindow() {
		SetIPFCode();
		gameObject.SetActive(true);
	}

	public void SetIPFCode() {
		IPFCode.text = 
			(PlayerPrefs.HasKey(PLAYER_PREF_BONUS_CODE)) 
			? PlayerPrefs.GetString(PLAYER_PREF_BONUS_CODE) : string.Empty;
	}

	public void OnClickGainCode() {
		// すでにコードをゲットしている場合は何もしなくていいか
		if (PlayerPrefs.HasKey(PLAYER_PREF_BONUS_CODE)) {
			DialogPanel.OpenDialog(LangManager.GetString("TEXT_BONUSCODE_ALREADY"));
			return;
		}

		// 確認
		DialogPanel.OpenConfirm(LangManager.GetString("TEXT_BONUSCODE_CONFIRM"),
		                LangManager.GetString("WORD_OK"), LangManager.GetString("WORD_CANCEL"),
		                delegate(bool t) {
			if (t) {

				LoadingPanel.Open(string.Empty);

				// ユーザIDのダウンロード
				UserData ud = UserData.Instance;

				// The three fields become the keys of the posted JSON body, named as in
				// StoredData.
				var sd = new BonusCodeManager.StoredData(){ 
					OriginalUserKey = ud.BasicData.LoginID,
					BestScore = ud.BasicData.BestScore, 
					Purchased = ud.BasicData.PurchasedGem, 
				};

				// データを送る
				EndpointManager.PostRanking(
					PLAYER_PREF_BONUS_CODE, 0f, LitJson.JsonMapper.ToJson(sd),
						delegate(bool xSuccess, string xResultJson) {
						// 失敗した場合
						if (!xSuccess) {
							LoadingPanel.Close();
							DialogPanel.OpenDialog(LangManager.GetString("TEXT_BONUSCODE_ERROR"));
							return;
						}
						
						// On success only the response's data field is kept. Saving it under the
						// same key fills the input field and makes later clicks show the
						// already-obtained dialog.
						BonusCodeManager.RankingPostResultJson result = 
							LitJson.JsonMapper.ToObject<BonusCodeManager.RankingPostResultJson>(xResultJson);
						
						// 保存する
						PlayerPrefs.SetString(BonusCodeManager.PLAYER_PREF_BONUS_CODE, result.data);
						
						// データ更新
						SetIPFCode();
						
						LoadingPanel.Close();
						
						DialogPanel.OpenDialog(LangManager.GetString("TEXT_BONUSCODE_FINISH"));
					});
			}
		});
	}

	public void OnClickHelp() {
		WebHelper.OpenURL("http://game-site.example/for-ddd");
	}

	public void OnClickClose() {
		gameObject.SetActive(false);
	}

	public struct StoredData {
		public string OriginalUserKey;
		public double BestScore;
		public double Purchased;
	}


	/// <summary>
	/// Mirrors the server reply; LitJson matches the code and data keys to these fields by name.
	/// </summary>
	public struct RankingPostResultJson {
		public int code;
		public string data;
	}


}
