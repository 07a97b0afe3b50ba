/*
 * Buys a card pack with gems once the player confirms. It adds the drawn cards to the collection
 * and saves them, then refreshes the header and shows the new cards in the card grid.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buys card packs with gems and shows the cards drawn.
/// </summary>
public class BuyPackManager : MonoBehaviour
{
	public GameObject Target;
	public CardList CardListView;

	public void OpenGemPack(CardPackRow row)
	{
		string msg = string.Format(LangManager.GetString("TEXT_BUY_PACK_CONFIRM"), row.ThisMaster.DispDesc, UserData.PACK_COST_GEM);
		DialogPanel.OpenConfirm(msg, LangManager.GetString("WORD_OK"), LangManager.GetString("WORD_CANCEL"), (t) =>
		{
			// Cancel ends here. Gems are checked before any are spent, so a short balance only
			// shows a toast.
			if (!t) return;
			UserData ud = UserData.Instance;
			if (!ud.EnoughGem(UserData.PACK_COST_GEM))
			{
				DialogPanel.OpenToast(LangManager.GetString("TEXT_COST_LACK_GEM"));
				return;
			}
			ud.UseGem(UserData.PACK_COST_GEM);
			List<RowDataBase> data = new List<RowDataBase>();
			foreach (StoredCardData scd in ud.PublishGemCards(row.SeriesNo))
			{
				ud.AddNewCard(scd);
				data.Add(new ListCardData() { ThisCard = scd, ThisType = SelectionCard.CARD_TYPE.NORMAL });
			}
			// Cards are saved once, after all the drawn cards are added.
			ud.SaveCards();
			MainHeaderManager.ReloadData();
			Target.SetActive(true);
			CardListView.SetNum();
			CardListView.SetData(data);
		});
	}
}
