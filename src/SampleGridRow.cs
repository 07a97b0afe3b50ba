/*
 * Sample grid row that ignores its row data and tints its Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class SampleGridRow  : GridRowBase
{
	public override void SetData (RowDataBase Row)
	{
		//色を黄色にして表示する
		this.GetComponent<Image> ().color = Color.yellow;
	}
}
