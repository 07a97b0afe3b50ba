/*
 * Plays the sound effect named by key on DoAction, or CastTime seconds after each enable when
 * AutoCast is set.
 */
using UnityEngine;
using System.Collections;

public class SoundThrower : MonoBehaviour {
	public string key;
	public bool AutoCast;
	public float CastTime;

	public void DoAction()
	{
		AudioManager.PlaySE (key);
	}

	void OnEnable()
	{
		if (AutoCast)
		{
			StartCoroutine (CastSound ());
		}
	}

	IEnumerator CastSound()
	{
		yield return new WaitForSeconds (CastTime);
		DoAction ();
	}
}
