using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class TextureManager
{
	/// <summary>
	/// Sets the texture named key from Resources/Textures and the colour; calls back whether it was found.
	/// </summary>
	public static IEnumerator SetImage(RawImage target, string key, Color color, UnityAction<bool> OnEnd)
	{
		Texture2D tex = Resources.Load<Texture2D>("Textures/" + key);
		if (tex != null)
		{
			target.texture = tex;
			target.color = color;
		}
		AsyncManager.RunBoolReturn(OnEnd, tex != null);
		yield break;
	}
}
