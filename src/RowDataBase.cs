using UnityEngine;

/// <summary>
/// 各Grid用の基礎データ
/// </summary>
public class RowDataBase{}
