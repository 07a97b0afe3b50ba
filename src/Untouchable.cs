/*
 * Rejects every raycast on this UI element, so pointer events reach whatever lies behind it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自身への入力判定を無視する
/// 透明部分でクリックイベント取りたくないなぁ〜から生まれた
/// </summary>
public class Untouchable : MonoBehaviour , ICanvasRaycastFilter
{
	#region ICanvasRaycastFilter implementation
	public bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera)
	{
		return false;
	}

	#endregion
}
