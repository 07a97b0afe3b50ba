/*
 * Static calls set the text of the description and tutorial panels on the single instance and show
 * or hide them; each call does nothing while no instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The description panel and the tutorial panel.
/// </summary>
public class DescPanel : Singleton<DescPanel>
{
	[Header("Desc")]
	public GameObject DescObj;
	public Text LblDesc;

	[Header("Tutorial")]
	public GameObject TutorialObj;
	public Text LblTutorial;

	public static void OpenDesc(string text)
	{
		if (Instance == null) return;
		Instance.LblDesc.text = text;
		Instance.DescObj.SetActive(true);
	}

	public static void CloseDesc()
	{
		if (Instance == null) return;
		Instance.DescObj.SetActive(false);
	}

	/// <summary>
	/// Shows the tutorial text TEXT_TUTORIAL_no.
	/// </summary>
	public static void OpenTutorial(int no)
	{
		if (Instance == null) return;
		// The number picks the key: 3 reads TEXT_TUTORIAL_3, and a key with no string shows as
		// itself.
		Instance.LblTutorial.text = LangManager.GetString("TEXT_TUTORIAL_" + no);
		Instance.TutorialObj.SetActive(true);
	}

	public static void CloseAllTutorial()
	{
		if (Instance == null) return;
		Instance.TutorialObj.SetActive(false);
	}
}
