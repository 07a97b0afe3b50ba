using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LeagueRankRow : MonoBehaviour {
	public RawImage Icon;
	public Text Lbl;
	public void SetData(bool val)
	{
		Text tmp = Lbl;
		RawImage tmp2 = Icon;
		// White when true, grey when false; the label and icon always match.
		Color c = val ?Color.white:Color.grey;
		
		tmp.color = c;
		tmp2.color = c;
	}
}
