/*
 * Drives the game's panels and small behaviours frame by frame and checks what they show. It
 * covers toast, confirm and loading panels, grid filling, Escape-key back buttons, and the order
 * of touch events. It also covers one-shot components, the sample scripts and the hotfix checker,
 * the last run against a local server. Components that must not start at once are added to an
 * inactive object from Off and started by activating it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : GameTest
{
	static GameObject Off() { var g = new GameObject("o"); g.SetActive(false); return g; }
	static DialogPanel D => DialogPanel.Instance;
	static GameObject Loading => LoadingPanel.Instance.panel;

	[Fact]
	public void Dialogs()
	{
		DialogPanel.OpenToast("hi");
		// After 35 frames the toast should still show with its background at about half alpha, and
		// six frames later it should be closed.
		Frames(35);
		Eq((true, "hi", 0.5), (D.Toast2Panel.activeSelf, D.Toast2Body.text, Math.Round(D.Toast2BG.color.a, 1)));
		Frames(6);
		Assert.False(D.Toast2Panel.activeSelf);
		DialogPanel.OpenToast("");
		// With the mouse held, even an empty toast closes on the next frame.
		Engine.SetMouseButton(0, true);
		Frames(1);
		Assert.False(D.Toast2Panel.activeSelf);
		string got = "";
		DialogPanel.OpenConfirm("?", "Y", "N", r => got += r);
		Eq((true, "?"), (D.ConfirmPanel.activeSelf, D.ConfirmBody.text));
		D.ClickConfirmSelect(false);
		DialogPanel.OpenDialog("!", r => got += r);
		LoadingPanel.Open("w");
		Eq((false, true, "!", true, "w"), (D.ConfirmPanel.activeSelf, D.ToastPanel.activeSelf, D.ToastBody.text, Loading.activeSelf, LoadingPanel.Instance.lbl.text));
		D.ClickConfirmSelect(true);
		LoadingPanel.Close();
		// The confirm callback got False and the dialog callback True, hence "FalseTrue"; opening
		// the dialog already closed the confirm panel.
		Eq((false, "FalseTrue", false), (D.ToastPanel.activeSelf, got, Loading.activeSelf));
	}

	[Fact]
	public void Grid()
	{
		var g = Make<GridPanelBase>();
		g.RowPrefab = new GameObject("row");
		g.RowPrefab.SetActive(false);
		g.RowPrefab.AddComponent<Image>();
		g.RowPrefab.AddComponent<SampleGridRow>();
		g.GridList = new GameObject("rows");
		var rows = g.GridList.transform;
		g.SetData(Enumerable.Range(0, 4).Select(i => new RowDataBase()).ToList());
		Frames(1);
		var a = rows.childCount;
		LoadingPanel.Open("");
		g.SetSample();
		Frames(1);
		var b = (rows.childCount, Loading.activeSelf);
		Frames(5);
		// Four rows give 2 children after one frame. SetSample gives 2 with loading shown, then 3
		// with loading hidden after five more frames.
		Eq((2, (2, true), 3, false), (a, b, rows.childCount, Loading.activeSelf));
		var cards = GameObject.FindObjectOfType<BuyPackManager>().CardListView;
		cards.SetSample();
		Frames(6);
		Eq(0, cards.GridList.transform.childCount);
	}

	[Fact]
	public void BackKey()
	{
		string log = "";
		// Makes two buttons, "a" and "b", each with a back handler that logs its letter when
		// clicked.
		var h = "ab".Select(n => { var b = Make<Button>(); b.onClick.AddListener(() => log += n); return b.gameObject.AddComponent<BackButtonApplyHandler>(); }).ToArray();
		void Esc() { Engine.PressKey(KeyCode.Escape); Frames(1); }
		Esc();
		h[1].enabled = false;
		Esc();
		h[1].enabled = true;
		Esc();
		Frames(1);
		// Escape hits "b" first, "a" while "b" is disabled, and "b" again once it is re-enabled,
		// giving "bab".
		Eq("bab", log);
	}

	class Tap : TouchableBehavior
	{
		public string L = "";
		public override void OnClickEvent() => L += "c";
		public override void OnClick2ndEvent() => L += "2";
		public override void OnLongClickEvent() => L += "L";
		public override void OnDragInEvent() => L += "d";
		public override void OnMouseOnEvent() => L += "i";
		public override void OnMouseOutEvent() => L += "o";
	}

	[Fact]
	public void Touch()
	{
		var t = Make<Tap>();
		Engine.SetMouseButton(0, true);
		t.OnPointerEnter(null);
		Engine.SetMouseButton(0, false);
		t.OnPointerEnter(null);
		t.OnPointerExit(null);
		t.OnPointerClick(null);
		t.OnPointerClick(null);
		t.OnPointerDown(null);
		Frames(2);
		t.L += "-";
		Frames(9);
		// Entering with the button held logs d, entering released logs i, and exiting logs o. Two
		// clicks log c then 2. A press logs L only after more than two frames.
		Eq("dioc2-L", t.L);
	}

	[Fact]
	public void OneShotComponents()
	{
		// The volume 0.5 is expected to be stored as 50 and printed as 0.50 with the sound.
		U.SEVolume = 0.5f;
		var g = Off();
		var txt = g.AddComponent<Text>();
		g.AddComponent<SetTextByLang>().key = "WORD_CANCEL";
		var raw = g.AddComponent<RawImage>();
		var t = g.AddComponent<TextureFromAsset>();
		var s = g.AddComponent<SoundThrower>();
		(t.key, t.TargetColor, s.key, s.AutoCast, s.CastTime) = ("card_s1", Color.grey, "gold", true, 0.5f);
		string a = Out(() => { g.SetActive(true); s.DoAction(); Frames(4); });
		// Five components were added and three are expected to remain, so the text and texture
		// setters must be gone once applied.
		Eq(("Cancel", "card_s1", Color.grey, 3), (txt.text, raw.texture.name, raw.color, g.GetComponents<MonoBehaviour>().Length));
		// The first block prints the sound line once, and two more frames print it once again.
		Eq((50, "[sound] gold (0.50)\n", a), (B.SEVolume, a, Out(() => Frames(2))));
	}

	[Fact]
	public void Samples()
	{
		var all = Masters.Instance.AllMasterList;
		string Run() => Out(() => { Make<DDD2DataTest>(); Frames(1); });
		Assert.DoesNotContain("Same", Run());
		all["X"] = all["CardMaster"].Take(1).ToList();
		// A second list reusing the first card's ID must be reported. The finally removes it so
		// the shared master list stays unchanged for later tests.
		try { Assert.Contains("Same ID is used. = C001", Run()); }
		finally { all.Remove("X"); }
		string o = Out(() => { Make<ObvaTro.ScriptSample>(); Frames(1); });
		Eq((true, false), (o.Contains("decText = I love you... \n"), o.Contains("encText = I")));
	}

	[Fact]
	public void Hotfix()
	{
		var s = new Server(0, Application.persistentDataPath);
		// Files a and b are created for version 1 and platform i, with b dated two hours back,
		// while x has no file.
		string f = s.HotfixFolder + "/1/i/";
		Directory.CreateDirectory(f);
		File.WriteAllText(f + "a", ""); File.WriteAllText(f + "b", "");
		File.SetLastWriteTimeUtc(f + "b", DateTime.UtcNow.AddHours(-2));
		s.Start();
		// Redirects the hotfix address prefix to the local server through the WWW stub.
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "https://hotfix.example/=http://127.0.0.1:" + s.Port + "/hotfix/");
		var h = Off().AddComponent<HotfixChecker>();
		(h.TargetVersions, h.TargetAssets, h.TargetPlatform) = (new[] { "1" }, new[] { "x", "a", "b" }, new[] { "i" });
		string o = Out(() => h.gameObject.SetActive(true), x => x.Contains("1 b i : L"));
		s.Stop();
		Environment.SetEnvironmentVariable("WWW_REDIRECT", null);
		// b, the file dated two hours back, is expected to get the red warning, and a none.
		Eq((true, false), (o.Contains("<color=#F00>1 b i : 更新日が古いです。</color>"), o.Contains("a i : 更新")));
	}
}
