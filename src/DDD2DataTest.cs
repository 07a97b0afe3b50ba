/*
 * On start, checks master IDs across all master lists together and logs a warning for each repeat
 * after the first, so an ID shared by two master types is reported too.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DDD2DataTest : MonoBehaviour {

	public RawImage ImageTarget;

	string cards = string.Empty;

	void Start() {
		IDCheck();
	}

	void IDCheck() {
		List<string> checkIDs = new List<string>();
		foreach (string key in Masters.Instance.AllMasterList.Keys) {
			foreach (MasterBase mb in Masters.Instance.AllMasterList[key]) {
				if (checkIDs.Contains(mb.ID)) {
					Debug.LogWarning(string.Format("<color=#F00>Error!</color> Same ID is used. = {0}", mb.ID));
				} else {
					checkIDs.Add(mb.ID);
				}
			}
		}
	}
}
