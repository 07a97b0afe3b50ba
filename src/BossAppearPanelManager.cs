/*
 * Plays two timed UI banners: a boss-appear banner and a dungeon-start banner showing the
 * dungeon's name, image and state. Each open stores the end callback, sets IsPlaying and captures
 * the current frame size and label position. It then starts a coroutine on GameData that drives
 * iTween value tweens. iTween calls the Set methods by name on each update, and each one writes
 * back a single axis. ClosePanel hides both panels, stops the tweens and fires the callback once
 * per open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class BossAppearPanelManager : Singleton<BossAppearPanelManager> {

	/// <summary>
	/// This flag is static, so it is shared by every instance. It guards ClosePanel so the stored
	/// callback runs once even if closing is requested twice.
	/// </summary>
	public static bool IsPlaying = false;
	[Header("Boss Appear")]
	public GameObject TargetPanel;
	public RectTransform RTFrame;
	public RectTransform RTLbl;
	/// <summary>
	/// These are cached copies of sizes and positions. Each tween setter changes one component and
	/// keeps the other as it was in the layout.
	/// </summary>
	Vector2 VecFrame;
	Vector2 VecBG;
	Vector2 VecLbl;

	[Header("Dungeon Start")]
	public GameObject DSPanel;
	public RawImage DSImage;
	public Text DSLbl;
	public Text DSLblBody;
	public RectTransform RTDSBG;
	public RectTransform RTDSFrame;
	public RectTransform RTDSLbl;

	UnityAction<bool> OnClose;

	public static BossAppearPanelManager Instance {
		get { return Singleton<BossAppearPanelManager>.mInstance; }
		set { Singleton<BossAppearPanelManager>.mInstance = value; }
	}

	public void OpenPanel(UnityAction<bool> OnEnd) {
		OnClose = OnEnd;
		IsPlaying = true;
		VecFrame = RTFrame.sizeDelta;
		VecLbl = RTLbl.anchoredPosition;
		TargetPanel.SetActive(true);
		
		// SE
		AudioManager.PlaySE("bosskill");

		GameData.Instance.StartCoroutine(_OnPlay());
	}

	static IEnumerator _OnPlay() {
		iTween.Stop(Instance.gameObject);
		iTween.ValueTo(Instance.gameObject, 
		                       iTween.Hash(
		                       "from", 0.1f,
		                       "to" , 80f,
		                       "time" , 0.6f,
		                       "easetype", iTween.EaseType.easeOutQuart,
		                       "onupdate", "SetSizeY"));

		iTween.ValueTo(Instance.gameObject, 
		                       iTween.Hash(
		                       "from", 500f,
		                       "to" , 0f,
		                       "time" , 1.5f,
		                       "easetype", iTween.EaseType.easeOutQuart,
		                       "onupdate", "SetLblX"));

		iTween.ValueTo(Instance.gameObject, 
		                       iTween.Hash(
		                       "from", 0f,
		                       "to" , -500f,
		                       "time" , 1.5f,
		                       "delay", 1.5f,
		                       "easetype", iTween.EaseType.easeInQuart,
		                       "onupdate", "SetLblX"));

		// Timeline: the frame height grows from 0.1 to 80 in 0.6s. The label slides in from x 500
		// to 0 over 1.5s, then after a 1.5s delay slides out to -500, finishing at 3s, when the
		// panel closes.
		yield return new WaitForSeconds(3f);

		Instance.ClosePanel();

	}

	void SetSizeY(float y) {
		VecFrame.y = y;
		RTFrame.sizeDelta = VecFrame;
	}
	void SetLblX(float x) {
		VecLbl.x = x;
		RTLbl.anchoredPosition = VecLbl;
	}

	public void ClosePanel() {
		TargetPanel.SetActive(false);
		DSPanel.SetActive(false);
		iTween.Stop(gameObject);
		if (IsPlaying) {
			IsPlaying = false;
			AsyncManager.RunBoolReturn(OnClose, true);
		}
	}

	// DUNGEON!!!!
	public void OpenDSPanel(DungeonMaster dm, UnityAction<bool> OnEnd) {
		OnClose = OnEnd;
		IsPlaying = true;
		VecFrame = RTDSFrame.sizeDelta;
		VecBG = RTDSBG.anchoredPosition;
		VecLbl = RTDSLbl.anchoredPosition;

		DSPanel.SetActive(true);
		// Spaces become line breaks, so a name like "Deep Cave" shows on two lines.
		DSLbl.text = BattleController.Instance.DungeonEasyName.Replace(' ', '\n');
		StartCoroutine(TextureManager.SetImage(DSImage, dm.DispImage, Color.white, null));

		DSLblBody.text = string.Empty;
		// Without a dungeon state the body stays empty. Otherwise it shows the state name in large
		// green text above its short effect description.
		if (BattleController.Instance.ThisDungeonState != null) {
			DSLblBody.text = string.Format("<size=36><color=#0F0>{0}</color></size>\n{1}", 
			                               BattleController.Instance.ThisDungeonState.DispName,
				                           BattleController.Instance.ThisDungeonState.EffectEasyDesc);
		}

		GameData.Instance.StartCoroutine(_OnPlayDS());
	}
	static IEnumerator _OnPlayDS() {
		iTween.Stop(Instance.gameObject);
		iTween.ValueTo(Instance.gameObject, 
		                       iTween.Hash(
		                       "from", 0.1f,
		                       "to" , 80f,
		                       "time" , 0.6f,
		                       "easetype", iTween.EaseType.easeOutQuart,
		                       "onupdate", "SetDSSizeY"));

		iTween.ValueTo(Instance.gameObject, 
		                       iTween.Hash(
		                       "from", -20f,
		                       "to" , 20f,
		                       "time" , 5f,
		                       "easetype", iTween.EaseType.easeOutQuart,
		                       "onupdate", "SetDSBGPosX"));

		// The background drifts from x -20 to 20 over 5s while the label stops at -50 rather than
		// 0. This coroutine ends after 3s without closing the panel.
		iTween.ValueTo(Instance.gameObject, 
		                       iTween.Hash(
		                       "from", 500f,
		                       "to" , -50f,
		                       "time" , 1.5f,
		                       "easetype", iTween.EaseType.easeOutQuart,
		                       "onupdate", "SetDSLblX"));
		
		yield return new WaitForSeconds(3f);
	}
	void SetDSSizeY(float y) {
		VecFrame.y = y;
		RTDSFrame.sizeDelta = VecFrame;
	}
	void SetDSBGPosX(float x) {
		VecBG.x = x;
		RTDSBG.anchoredPosition = VecBG;
	}
	void SetDSLblX(float x) {
		VecLbl.x = x;
		RTDSLbl.anchoredPosition = VecLbl;
	}

}
