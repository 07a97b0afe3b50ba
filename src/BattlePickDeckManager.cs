/*
 * Shows the player's battle cards as a draft list and lets the player finish only when the number
 * of unsold cards equals the deck limit exactly. Opening the panel marks every card sold, so the
 * count starts at zero. The label shows the unsold count against the limit. Finishing hides the
 * panel and passes true to the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;

public class BattlePickDeckManager : Singleton<BattlePickDeckManager> {

	[Header("Target")]
	public GameObject Target;
	public CardList CardListView;
	public Text LblNum;

	UnityAction<bool> OnFinishPanel;

	public static BattlePickDeckManager Instance {
		get { return Singleton<BattlePickDeckManager>.mInstance; }
		set { Singleton<BattlePickDeckManager>.mInstance = value; }
	}


	public void OpenPanel(UnityAction<bool> OnEnd = null) {
		OnFinishPanel = OnEnd;

		List<RowDataBase> data = new List<RowDataBase>();
		foreach (StoredCardData scd in BattleController.Instance.PlayerBattler.CardList.TotalCards()) {
			scd.Sold = true;
			data.Add(new ListCardData(){ThisCard = scd, ThisType = SelectionCard.CARD_TYPE.DRAFT});
		}

		Target.SetActive(true);
		SetLblNum();

		// TUTORIAL8挿し込み
		UserData.Instance.OpenTutorial(UserData.TUTORIAL_TYPES.S08_STAGE, -1);


		CardListView.SetData(data);
	}
	public void SetLblNum() {
		string numText = CountCardAvailable().ToString();
		// The count turns red whenever it differs from the limit, whether under or over, e.g. 8/10
		// or 12/10. SetLblNum also closes any open tutorial, so OpenPanel opens the stage tutorial
		// only after calling it.
		if (!EnableDraftDeckNumber()) numText = string.Format("<color=#F00>{0}</color>", numText);
		LblNum.text = string.Format("{0}/{1}", numText, UserData.DECK_INCLUDE_CARD_MAX);
		UserData.Instance.CloseTutorial();

	}
	public void DoFinishPanel() {
		if (!EnableDraftDeckNumber()) {
			DialogPanel.OpenToast(string.Format(LangManager.GetString("TEXT_BATTLE_DRAFT_NUMBER"), 
			                                    UserData.DECK_INCLUDE_CARD_MAX.ToString()));
			return;
		}

		Target.SetActive(false);
		AsyncManager.RunBoolReturn(OnFinishPanel, true);
	}

	bool EnableDraftDeckNumber() {
		return CountCardAvailable() == UserData.DECK_INCLUDE_CARD_MAX;
	}

	int CountCardAvailable() {
		return BattleController.Instance.PlayerBattler.CardList.TotalCards().Where(cd => !cd.Sold).Count();
	}
}
