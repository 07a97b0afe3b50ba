using UnityEngine;

/// <summary>
/// グリッド生成クラスで生成する行クラスの基礎クラス
/// </summary>
public class GridRowBase : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 個々のデータからセットすることが得意なので
	/// GridPanelBase.AfterSetData()らへんで
	/// 色々設定したほうがいい、かも知れない
	/// </summary>
	public virtual void SetData(RowDataBase Row)
	{
		
	}
}
