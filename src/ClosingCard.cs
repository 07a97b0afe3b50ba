/*
 * Detail panel for one card: OpenCard fills the art, name, rarity and description and must run
 * first, since every button handler acts on the stored TargetCard. Sell and add-arousal stage a
 * currency change with SetTempCurrency, ask through DialogPanel.OpenConfirm, apply the change on
 * OK with ApplyTempCurrency, and end each confirm callback with ResetTempCurrency.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClosingCard : MonoBehaviour
{
	[Header("Targets")]
	public RawImage BGImage;
	public RawImage CHImage;
	public Text LblName;
	public Text LblRarity;
	public GameObject AwakenFlash;
	public GameObject BtnSell;
	public Button BtnClose;

	SelectionCard TargetCard;

	public void OpenCard(SelectionCard card, bool Sell = false)
	{
		TargetCard = card;

		// Both texture loads run as coroutines on GameData.Instance, not on this component, so
		// hiding this panel does not stop them.
		GameData.Instance.StartCoroutine(TextureManager.SetImage(BGImage, card.ThisCard.ThisMaster().BGImage, Color.white, null));
		GameData.Instance.StartCoroutine(TextureManager.SetImage(CHImage, card.ThisCard.ThisMaster().DispImage, Color.white, null));

		LblName.text = card.ThisCard.ThisMaster().DispName;
		LblRarity.text = card.ThisCard.ThisMaster().CardRarity;

		AwakenFlash.SetActive(TargetCard.ThisCard.Awaken);
		// The sell button appears only when the caller passes Sell = true.
		BtnSell.SetActive(Sell);
		DescPanel.OpenDesc(card.ThisCard.FullText(false));

		if(card.ThisCard.Awaken)
		{
			UserData.Instance.OpenTutorial(10, -1);
		}
	}

	public void ClickSell()
	{
		// Cards used in any deck cannot be sold, and nothing is staged.
		if(UserData.Instance.IsIncludedInAnyDeck(TargetCard.ThisCard))
		{
			DialogPanel.OpenToast(LangManager.GetString("TEXT_ERROR_IN_DECK"));
			return;
		}

		UserData.Instance.SetTempCurrency( TargetCard.ThisCard.SellPrice(), 0d, 0d );

		// The second placeholder is empty for a normal card, and below it is filled with the
		// arousal text for the master Rarity. N0 shows a price of 12345 as 12,345 in an English
		// culture.
		string msg = string.Format(LangManager.GetString("TEXT_CARDS_SELL_CONFIRM"), TargetCard.ThisCard.SellPrice().ToString("N0"), string.Empty);

		if(TargetCard.ThisCard.Awaken)
		{
			msg = string.Format(LangManager.GetString("TEXT_CARDS_SELL_CONFIRM"), TargetCard.ThisCard.SellPrice().ToString("N0"), string.Format(LangManager.GetString("TEXT_CARDS_SELL_AROUSAL"), TargetCard.ThisCard.ThisMaster().Rarity));
		}

		DialogPanel.OpenConfirm( msg, LangManager.GetString("WORD_OK"), LangManager.GetString("WORD_CANCEL"), (t) =>
		{
			if(t)
			{
				AudioManager.PlaySE("gold");

				// Selling an awakened card also returns an arousal stone of its rarity, before the
				// staged amount is applied.
				if(TargetCard.ThisCard.Awaken)
				{
					UserData.Instance.GainArousalStone(TargetCard.ThisCard.ThisMaster().Rarity);
				}

				UserData.Instance.ApplyTempCurrency();
				MainHeaderManager.ReloadData();
				TargetCard.ThisCard.Sold = true;
				GameObject.FindObjectOfType<CardList>().SetNum();

				TargetCard.SetEnable(false);
				gameObject.SetActive(false);
			}

			// Runs on both OK and cancel, and clears the staged amount after it has been applied
			// or declined.
			UserData.Instance.ResetTempCurrency();
		});	
	}

	public void ClickAddArousal()
	{
		// Stages the cost as negatives: the add-arousal price in the first amount and the fixed
		// fame cost in the third.
		UserData.Instance.SetTempCurrency( -TargetCard.ThisCard.AddArousalPrice(), 0d, -UserData.FAME_COST_ADD_AROUSAL );
		string msg = string.Format(LangManager.GetString("TEXT_CARDS_ADD_AROUSAL"), TargetCard.ThisCard.ThisMaster().Rarity,
			TargetCard.ThisCard.AddArousalPrice(), UserData.FAME_COST_ADD_AROUSAL,
			UserData.Instance.CurrentArousalStone.ToString("N0"));

		DialogPanel.OpenConfirm( msg, LangManager.GetString("WORD_OK"), LangManager.GetString("WORD_CANCEL"), (t) =>
			{
				if(t)
				{
					// Fame, then gold, then arousal stones are checked only after the user
					// accepts. The first shortage shows its toast, clears the staged cost and
					// stops before anything is spent.
					if(!UserData.Instance.EnoughFame(UserData.FAME_COST_ADD_AROUSAL))
					{
						DialogPanel.OpenToast(LangManager.GetString("TEXT_COST_LACK_FAME"));
						UserData.Instance.ResetTempCurrency();
						return;
					}
				
					if(!UserData.Instance.EnoughGold(TargetCard.ThisCard.AddArousalPrice()))
					{
						DialogPanel.OpenToast(LangManager.GetString("TEXT_COST_LACK_GOLD"));
						UserData.Instance.ResetTempCurrency();
						return;
					}

					if(!UserData.Instance.EnoughArousalStone(TargetCard.ThisCard.ThisMaster().Rarity))
					{
						DialogPanel.OpenToast(LangManager.GetString("TEXT_COST_LACK_AROUSAL"));
						UserData.Instance.ResetTempCurrency();
						return;
					}

					AudioManager.PlaySE("gold");

					UserData.Instance.ApplyTempCurrency();
					UserData.Instance.UseArousalStone(TargetCard.ThisCard.ThisMaster().Rarity);

					MainHeaderManager.ReloadData();
					GameObject.FindObjectOfType<CardList>().SetNum();

					UserData.Instance.SetArousalRandom(TargetCard.ThisCard);

					TargetCard.ResetData(TargetCard.ThisCard);
					gameObject.SetActive(false);
				}

				UserData.Instance.ResetTempCurrency();
			});
	}

	public void ClickSetAvatar()
	{
		DialogPanel.OpenConfirm( LangManager.GetString("TEXT_CARDS_SET_AVATAR"), LangManager.GetString("WORD_OK"), LangManager.GetString("WORD_CANCEL"), (t) =>
		{
			if (t)
			{
				AudioManager.PlaySE("rare1");

				MainHeaderManager.ReloadData();
				// The avatar becomes this card's ID at a fixed offset of (-100, 0), and
				// SendAnalytics is flagged after the menu visuals refresh.
				UserData.Instance.BasicData.AvatarImage = TargetCard.ThisCard.CardID;

				UserData.Instance.BasicData.AvatarX = -100;
				UserData.Instance.BasicData.AvatarY = 0;

				DialogPanel.OpenToast(LangManager.GetString("TEXT_CARDS_SET_AVATAR_END"));
				MainMenu.SetVisualImages();

				UserData.Instance.BasicData.SendAnalytics = true;
			}

			UserData.Instance.ResetTempCurrency();
		});
	}

	public void MouseOver()
	{
		DescPanel.OpenDesc(TargetCard.ThisCard.FullText(false));
	}

	public void MouseOut()
	{
		DescPanel.CloseDesc();
	}
}
