/*
 * Loads TargetLevel additively, either when DoAction is called or AutoJump seconds after each
 * enable. An AutoJump of zero or below turns the timer off.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour
{
	public string TargetLevel;
	public bool DestroySelf;
	public float AutoJump = -1;

	void OnEnable()
	{
		if(AutoJump > 0)
		{
			StartCoroutine(DoAutoJump());
		}
	}

	IEnumerator DoAutoJump()
	{
		yield return new WaitForSeconds(AutoJump);

		DoAction();
	}

	public void DoAction()
	{
		UserData.Instance.CloseTutorial();
		Application.LoadLevelAdditiveAsync(TargetLevel);

		if(DestroySelf) Destroy(gameObject);

		// Entering "battle" destroys every MainMenu object.
		if(TargetLevel == "battle")
		{
			foreach(var v in FindObjectsOfType<MainMenu>())
			{
				Destroy(v.gameObject);
			}
		}
	}
}
