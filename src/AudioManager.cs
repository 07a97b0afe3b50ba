using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : Singleton<AudioManager>
{
	/// <summary>
	/// Plays the sound named key from Resources/Sounds once, at the player's SE volume.
	/// </summary>
	public static void PlaySE(string key)
	{
		if (Instance == null) return;
		AudioClip clip = Resources.Load<AudioClip>("Sounds/" + key);
		if (clip != null)
		{
			Instance.GetComponent<AudioSource>().PlayOneShot(clip, UserData.Instance.SEVolume);
		}
	}
}
