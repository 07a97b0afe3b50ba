/*
 * Drives the built game scene through its UI managers the way a player would: it builds the scene,
 * steps frames, invokes button handlers and confirms dialogs, then asserts on labels, textures,
 * panel visibility and the saved user data. Tests that talk to the network start the local server
 * before the scene is built, so the game's endpoint already points at it. They then poll with
 * Until, because the replies arrive in real time rather than in game frames. Find and Rows look
 * everything up under the root object named "Game", and BuyPack is the shared path for getting
 * freshly opened cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : SceneTest
{
	static UserData U => UserData.Instance;
	static DialogPanel D => DialogPanel.Instance;
	/// <summary>
	/// First throws if no root object is named "Game", so every lookup needs the scene to be built
	/// first; Transform.Find then resolves a slash-separated child path and returns null on a miss.
	/// </summary>
	static Transform Find(string path) => Engine.Roots.First(g => g.name == "Game").transform.Find(path);
	/// <summary>
	/// Enumerates only the direct children of the grid's "GridList" child and maps each to T, so a
	/// child without a T component gives a null entry rather than being skipped.
	/// </summary>
	static List<T> Rows<T>(string grid) => Find(grid + "/GridList").Cast<Transform>().Select(t => t.GetComponent<T>()).ToList();
	static string Tex(RawImage i) => i.texture?.name;
	static string L(string key) => LangManager.GetString(key);

	static void Start()
	{
		// Builds the scene and steps four frames of 0.1 s before any test reads the UI.
		GameScene.Build();
		Frames(4);
	}

	static List<SelectionCard> BuyPack()
	{
		// Clicks the first pack row and confirms the purchase dialog; six frames then let the
		// opened cards appear in the buy panel's list.
		Rows<CardPackRow>("CardPackList")[0].GetComponent<Button>().onClick.Invoke();
		D.ClickConfirmSelect(true);
		Frames(6);
		// OrderBy on the Awaken flag puts non-awakened cards first and keeps their list order
		// otherwise, so index 0 is a plain card whenever one was opened.
		return Rows<SelectionCard>("BuyPackManager/Target/CardListView").OrderBy(r => r.ThisCard.Awaken).ToList();
	}

	[Fact]
	public void DraftPickCountsPicksAndFinishesAtExactlyTen()
	{
		Start();
		var m = BattlePickDeckManager.Instance;
		var ends = new List<bool>();
		// Every bool passed to the finish callback is appended to ends, so its contents show both
		// how often and how the draft finished.
		m.OpenPanel(ends.Add);
		Frames(13);
		var rows = Rows<SelectionCard>("BattlePickDeckManager/Target/CardListView");
		// After opening, all twelve draft rows carry Sold and the count label reads 0/10 in colour
		// markup; the markup disappears only when exactly ten are picked.
		Assert.Equal((12, "<color=#F00>0</color>/10", L("TEXT_TUTORIAL_8")), (rows.Count(r => r.ThisCard.Sold), m.LblNum.text, DescPanel.Instance.LblTutorial.text));
		Assert.True(DescPanel.Instance.TutorialObj.activeSelf);
		m.DoFinishPanel();
		// Finishing with no picks shows a toast built from the required number, ten.
		Assert.Equal(string.Format(L("TEXT_BATTLE_DRAFT_NUMBER"), 10), D.Toast2Body.text);
		D.Toast2Panel.SetActive(false);
		// Picking eleven rows overshoots by one: the label stays in markup, picked names turn
		// white, and the unpicked twelfth stays grey.
		foreach (var r in rows.Take(11)) r.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(("<color=#F00>11</color>/10", Color.white, Color.grey), (m.LblNum.text, rows[0].LblName.color, rows[11].LblName.color));
		// An eleven-card finish is refused: the toast shows and the panel stays open.
		m.DoFinishPanel();
		Assert.True(D.Toast2Panel.activeSelf && m.Target.activeSelf);
		// Clicking a picked row again unpicks it, 11 becomes 10, the label loses its markup and
		// the row greys.
		rows[0].GetComponent<Button>().onClick.Invoke();
		Assert.Equal(("10/10", Color.grey), (m.LblNum.text, rows[0].LblName.color));
		// The callback has not run for either refused finish; only the valid one calls it, once,
		// with true.
		Assert.Empty(ends);
		m.DoFinishPanel();
		Assert.False(m.Target.activeSelf);
		Assert.Equal(new[] { true }, ends);
		// After a valid finish, no card in PossCards is left with Sold set.
		Assert.DoesNotContain(U.CardData.PossCards, c => c.Sold);
	}

	[Fact]
	public void BonusCodeIsPostedStoredAndShownOnce()
	{
		Server s = Serve();
		Start();
		var b = Find("BonusCodeManager").GetComponent<BonusCodeManager>();
		// These two values are expected back inside the posted data as BestScore and Purchased.
		U.BasicData.BestScore = 1234;
		U.BasicData.PurchasedGem = 56;
		b.OpenWindow();
		Assert.Equal((true, ""), (b.gameObject.activeSelf, b.IPFCode.text));
		b.OnClickGainCode();
		D.ClickConfirmSelect(true);
		// The loading panel stays up while the request is in flight.
		Assert.True(LoadingPanel.Instance.panel.activeSelf);
		Until(() => b.IPFCode.text != "");
		s.Stop();
		// The server's single ranking entry maps the returned code (its key) to the posted body
		// (its value).
		var entry = s.Ranking.Single();
		JsonElement body = JsonDocument.Parse(entry.Value).RootElement;
		// The "data" property is itself a JSON string, so it is parsed a second time.
		JsonElement data = JsonDocument.Parse(body.GetProperty("data").GetString()).RootElement;
		Assert.Equal((BonusCodeManager.PLAYER_PREF_BONUS_CODE, U.BasicData.LoginID, 1234.0, 56.0),
			(body.GetProperty("name").GetString(), data.GetProperty("OriginalUserKey").GetString(), data.GetProperty("BestScore").GetDouble(), data.GetProperty("Purchased").GetDouble()));
		// The returned code ends up in the input field and in PlayerPrefs, and the loading panel
		// is hidden.
		Assert.Equal((entry.Key, entry.Key, false), (b.IPFCode.text, PlayerPrefs.GetString(BonusCodeManager.PLAYER_PREF_BONUS_CODE), LoadingPanel.Instance.panel.activeSelf));
		Assert.Equal(L("TEXT_BONUSCODE_FINISH"), D.ToastBody.text);
		b.OnClickGainCode();
		// Once a code is stored, a second request only toasts "already" and never opens the
		// confirm dialog.
		Assert.Equal((L("TEXT_BONUSCODE_ALREADY"), false), (D.ToastBody.text, D.ConfirmPanel.activeSelf));
		b.IPFCode.text = "";
		// Reopening the window refills the cleared field from PlayerPrefs.
		b.OpenWindow();
		Assert.Equal(entry.Key, b.IPFCode.text);
		// The help action writes a url line to the console, captured by Out.
		Assert.Contains("[url] http://game-site.example/for-ddd", Out(b.OnClickHelp));
		b.OnClickClose();
		Assert.False(b.gameObject.activeSelf);
	}

	[Fact]
	public void BonusCodeFailureShowsErrorAndClosesLoading()
	{
		// Starting and at once stopping a server points the endpoint at a port where nothing
		// listens, so the request fails.
		Serve().Stop();
		Start();
		var b = Find("BonusCodeManager").GetComponent<BonusCodeManager>();
		b.OpenWindow();
		b.OnClickGainCode();
		D.ClickConfirmSelect(true);
		Until(() => D.ToastPanel.activeSelf);
		Assert.Equal((L("TEXT_BONUSCODE_ERROR"), false, ""), (D.ToastBody.text, LoadingPanel.Instance.panel.activeSelf, b.IPFCode.text));
		// A failed request stores no code.
		Assert.False(PlayerPrefs.HasKey(BonusCodeManager.PLAYER_PREF_BONUS_CODE));
	}

	[Fact]
	public void BossIntroTweensThenClosesItselfOnce()
	{
		GameScene.Build();
		Frames(1, 0.25f);
		var m = BossAppearPanelManager.Instance;
		// Sets a width and a label y that the tween must keep, so the assertions can tell which
		// axes it drives.
		m.RTFrame.sizeDelta = new Vector2(33, 0);
		m.RTLbl.anchoredPosition = new Vector2(0, 7);
		int ends = 0;
		Assert.Contains("[sound] bosskill (", Out(() => m.OpenPanel(t => ends++)));
		var xs = new List<float>();
		// Samples the label's x after each of eleven 0.25 s frames, covering 0.25 s to 2.75 s.
		for (int i = 0; i < 11; i++) { Frames(1, 0.25f); xs.Add(m.RTLbl.anchoredPosition.x); }
		// The frame height is driven to 80 while its width stays 33, the label's y stays 7, and
		// its x sits at 0 at 1.5 s (xs[5]); the panel is still open with no callback yet.
		Assert.Equal((new Vector2(33, 80), 7f, 0f, true, 0), (m.RTFrame.sizeDelta, m.RTLbl.anchoredPosition.y, xs[5], m.TargetPanel.activeSelf, ends));
		Assert.InRange(xs[0], 200, 499);
		Assert.InRange(xs[10], -499, -1);
		Frames(1, 0.25f);
		// The twelfth frame (3 s) leaves the label at -500, hides the panel and calls the callback
		// once.
		Assert.Equal((-500f, false, 1), (m.RTLbl.anchoredPosition.x, m.TargetPanel.activeSelf, ends));
		Frames(20, 0.25f);
		// Later frames and an explicit close do not call it again.
		m.ClosePanel();
		Assert.Equal(1, ends);
	}

	[Fact]
	public void DungeonStartPanelShowsDungeonAndStateAndCallsBackOnce()
	{
		Start();
		var m = BossAppearPanelManager.Instance;
		U.BasicData.RecentDungeon = "D02";
		int ends = 0;
		m.OpenDSPanel(DungeonMaster.GetByID("D02"), t => ends++);
		Frames(40);
		// The dungeon name is shown split over two lines, with the "dungeon" texture.
		Assert.Equal(("Foggy\nForest", "dungeon", true, 0), (m.DSLbl.text, Tex(m.DSImage), m.DSPanel.activeSelf, ends));
		Assert.Contains("Fog", m.DSLblBody.text);
		Assert.Contains("Enemies stay hidden until they act.", m.DSLblBody.text);
		// Closing twice still calls back only once and hides the panel.
		m.ClosePanel();
		m.ClosePanel();
		Assert.Equal((1, false), (ends, m.DSPanel.activeSelf));
		U.BasicData.RecentDungeon = "D03";
		// A null callback is accepted, and D03 shows an empty body.
		m.OpenDSPanel(DungeonMaster.GetByID("D03"), null);
		Assert.Equal(("Old\nMine", ""), (m.DSLbl.text, m.DSLblBody.text));
	}

	[Fact]
	public void CardPackListDescribesAndSellsPacksForGems()
	{
		Start();
		var packs = Rows<CardPackRow>("CardPackList");
		Assert.Equal(new[] { 1, 2 }, packs.Select(p => p.SeriesNo));
		Assert.Equal(("<color=#FC0>Knights Pack</color>", "pack1s"), (packs[0].LblName.text, Tex(packs[0].BackImage)));
		var desc = packs[0].GetComponent<MainHeaderDesc>();
		// Hovering shows the pack description, and leaving hides it; null event data is accepted.
		desc.OnPointerEnter(null);
		Assert.Equal((true, L("WORD_TOWN_PACK_PACKDESC1")), (DescPanel.Instance.DescObj.activeSelf, DescPanel.Instance.LblDesc.text));
		desc.OnPointerExit(null);
		Assert.False(DescPanel.Instance.DescObj.activeSelf);
		// With 150 gems, one pack costs 100 and leaves 50; its five series-1 cards bring the owned
		// count to 17.
		U.GainGem(150);
		var rows = BuyPack();
		var bp = Find("BuyPackManager").GetComponent<BuyPackManager>();
		Assert.Equal((17, 5, 50.0, "50"), (U.CardData.PossCards.Count, U.CardData.PossCards.Count(c => c.ThisMaster().SeriesNo == 1), U.CurrentGem, MainHeaderManager.Instance.LblGem.text));
		Assert.Equal((true, 5, "17"), (bp.Target.activeSelf, rows.Count, bp.CardListView.LblNum.text));
		// The second purchase, with only 50 gems, is refused with a lack-of-gem toast and changes
		// neither the card count nor the gems.
		BuyPack();
		Assert.Equal((L("TEXT_COST_LACK_GEM"), 17, 50.0), (D.Toast2Body.text, U.CardData.PossCards.Count, U.CurrentGem));
	}

	[Fact]
	public void CardDetailShowsTheCardSellsItAndSetsTheAvatar()
	{
		Start();
		U.GainGem(100);
		var rows = BuyPack();
		var card = rows[0].ThisCard;
		CardMaster cm = card.ThisMaster();
		// Clicking a card row opens the ClosingCard detail for that card.
		rows[0].GetComponent<Button>().onClick.Invoke();
		var cc = GameObject.FindObjectOfType<ClosingCard>();
		Assert.Equal(("card_bg", "card_s1", cm.DispName, cm.CardRarity, false, true, card.FullText(false)),
			(Tex(cc.BGImage), Tex(cc.CHImage), cc.LblName.text, cc.LblRarity.text, cc.AwakenFlash.activeSelf, cc.BtnSell.activeSelf, DescPanel.Instance.LblDesc.text));
		cc.ClickSetAvatar();
		D.ClickConfirmSelect(true);
		Frames(1);
		// After one frame, the avatar's card ID is stored and the main menu shows its texture.
		Assert.Equal((card.CardID, "card_s1"), (U.BasicData.AvatarImage, Tex(GameObject.FindObjectOfType<MainMenu>().AvatarImage)));
		U.DeckData.Decks[0].Cards.Add(rows[1].ThisCard);
		rows[1].GetComponent<Button>().onClick.Invoke();
		cc.ClickSell();
		// A card that sits in a deck cannot be sold: a toast appears, Sold stays false and no gold
		// is paid.
		Assert.Equal((L("TEXT_ERROR_IN_DECK"), false, 0.0), (D.Toast2Body.text, rows[1].ThisCard.Sold, U.CurrentGold));
		rows[0].GetComponent<Button>().onClick.Invoke();
		cc.ClickSell();
		D.ClickConfirmSelect(true);
		var lbl = Find("BuyPackManager/Target/CardListView/LblNum").GetComponent<Text>();
		// Selling pays SellPrice gold (the header shows it N0-formatted), greys the row, drops the
		// count label from 17 to 16, closes the detail and gives no stones for a card that is not
		// awakened.
		Assert.Equal((cm.SellPrice, cm.SellPrice.ToString("N0"), true, Color.grey, "16", false, 0.0),
			(U.CurrentGold, MainHeaderManager.Instance.LblGold.text, card.Sold, rows[0].LblName.color, lbl.text, cc.gameObject.activeSelf, U.CurrentArousalStone));
		rows[0].GetComponent<Button>().onClick.Invoke();
		// A sold card's detail hides the sell button.
		Assert.False(cc.BtnSell.activeSelf);
	}

	[Fact]
	public void AwakeningNeedsFameGoldAndStoneAndSellingGivesTheStoneBack()
	{
		Start();
		U.GainGem(100);
		var row = BuyPack()[0];
		var card = row.ThisCard;
		CardMaster cm = card.ThisMaster();
		var cc = Find("ClosingCard").GetComponent<ClosingCard>();
		(string, double) Awaken()
		{
			// The toast is cleared first, so each call reports only the message from its own
			// attempt; the second value shows that nothing was paid out.
			D.Toast2Body.text = "";
			row.GetComponent<Button>().onClick.Invoke();
			cc.ClickAddArousal();
			D.ClickConfirmSelect(true);
			return (D.Toast2Body.text, U.TempGoldAdd + U.TempFameAdd);
		}
		// The costs are checked in order: fame first, then gold, then awaken stones, and each
		// missing one is refused without awakening the card.
		Assert.Equal((L("TEXT_COST_LACK_FAME"), 0.0), Awaken());
		Assert.Contains(cm.Rarity + " awaken stones", D.ConfirmBody.text);
		U.GainFame(100);
		Assert.Equal((L("TEXT_COST_LACK_GOLD"), 0.0), Awaken());
		U.GainGold(cm.ArousalPrice);
		Assert.Equal((L("TEXT_COST_LACK_AROUSAL"), 0.0), Awaken());
		Assert.False(card.Awaken);
		U.GainArousalStone(cm.Rarity);
		Awaken();
		// A successful awakening uses up exactly the 100 fame, ArousalPrice gold and Rarity stones
		// granted above, and closes the detail.
		Assert.Equal((true, 0.0, 0.0, 0.0, false), (card.Awaken, U.CurrentArousalStone, U.CurrentFame, U.CurrentGold, cc.gameObject.activeSelf));
		row.GetComponent<Button>().onClick.Invoke();
		Assert.True(cc.AwakenFlash.activeSelf);
		cc.ClickSell();
		Assert.Contains(cm.Rarity + " awaken stones", D.ConfirmBody.text);
		D.ClickConfirmSelect(true);
		// Selling the awakened card pays SellPrice gold and returns Rarity stones.
		Assert.Equal(((double)cm.Rarity, cm.SellPrice), (U.CurrentArousalStone, U.CurrentGold));
	}

	[Fact]
	public void FriendsScreenListsEachTabAndSendsRequests()
	{
		Server s = Serve();
		Start();
		string me = U.BasicData.LoginID;
		var http = new HttpClient();
		// Blocks on each post, so the server's state is complete before the screen asks for it.
		void Post(string path, string json) => http.PostAsync(EndpointManager.ServerURL + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.Dispose();
		foreach (string id in new[] { me, "A", "B", "C", "D" }) Post("users/open", "{\"id\":\"" + id + "\"}");
		foreach (var (f, t) in new[] { ("A", me), ("C", me), (me, "C") }) Post("friends/request", "{\"from\":\"" + f + "\",\"to\":\"" + t + "\"}");
		var fm = Find("FriendListManager").GetComponent<FriendListManager>();
		string Ids() => string.Join(",", Rows<FriendRow>("FriendListManager/list").Select(r => r.LblID.text));
		fm.gameObject.SetActive(true);
		Until(() => Ids() == "C");
		// The first tab lists only the mutual friend C, and the selected tab's button is the one
		// made non-interactable.
		Assert.Equal(("C", "False,True,True,True"), (Ids(), string.Join(",", fm.BtnTabs.Select(b => b.interactable))));
		// With the ID field still empty, sending only shows the confirm toast.
		fm.SendIDRequest();
		Assert.Equal(L("TEXT_FRIEND_SEND_CONFIRM"), D.Toast2Body.text);
		foreach (string id in new[] { "nobody", "B" })
		{
			fm.RequestPanel.SetActive(true);
			fm.IPFid.text = id;
			fm.SendIDRequest();
			Until(() => !fm.RequestPanel.activeSelf);
			Assert.False(fm.RequestPanel.activeSelf);
		}
		// An unknown ID gives an error toast naming it, while a known one gives the finish toast;
		// both close the request panel.
		Assert.Equal(("No user has the ID nobody.", L("TEXT_FRIEND_SEND_FINISH")), (D.ToastBody.text, D.Toast2Body.text));
		foreach (var (tab, id) in new[] { (1, "A"), (2, "D"), (3, "B") })
		{
			fm.BtnTabs[tab].onClick.Invoke();
			Until(() => Ids() == id);
			Assert.Equal((id, false), (Ids(), fm.BtnTabs[tab].interactable));
		}
		s.Stop();
	}

	[Fact]
	public void LevelLoaderLoadsBattleAndRemovesMainMenu()
	{
		Start();
		GameObject.FindObjectOfType<LevelLoader>().DoAction();
		Frames(1);
		// One frame after the loader's action, "battle" is the only level loaded and no MainMenu
		// is left.
		Assert.Equal(new[] { "battle" }, Engine.LoadedLevels);
		Assert.Null(GameObject.FindObjectOfType<MainMenu>());
	}
}
