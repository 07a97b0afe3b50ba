using UnityEngine;

/// <summary>
/// One instance a scene, reachable through Instance once it has woken.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T mInstance;

	public static T Instance
	{
		get { return mInstance; }
	}

	void Awake()
	{
		mInstance = this as T;
	}
}
