/*
 * Loads the avatar card's image into each main menu on start, or into all of them on request. With
 * no avatar card, the image is left as it is.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A main menu, showing the player's avatar card.
/// </summary>
public class MainMenu : MonoBehaviour
{
	public RawImage AvatarImage;

	void Start()
	{
		SetVisualImage();
	}

	public static void SetVisualImages()
	{
		foreach (MainMenu m in FindObjectsOfType<MainMenu>())
		{
			m.SetVisualImage();
		}
	}

	void SetVisualImage()
	{
		CardMaster cm = UserData.Instance.AvatarCard();
		if (cm != null)
		{
			// The coroutine runs on GameData's object rather than on this menu.
			GameData.Instance.StartCoroutine(TextureManager.SetImage(AvatarImage, cm.DispImage, Color.white, null));
		}
	}
}
