/*
 * For every combination of version, asset and platform, requests a hotfix file one at a time. It
 * logs each file's Last-Modified header and logs a red warning when that time is more than an hour
 * old.
 */
using UnityEngine;
using System.Collections;

public class HotfixChecker : MonoBehaviour {
	public string[] TargetVersions;
	public string[] TargetAssets;
	public string[] TargetPlatform;
	// Use this for initialization
	void Start () {
		StartCoroutine(CheckServerData());
	}
	
	IEnumerator CheckServerData()
	{
		foreach (string ver in TargetVersions)
		{
			foreach (string ass in TargetAssets)
			{
				foreach (string plt in TargetPlatform)
				{
					// The path order is version, platform, then asset, because the format indices
					// differ from the argument order.
					WWW w = new WWW(string.Format("https://hotfix.example/{0}/{2}/{1}",ver,ass,plt));
					yield return w;
					string modified;
					w.responseHeaders.TryGetValue("LAST-MODIFIED", out modified);
					Debug.Log(string.Format("{0} {1} {4} : {2} = {3}",ver, ass,"LAST-MODIFIED",modified,plt));
					// Responses without the header are logged and then skipped.
					if (modified == null) continue;
					System.DateTime last = System.DateTime.Parse(modified);
					if (last < System.DateTime.Now.AddHours(-1))
					{
						Debug.Log(string.Format("<color=#F00>{0} {1} {2} : 更新日が古いです。</color>", ver,ass, plt));
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
