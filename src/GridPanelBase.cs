using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// 行データをもとにグリッドを生成するクラス。
/// スクロールにも対応
/// </summary>
public class GridPanelBase : MonoBehaviour
{
	[Header("GO")]
	/// <summary>
	/// 行をセットするエリア
	/// </summary>
	public GameObject GridList;

	[Header("Prefabs")]
	/// <summary>
	/// グリッドを生成するクラス
	/// </summary>
	public GameObject RowPrefab;

	/// <summary>
	/// 実行トークン
	/// </summary>
	int RunningToken;

	public bool IsDestroy = false;

	[Header("Data")]
	/// <summary>
	/// 行データを指定したリストを入れておくと順次適応していく
	/// </summary>
	public List<RowDataBase> DataList = new List<RowDataBase>();

	/// <summary>
	/// 行データを指定したリストの中身を順次行に適応し生成する
	/// </summary>
	public void SetData (List<RowDataBase> RowList)
	{
		GOHelper.RemoveAllChildren (GridList);
		GameData.Instance.StartCoroutine (_SetData (RowList));
	}

	/// <summary>
	/// 中身を順次行に適応する
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="RowList">Row list.</param>
	IEnumerator _SetData (List<RowDataBase> RowList)
	{
		int ThisRunningToken = RunningToken = UnityEngine.Random.Range (0, 100000000); 

		foreach (var row in RowList) {
			if (ThisRunningToken != RunningToken) yield break;
			if (!IsDestroy) AddNewRow (row);
			
			// 1フレームごとに1行ずつ生成する
			yield return null;
		}

		// データセット完了後の処理
		if (!IsDestroy)	AfterSetData ();

		RowList.Clear ();
		RowList = null;

		LoadingPanel.Close ();
	}

	/// <summary>
	/// 行データを行データクラスに入れて配列で管理しても
	/// 行データクラスから設定を行わなくても、生成後の設定はここで行う
	/// </summary>
	public virtual void AfterSetData(){
	
	}

	/// <summary>
	/// 種類別の設定を行うためにここでそれをする
	/// </summary>
	/// <param name="row">Row.</param>
	public virtual void SetDataForType(GridRowBase row)
	{
		
	}

	/// <summary>
	/// 行データを１行のぶんだけ生成する。
	/// </summary>
	/// <param name="row">Row.</param>
	/// <param name="prefab">Prefab.</param>
	public GameObject AddNewRow (RowDataBase row, GameObject prefab = null)
	{
		if (GridList == null)
			return null;

		if (!GridList.activeSelf)
			return null;

		if (prefab == null)
			prefab = RowPrefab;

		var RowObj = GOHelper.AddLoadedUI (prefab, GridList.transform);
		var rowObjScript = RowObj.GetComponent<GridRowBase> ();

		rowObjScript.SetData (row);
		SetDataForType(rowObjScript);

		return RowObj;
	}

	/// <summary>
	/// 行データをセットしない１行だけを生成する
	/// </summary>
	/// <returns>The new blank row.</returns>
	/// <param name="prefab">Prefab.</param>
	public GameObject AddNewBlankRow(GameObject prefab = null)
	{
		if (prefab == null)
			prefab = RowPrefab;

		var RowObj = GOHelper.AddLoadedUI (prefab, GridList.transform);
		return RowObj;
	}

	/// <summary>
	/// サンプル用のデータで階層の見た目を見たい時に使用
	/// </summary>
	public void SetSample()
	{
		List<RowDataBase> dataList = new List<RowDataBase>();

		dataList.Add(new RowDataBase());
		dataList.Add(new RowDataBase());
		dataList.Add(new RowDataBase());

		SetData(dataList);
	}

	void OnDestroy()
	{
		IsDestroy = true;
	}

}
