using UnityEngine;

/// <summary>
/// 基礎データをオブジェクトとして汎用的に保持できるクラス
/// 可能な限り使わない方が良い
/// 出来れば型ごとに基礎データクラスを作った方がお行儀はいい
/// </summary>
public class RowDataCommonWrapper : RowDataBase
{
	public object data;

	/// <summary>
	/// 保持したいクラスをセットする
	/// </summary>
	public void SetData<Type>(object obj) where Type : Object
	{
		data = obj as Type;
	}

	/// <summary>
	/// クラスを取得する
	/// </summary>
	public Type GetData<Type>() where Type : Object
	{
		return data as Type;
	}
}
