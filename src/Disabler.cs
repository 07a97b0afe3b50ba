/*
 * Sets Target's active state to Flg whenever DoAction is invoked.
 */
using UnityEngine;

public class Disabler : MonoBehaviour
{
	public GameObject Target;
	public bool Flg;

	/// <summary>
	/// UnityEvent経由でSetActiveを呼ぶために用意した。
	/// こんなのばっかり作るようになるのってなんでだろう。
	/// プレハブなら色々できるからか・・・
	/// </summary>
	public void DoAction()
	{
		Target.SetActive(Flg);
	}
}
