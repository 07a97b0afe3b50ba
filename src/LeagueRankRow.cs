/*
 * Shows the row in white when the value is true and grey otherwise.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LeagueRankRow : MonoBehaviour {
	public RawImage Icon;
	public Text Lbl;
	public void SetData(bool val)
	{
		Color c = val ?Color.white:Color.grey;
		
		Lbl.color = c;
		Icon.color = c;
	}
}
