/*
 * Removes itself as soon as it is enabled, leaving the object unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetFontByAsset : MonoBehaviour
{
	public FONT_TYPE ThisFont;

	public enum FONT_TYPE
	{
		DEFAULT,
	}

	public void OnEnable()
	{
		Destroy(this);
	}
}
