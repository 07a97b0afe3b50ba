/*
 * Fills one card pack row from its row data and opens the gem pack purchase for that pack when
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CardPackRow : GridRowBase {

	public Text LblName;
	public RawImage BackImage;
	
	public int SeriesNo;
	public CardPackMaster ThisMaster;

	public override void SetData(RowDataBase Row) {
		CardPackRowData ccr = (Row as CardPackRowData);
		SeriesNo = ccr != null ? ccr.SeriesNo : 0;
		ThisMaster = ccr != null ? ccr.ThisMaster : null;
		
		// Row data of any other type removes the whole row object.
		if (ccr == null) {
			// おかしい
			Destroy(this.gameObject);
			return;
		}
		
		LblName.text = string.Format("<color=#{1}>{0}</color>", ThisMaster.DispDesc, ThisMaster.PackColor);
		
		if (!string.IsNullOrEmpty(ThisMaster.DispImage)) {
			// The row loads the image named by DispImage with "s" appended, e.g. pack01 becomes
			// pack01s.
			GameData.Instance.StartCoroutine(TextureManager.SetImage(BackImage, ThisMaster.DispImage+"s", Color.white, null
			));
		}

		// The description key ends with the series number, e.g. series 3 gives
		// WORD_TOWN_PACK_PACKDESC3.
		GetComponent<MainHeaderDesc>().key = "WORD_TOWN_PACK_PACKDESC"+ThisMaster.SeriesNo;
		GetComponent<Button>().onClick.AddListener(delegate {
			FindObjectOfType<BuyPackManager>().OpenGemPack(this);
		});
	}

	public class CardPackRowData : RowDataBase {
		public CardPackMaster ThisMaster;
		
		public int SeriesNo;
	}
}
