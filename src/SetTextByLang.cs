/*
 * Applies the localized string once on enable and then removes itself, so this component never
 * refreshes the text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 現在の言語に合わせてLangのKeyのテキストを当てはめる。
/// プレハブで色々できるのがいいなぁ
/// </summary>
public class SetTextByLang : MonoBehaviour 
{
	public string key;

	public void OnEnable ()
	{
		GetComponent<Text>().text = LangManager.GetString(key);
		Destroy(this);
	}
}
