/*
 * Loads the texture for key into the sibling RawImage with TargetColor, then removes this
 * component once the load callback runs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アセットからテクスチャをダウンロードして設定する
/// プレビューでテクスチャが出ない時に使用する
/// </summary>
public class TextureFromAsset : MonoBehaviour
{

	public string key;
	public Color TargetColor = Color.white;

	void OnEnable ()
	{
		StartCoroutine (TextureManager.SetImage (GetComponent<RawImage> (), key, TargetColor, (t) =>
		{
			Destroy (this);
		}));
	}
}
