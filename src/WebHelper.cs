/*
 * Opens a link through Unity's Application.OpenURL, which hands it to the platform.
 */
using UnityEngine;

public static class WebHelper
{
	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
}
