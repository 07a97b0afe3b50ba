using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ローディングパネル。
/// シングルトンにすることで１００％表示できるように
/// プレハブにして管理しやすくした
/// </summary>
public class LoadingPanel : Singleton<LoadingPanel> {

	[Header("GO")]
	/// <summary>
	/// パネル
	/// </summary>
	public GameObject panel;
	/// <summary>
	/// 文言
	/// </summary>
	public Text lbl;

	/// <summary>
	/// Gets or sets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static LoadingPanel Instance
	{
		get 
		{ 
			return mInstance;
		}
		set { mInstance = value; }
	}

	/// <summary>
	/// Open with the specified body.
	/// </summary>
	/// <param name="body">Body.</param>
	public static void Open(string body = "")
	{
		if (Instance != null && Instance.panel != null)
		{
			Instance.lbl.text = body;
			Instance.panel.SetActive(true);
		}
	}
		
	/// <summary>
	/// Close this instance.
	/// </summary>
	public static void Close()
	{
		if (Instance != null && Instance.panel != null)
		{
			Instance.panel.SetActive(false);
		}
	}
}
