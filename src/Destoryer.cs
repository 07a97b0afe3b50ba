using UnityEngine;

public class Destoryer : MonoBehaviour
{
	public GameObject Target;

	/// <summary>
	/// UnityEvent経由でDestroyを呼ぶために用意した。
	/// こんなのばっかり作るようになるのってなんでだろう。
	/// プレハブなら色々できるからか・・・
	/// </summary>
	public void DoAction()
	{
		Destroy(Target);
	}
}
