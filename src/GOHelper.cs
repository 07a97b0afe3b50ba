using UnityEngine;

public static class GOHelper
{
	public static void RemoveAllChildren(GameObject parent)
	{
		foreach (Transform child in parent.transform)
		{
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// A new active instance of the prefab under parent.
	/// </summary>
	public static GameObject AddLoadedUI(GameObject prefab, Transform parent)
	{
		GameObject go = Object.Instantiate(prefab, parent);
		go.SetActive(true);
		return go;
	}
}
