/*
 * Each time the list is enabled it rebuilds its rows from card pack masters marked SellEnable
 * whose SellStart date is on or before today's date from GameData.RealTime.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
public class CardPackList : GridPanelBase {

	// Use this for initialization
	void OnEnable () {
		List<RowDataBase> data = new List<RowDataBase>();
		
		foreach (CardPackMaster m in Masters.GetByCond<CardPackMaster>( m =>
		                                                               m.GetBool("SellEnable") && GameData.RealTime.Date >= System.DateTime.Parse(m.SellStart)
		                                                               ) )
		{
			data.Add(new CardPackRow.CardPackRowData(){ThisMaster = m, SeriesNo = m.SeriesNo});
		}
		
		SetData(data);
	}
}
